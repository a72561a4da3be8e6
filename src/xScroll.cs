/*
 * Drags a contents transform along one axis inside a box-collider panel, with inertia after
 * release, a limited pull past either end and a bounce back. Input arrives through onDown, onDrag
 * and onUp, which hit-test the pointer against the collider's world rectangle. MouseUp turns the
 * drag's distance and speed into scroll_vector, and FixedUpdate decays that vector and applies it
 * through Move. Move and CheckLimit keep the position between 0 and limit (negated on x when
 * horizontal), and OnMove reports the direction of each change. With bLockScroll set, pointer
 * events go to the OnLockMouse callbacks instead and nothing moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (BoxCollider))]
public class xScroll : MonoBehaviour
{
 /// <summary>
 /// Percentage of the panel length that the contents may be dragged past either end: 15 on a 2-unit
 /// panel allows up to 0.3.
 /// </summary>
 [Range(0.0f, 100f)]
 public float overLimitPulling = 15f;
 public bool isVScroll = true;
 public Action<bool> OnMove;
 public Transform contents;
 public BoxCollider mask_t;
 public BoxCollider mask_b;
 public BoxCollider mask_l;
 public BoxCollider mask_r;
 public Action OnLockMouseDown;
 public Action OnLockMouseMove;
 public Action OnLockMouseUp;
 public bool bLockScroll;
 protected BoxCollider panel_collider;
 protected Rect region;
 protected bool bRectTransform;
 protected bool bDown;
 protected bool bScrolling;
 protected Vector3 scroll_vector;
 protected float scroll_speed;
 protected float scroll_time;
 protected float curDownTime;
 protected float curMoveSpeed;
 protected float nMovedDist;
 /// <summary>
 /// Farthest scroll distance: content length minus panel length, never below 0.
 /// </summary>
 protected float limit;
 protected Vector2 panelSize = Vector2.zero;
 protected Vector2 realSize = Vector2.zero;
 protected Vector3 curDownPos = Vector3.zero;
 /// <summary>
 /// Last reported position in hundredths and the time OnMove last fired, used to throttle OnMove
 /// and give it a direction.
 /// </summary>
 private int cur_move_val;
 private float cur_move_time;
 private int cur_lock_move_val;

 /// <summary>
 /// With bUI set the collider is sized at 100 times w and h; the four edge masks sit at the panel's
 /// half-extents in both cases.
 /// </summary>
 public void setPanel(float w, float h, bool bUI = false)
 {
  this.panelSize = new Vector2(w, h);
  BoxCollider component = this.GetComponent<BoxCollider>();
  if (bUI)
   component.size = new Vector3(w * 100f, h * 100f, 1f);
  else
   component.size = new Vector3(w, h, 1f);
  component.center = Vector3.zero;
  this.mask_t.transform.localPosition = new Vector3(0.0f, h / 2f, 0.0f);
  this.mask_b.transform.localPosition = new Vector3(0.0f, -h / 2f, 0.0f);
  this.mask_l.transform.localPosition = new Vector3(-w / 2f, 0.0f, 0.0f);
  this.mask_r.transform.localPosition = new Vector3(w / 2f, 0.0f, 0.0f);
 }

 /// <summary>
 /// Puts the content length on the scroll axis only and recomputes limit.
 /// </summary>
 public void setRealSize(float limit)
 {
  this.setRealSize(new Vector2(this.isVScroll ? 0.0f : limit, this.isVScroll ? limit : 0.0f));
 }

 private void setRealSize(Vector2 size)
 {
  this.realSize = size;
  this.RefreshLimit();
 }

 private void Start()
 {
  // If no contents is assigned, creates a ZeroPosition child with a ContentsPanel inside it and
  // uses that.
  if (this.contents == null)
  {
   Transform transform = new GameObject("ZeroPosition").transform;
   transform.parent = this.transform;
   transform.localPosition = Vector3.zero;
   this.contents = new GameObject("ContentsPanel").transform;
   this.contents.parent = transform;
   this.contents.localPosition = Vector3.zero;
  }
  // Cached here because onDown reads this collider.
  this.panel_collider = this.GetComponent<BoxCollider>();
  this.RefreshLimit();
 }

 private void RefreshLimit()
 {
  // A content length of 5 in a 2-long panel gives a limit of 3, and content shorter than the panel
  // gives 0.
  if (this.isVScroll)
   this.limit = this.realSize.y - this.panelSize.y;
  else
   this.limit = this.realSize.x - this.panelSize.x;
  if (this.limit >= 0.0f)
   return;
  this.limit = 0.0f;
 }

 private void FixedUpdate()
 {
  if (!this.bScrolling)
   return;
  // Decay per fixed step depends on release speed: scroll_speed 1 keeps 0.99 of the vector and 0.5
  // keeps 0.825, so slow flicks die out faster. The glide stops once the vector's length drops
  // below 0.01.
  this.scroll_vector *= 0.99f - (1f - this.scroll_speed) * 0.33f;
  if (this.scroll_vector.sqrMagnitude < 0.0001f)
   this.bScrolling = false;
  else
   this.Move(this.scroll_vector);
  this.CheckLimit();
 }

 /// <summary>
 /// Vertical contents may sit between -P and limit + P, where P is overLimitPulling percent of the
 /// panel length; horizontal contents may sit between -limit - P and P. Reaching the far end also
 /// stops any glide.
 /// </summary>
 private void Move(Vector3 _move)
 {
  this.contents.localPosition += _move;
  if (this.isVScroll)
  {
   if (this.contents.localPosition.y < -this.panelSize.y * this.overLimitPulling / 100f)
   {
    this.contents.localPosition += new Vector3(0.0f, -this.contents.localPosition.y - this.panelSize.y * this.overLimitPulling / 100f, 0.0f);
   }
   else if (this.contents.localPosition.y > this.limit + this.panelSize.y * this.overLimitPulling / 100f)
   {
    this.StopScroll();
    this.contents.localPosition += new Vector3(0.0f, -(this.contents.localPosition.y - this.limit) + this.panelSize.y * this.overLimitPulling / 100f, 0.0f);
   }
  }
  else if (this.contents.localPosition.x > this.panelSize.x * this.overLimitPulling / 100f)
  {
   this.contents.localPosition += new Vector3(-this.contents.localPosition.x + this.panelSize.x * this.overLimitPulling / 100f, 0.0f, 0.0f);
  }
  else if (this.contents.localPosition.x < -this.limit - this.panelSize.x * this.overLimitPulling / 100f)
  {
   this.StopScroll();
   this.contents.localPosition += new Vector3(-this.contents.localPosition.x - this.limit - this.panelSize.x * this.overLimitPulling / 100f, 0.0f, 0.0f);
  }
  // OnMove fires at most once per 0.02 s of real time and only when the position, counted in
  // hundredths, has changed; true means the coordinate grew.
  if (this.OnMove != null && Time.realtimeSinceStartup - this.cur_move_time > 0.02f)
  {
   int new_value = (int) (100f * (this.isVScroll ? this.contents.localPosition.y : this.contents.localPosition.x));
   if (this.cur_move_val != new_value)
   {
    this.cur_move_time = Time.realtimeSinceStartup;
    this.OnMove(this.cur_move_val < new_value);
    this.cur_move_val = new_value;
   }
  }
  this.UpdateScrollBar();
 }

 private void UpdateScrollBar()
 {
 }

 private void StopScroll()
 {
  // Resets the drag baseline and ends both the glide and every coroutine, including a running
  // sendMove.
  this.curDownTime = Time.realtimeSinceStartup;
  this.nMovedDist = 0.0f;
  this.bScrolling = false;
  this.StopAllCoroutines();
 }

 /// <summary>
 /// Past either end, the glide stops and xCurve animates the contents back by the overshoot over
 /// 0.4 s. A sendMove coroutine is started on every call, whether or not the position is in range.
 /// </summary>
 private void CheckLimit()
 {
  if (this.isVScroll)
  {
   if (this.contents.localPosition.y < 0.0f)
   {
    this.StopScroll();
    xCurve.addMoveY(this.contents.gameObject, xCurve.type_curve.bounce, 0.4f, -this.contents.localPosition.y);
   }
   else if (this.contents.localPosition.y > this.limit)
   {
    this.StopScroll();
    xCurve.addMoveY(this.contents.gameObject, xCurve.type_curve.bounce, 0.4f, -(this.contents.localPosition.y - this.limit));
   }
  }
  else if (this.contents.localPosition.x < -this.limit)
  {
   this.StopScroll();
   xCurve.addMoveX(this.contents.gameObject, xCurve.type_curve.bounce, 0.4f, -(this.contents.localPosition.x + this.limit));
  }
  else if (this.contents.localPosition.x > 0.0f)
  {
   this.StopScroll();
   xCurve.addMoveX(this.contents.gameObject, xCurve.type_curve.bounce, 0.4f, -this.contents.localPosition.x);
  }
  this.StartCoroutine(this.sendMove());
 }

 private IEnumerator sendMove()
 {
  if (this.OnMove != null)
  {
   bool bEnd = false;
   xTimer.setTimer(0.41f, () =>
   {
    bEnd = true;
   });
   while (!bEnd)
   {
    yield return null;
    int new_value = (int) (100f * (this.isVScroll ? this.contents.localPosition.y : this.contents.localPosition.x));
    if (this.cur_move_val != new_value)
    {
     this.cur_move_time = Time.realtimeSinceStartup;
     this.OnMove(this.cur_move_val < new_value);
     this.cur_move_val = new_value;
    }
   }
  }
 }

 public void onDown()
 {
  Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  // World rectangle of the collider, built only from this transform's position and the collider's
  // size and centre.
  this.region = new Rect(this.transform.position.x - this.panel_collider.size.x / 2f + this.panel_collider.center.x, this.transform.position.y - this.panel_collider.size.y / 2f + this.panel_collider.center.y, this.panel_collider.size.x, this.panel_collider.size.y);
  this.RefreshLimit();
  // Only a press inside the panel starts a drag; onUp and onDrag both check bDown.
  this.bDown = this.region.Contains(mouse_pos);
  if (!this.bDown)
   return;
  this.MouseDown();
 }

 public void onUp()
 {
  if (!this.bDown)
   return;
  this.bDown = false;
  this.MouseUp();
 }

 public void onDrag()
 {
  Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  // Ignores input before a press inside, pointers outside the panel, and frames where the pointer
  // hasn't moved since the last drag step.
  if (!this.bDown || this.curDownPos == mouse_pos || !this.region.Contains(mouse_pos))
   return;
  this.MouseDrag();
 }

 private void MouseDown()
 {
  if (this.bLockScroll)
  {
   if (this.OnLockMouseDown == null)
    return;
   this.OnLockMouseDown();
  }
  else
  {
   this.StopScroll();
   this.curDownPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  }
 }

 private void MouseDrag()
 {
  if (this.bLockScroll)
  {
   // Locked drags report vertical pointer movement, measured in hundredths, only when it changes.
   int new_value = (int) (100.0 * Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
   if (this.cur_lock_move_val == new_value)
    return;
   this.cur_lock_move_val = new_value;
   if (this.OnLockMouseMove == null)
    return;
   this.OnLockMouseMove();
  }
  else
  {
   Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
   Vector3 _move = Vector3.zero;
   float dist;
   if (this.isVScroll)
   {
    // dist is the previous minus the current pointer position, so the contents follow the pointer:
    // dragging up by 0.2 gives dist -0.2 and moves the contents up by 0.2.
    dist = this.curDownPos.y - mouse_pos.y;
    _move = Vector3.down * dist;
   }
   else
   {
    dist = this.curDownPos.x - mouse_pos.x;
    _move = Vector3.left * dist;
   }
   // Scaled by 100 when bRectTransform is set.
   if (this.bRectTransform)
    _move *= 100f;
   // curMoveSpeed becomes the mean of its old value and a new sample: dist per second since
   // curDownTime, divided by 10.
   this.curMoveSpeed = dist / (Time.realtimeSinceStartup - this.curDownTime) / 10f + this.curMoveSpeed;
   this.curMoveSpeed /= 2f;
   // A change of drag direction restarts the distance and the timing from this step: nMovedDist
   // 0.5 followed by dist -0.1 gives -0.1.
   if (this.nMovedDist > 0.0f && dist < 0.0f || this.nMovedDist < 0.0f && dist > 0.0f)
   {
    this.nMovedDist = dist;
    this.curDownTime = Time.realtimeSinceStartup;
   }
   else
    this.nMovedDist += dist;
   this.curDownPos = mouse_pos;
   this.Move(_move);
  }
 }

 private void MouseUp()
 {
  if (this.bLockScroll)
  {
   if (this.OnLockMouseUp == null)
    return;
   this.OnLockMouseUp();
  }
  else
  {
   this.bScrolling = true;
   // Longer drags since the last reset glide more slowly: scroll_speed is 1 at 0 s and 0.5 at 0.2
   // s.
   this.scroll_time = Time.realtimeSinceStartup - this.curDownTime;
   this.scroll_speed = 0.2f / (0.2f + this.scroll_time);
   // The glide follows the sign of nMovedDist, scaled by the absolute averaged speed and then by
   // 100.
   this.scroll_vector = (this.isVScroll ? Vector3.down : Vector3.left) * this.nMovedDist * (this.curMoveSpeed < 0.0f ? -this.curMoveSpeed : this.curMoveSpeed);
   this.scroll_vector *= 100f;
   this.CheckLimit();
  }
 }
}
