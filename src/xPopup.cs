/*
 * Drives stacked popup panels that slide, scale and bounce in and out in front of a shared
 * orthographic camera, which draws only the Popup layer. A popup comes from create, gets its
 * border and motion settings, and starts working in Start only after run() sets bReady and bLoad
 * is true. Start copies the settings into private fields and builds the shared camera, backdrop
 * sprite, backdrop button and collider if they are missing. It then works out the show and hide
 * positions and may start DoShow. DoShow and DoHide share step, counter and state, keep the static
 * count and current-popup pointer up to date, and fade the backdrop through the popup-fade
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class xPopup : MonoBehaviour
{
    /// <summary>
    /// The static fields are shared by every popup and are built by whichever Start first finds
    /// them null. Destroying the fader object makes the fader fields compare equal to null under
    /// Unity's object comparison, so a later Start builds them again.
    /// </summary>
    public static GameObject camera_object;
    public static GameObject root;
    /// <summary>
    /// Counts popups that are currently shown. Start and a DoShow after a hide add one, and DoHide
    /// subtracts one. The z of each popup and of the camera is derived from it.
    /// </summary>
    public static int nPopupCount;
    public static GameObject fade;
    public static BoxCollider fade_collider;
    public static SpriteRenderer fade_renderer;
    public static xUIBtn fade_btn;

    [System.Serializable]
    public class init_border
    {

        /// <summary>
        /// A popup fades the shared backdrop in and out only when this is true.
        /// </summary>
        public bool isPopup;
        //? side closer 사용여부
        public bool isSensitiveCloser;
        //? 최초 생성시 외부 등장 연출 여부
        public bool isShowOnCreate;
        //? hide 만으로 제거 여부
        public bool isDeleteOnHide;
        //? 해당 팝업의 this.transform.position 값이 hide position 이 되는가? 
        public bool thisPosIsHidePos;
        //? 해당 거리를 기준으로 지정한 방향에서 이동
        public float hidePosition;

        //? 팝업들이 표시되었을 때 배경 흐림효과 정도
        public float popupFade = 0.4f;

        /// <summary>
        /// Start overwrites the private copies with these defaults, so _popupFade's own 0.33
        /// initializer takes effect only before Start runs.
        /// </summary>
        public init_border()
        {
            this.isPopup = false;
            this.isSensitiveCloser = false;
            this.popupFade = 0.4f;
            this.isShowOnCreate = true;
            this.isDeleteOnHide = false;
            this.thisPosIsHidePos = false;
            // This is the distance in world units between the show and hide positions along the
            // chosen axis.
            this.hidePosition = 10f;
        }
    }

    [System.Serializable]
    public class init_motion
    {
        //? 등장할 때 움직임
        public type_move in_direction;
        //? 퇴장할 때 움직임
        public type_move out_direction;
        public type_curve move_type;
        /// <summary>
        /// The animation counter advances by deltaTime times this value, so the main move takes
        /// 1/move_speed seconds. The default of 2.5 gives 0.4 s.
        /// </summary>
        public float move_speed;
        /// <summary>
        /// The tension is passed to xMath.RangePerTension for the sin curves; the linear curve
        /// passes 0 instead.
        /// </summary>
        public float move_tension;
        /// <summary>
        /// When true, the popup scales up from near zero to 1 on show and back down to 0 on hide.
        /// </summary>
        public bool isBigBang;
        /// <summary>
        /// This is the number of scale-wobble rounds played after the entry move; 0 skips them.
        /// </summary>
        public int JellymorphCount;
        /// <summary>
        /// This is the number of small positional knock rounds played after the entry move; 0 skips
        /// them.
        /// </summary>
        public int TaktadadakCount;
        public init_motion()
        {
            this.in_direction = type_move.top_down;
            this.out_direction = type_move.bot_up;
            this.move_type = type_curve.sin_fast;
            this.move_speed = 2.5f;
            this.move_tension = 1f;
            this.isBigBang = false;
            this.JellymorphCount = 0;
            this.TaktadadakCount = 0;
        }
    }

    /// <summary>
    /// This is the topmost popup, and clicking the backdrop hides it.
    /// </summary>
    public static GameObject popup_cur;
    /// <summary>
    /// This holds the popup that was current when this one started. DoHide makes it current again
    /// and returns it to the Popup layer.
    /// </summary>
    public GameObject popup_prev;
    public init_border border;
    public init_motion motion;



    //? 등장할 때 움직임
    type_move _in_direction = type_move.top_down;
    //? 퇴장할 때 움직임
    type_move _out_direction = type_move.bot_up;



    //? hide 만으로 제거 여부
    bool _isPopup = false;
    /// <summary>
    /// The underscore fields are private copies of border and motion, filled once in Start. Later
    /// edits to border or motion have no effect on them.
    /// </summary>
    bool _isDeleteOnHide = false;

    //? 팝업들이 표시되었을 때 배경 흐림효과 정도
    float _popupFade = 0.33f;

    bool _isShowOnCreate = true;
    bool _thisPosIsHidePos = true;


    //? 해당 거리를 기준으로 지정한 방향에서 이동
    public Vector3 pos_show = new Vector3(0, 0, 0);
    public Vector3 pos_hide = new Vector3(0, 0, 0);
    public Vector3 pos_temp = new Vector3(0, 0, 0);
    /// <summary>
    /// This field gets the value of border.hidePosition in Start and is reused by DoHide for the
    /// exit offset.
    /// </summary>
    float _hidePosition = 10;


    type_curve _move_type = type_curve.sin_fast;

    float _move_speed = 1f;
    float _move_tension = 1f;

    bool _isBigBang = false;

    int _JellymorphCount = 0;
    int _TaktadadakCount = 0;




    /// <summary>
    /// The new object starts at x = -999 until Start places it at the origin. An empty name becomes
    /// "popup_" plus the object's hash code. The caller still has to set border and motion, set
    /// bLoad and call run before Start goes further.
    /// </summary>
    public static xPopup create(string name = "", string data = "")
    {
        GameObject go = new GameObject();
        go.transform.position = new Vector3(-999, 0, 0);

        if (name.Length < 1)
            name = "popup_" + go.GetHashCode();
        go.name = name;

        xPopup popup = go.AddComponent<xPopup>();

        return popup;
    }

    /// <summary>
    /// The clone of target is not returned or tracked.
    /// </summary>
    public void DoCreate(GameObject target)
    {
        Object.Instantiate(target);
    }
    /// <summary>
    /// Besides setting the pointer, this retargets the backdrop button's only action so that a
    /// click hides the new current popup. It needs fade_btn to exist, which Start ensures before
    /// its first call. DoHide may pass a null previous popup.
    /// </summary>
    public static void setPopupCur(GameObject val)
    {
        xPopup.popup_cur = val;
        xPopup.fade_btn.action_target[0].Target = xPopup.popup_cur;
    }
    //? 설정종료 후 구동시작
    public void run()
    {
        this.bReady = true;
    }
    /// <summary>
    /// Start waits each frame until both bLoad and bReady are true, in either order.
    /// </summary>
    public bool bLoad = false;
    protected bool bReady = false;


    public static Camera _camera = null;

    public IEnumerator Start()
    {

        while (!this.bReady || !this.bLoad)
        {
            yield return null;
        }

        this._isPopup = this.border.isPopup;
        this._popupFade = this.border.popupFade;
        this._isShowOnCreate = this.border.isShowOnCreate;
        this._isDeleteOnHide = this.border.isDeleteOnHide;
        this._thisPosIsHidePos = this.border.thisPosIsHidePos;
        this._hidePosition = this.border.hidePosition;

        this._move_type = this.motion.move_type;
        this._move_speed = this.motion.move_speed;
        this._move_tension = this.motion.move_tension;
        this._isBigBang = this.motion.isBigBang;
        this._JellymorphCount = this.motion.JellymorphCount;
        this._TaktadadakCount = this.motion.TaktadadakCount;

        // Depth-only clearing draws the popups over what other cameras rendered. The culling mask
        // keeps only the Popup layer bit.
        if (xPopup.camera_object == null)
        {
            //? 초기화
            xPopup.camera_object = new GameObject("xCameraPopup");
            xPopup.root = new GameObject("xPopup");
            xPopup.camera_object.transform.parent = xPopup.root.transform;
            xPopup._camera = xPopup.camera_object.AddComponent<Camera>();
            xPopup._camera.clearFlags = CameraClearFlags.Depth;
            xPopup._camera.orthographic = true;
            xPopup._camera.depth = 28;
            xPopup._camera.cullingMask = 1 << (int)Layer_index.Popup;
        }


        // Each popup is placed one unit nearer along z than the last. The camera is set one unit
        // beyond the newest. For example, the first popup gets count 1, z = -1 and camera z = -2,
        // and a second gets z = -2 and camera z = -3.
        xPopup.nPopupCount++;
        this.transform.position = new Vector3(0, 0, -1 * xPopup.nPopupCount);

        xMaster.setPosZw(xPopup.camera_object, -1 * (xPopup.nPopupCount + 1));

        //? fade 생성
        if (xPopup.fade == null)
        {
            // The fader is a child of the popup camera on the Popup layer, scaled by 100 so it
            // covers the view behind the popups.
            xPopup.fade = new GameObject();
            xPopup.fade.name = "fader";
            xPopup.fade.transform.parent = xPopup._camera.transform;
            xPopup.fade.layer = LayerMask.NameToLayer("Popup");
            xPopup.fade.transform.localScale = new Vector3(100, 100, 0f);
            xMaster.Move(xPopup.fade.gameObject, 0f, 0f, -0.999f);

        }
        //? 페이드 연결
        if (xPopup.fade_renderer == null)
        {
            xPopup.fade_renderer = xPopup.fade.AddComponent<SpriteRenderer>();

            // The texture is 100 px at 300 px per unit, so about a third of a unit, which the 100x
            // scale turns into roughly 33 units. It starts fully transparent black, and
            // sortingOrder -9999 keeps it behind the other sprites.
            Texture2D tex = new Texture2D(100, 100, TextureFormat.RGB24, false);
            xPopup.fade_renderer.sprite = Sprite.Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 300f);

            xPopup.fade_renderer.receiveShadows = false;
            xPopup.fade_renderer.color = new Color(0, 0, 0, 0f);
            xPopup.fade_renderer.sortingOrder = -9999;

        }
        if (xPopup.fade_btn == null)
        {
            xPopup.fade_btn = xPopup.fade.AddComponent<xUIBtn>();
            // With the fader scale of 100, this gives size_min 100 and size_max 110.
            xPopup.fade_btn.size_max = xPopup.fade_btn.transform.localScale.x * 1.1f;
            xPopup.fade_btn.size_min = xPopup.fade_btn.transform.localScale.x;

            xPopup.fade_btn.WaitForSeconds = 0.04f;
            // The backdrop button has a single Hide action, whose target is kept equal to
            // popup_cur.
            xPopup.fade_btn.action_target = new xUIBtn.init_target[1];
            xPopup.fade_btn.action_target[0] = new xUIBtn.init_target();
            xPopup.fade_btn.action_target[0].action = ClickAction.Hide;
        }
        xPopup.fade_btn.action_target[0].Target = xPopup.popup_cur;


        if (xPopup.fade_collider == null)
        {
            // The backdrop collider stays disabled until a fade-in enables it, so the backdrop
            // catches clicks only while a popup fades it.
            xPopup.fade_collider = xPopup.fade.AddComponent<BoxCollider>();
            xPopup.fade_collider.enabled = false;
        }

        //? 콜라이더가 깊이가 없다고 계산에서 빠짐
        BoxCollider box = this.gameObject.AddComponent<BoxCollider>();
        // Subtracting size.z from itself leaves a collider of zero depth, whatever size it was
        // fitted to, and the centre is nudged 0.0001 along z.
        box.center += new Vector3(0, 0, 0.0001f);
        box.size -= new Vector3(0, 0, box.size.z);

        // The previous popup must be recorded before setPopupCur replaces the static pointer.
        this.popup_prev = xPopup.popup_cur;
        xPopup.setPopupCur(this.gameObject);

        // Only popups that slide in from an offset are reparented under the shared root. A popup
        // whose own position is its hide position stays where it was.
        if (this._thisPosIsHidePos == false)
            this.transform.parent = xPopup.root.transform;


        // Both points start at the current position, and one of them is then moved by
        // hidePosition. For example, with top_down, thisPosIsHidePos false, position (0,0,-1) and
        // hidePosition 10, pos_hide becomes (0,10,-1), so the popup drops down into (0,0,-1). With
        // thisPosIsHidePos true, pos_show becomes (0,-10,-1) instead.
        this.pos_show = this.transform.position;
        this.pos_hide = this.transform.position;

        switch (this.motion.in_direction)
        {
            case type_move.top_down:
                if (this._thisPosIsHidePos)
                    this.pos_show.y -= this._hidePosition;
                else
                    this.pos_hide.y += this._hidePosition;
                break;
            case type_move.bot_up:
                if (this._thisPosIsHidePos)
                    this.pos_show.y += this._hidePosition;
                else
                    this.pos_hide.y -= this._hidePosition;
                break;
            case type_move.left_right:
                if (this._thisPosIsHidePos)
                    this.pos_show.x += this._hidePosition;
                else
                    this.pos_hide.x -= this._hidePosition;
                break;
            case type_move.right_left:
                if (this._thisPosIsHidePos)
                    this.pos_show.x -= this._hidePosition;
                else
                    this.pos_hide.x += this._hidePosition;
                break;
        }

        // When thisPosIsHidePos is true, the popup is already at pos_hide.
        if (this._thisPosIsHidePos == false)
            this.transform.position = this.pos_hide;

        // If this is false, the popup waits at pos_hide until an xUI_OnShow or xUI_OnShowFlip
        // message arrives.
        if (this._isShowOnCreate)
        {
            StartCoroutine(DoShow());
        }
    }

    //? 생성과 동시에 페이드 등장 시작
    IEnumerator setShowPopupFade()
    {

        // The fade is skipped when the backdrop already has the target alpha, as with a second
        // stacked popup, for non-popups, and when the backdrop went with the last popup's hide.
        if (xPopup.fade_renderer != null && xPopup.fade_renderer.color.a != this._popupFade && this._isPopup == true)
        {
            xPopup.fade_collider.enabled = true;

            // This local counter is separate from the field of the same name, because this
            // coroutine runs alongside DoShow, which uses the field. The alpha follows the
            // sin_slow curve over one second up to _popupFade, so 0.4 ends at alpha 0.4.
            float counter = 0;

            while (true)
            {
                counter += Time.deltaTime;

                if (counter < 1.0f)
                {
                    xPopup.fade_renderer.color = new Color(0f, 0f, 0f, this._popupFade * (xCurve.get(xCurve.type_curve.sin_slow, counter)));
                }
                else
                {
                    xPopup.fade_renderer.color = new Color(0f, 0f, 0f, this._popupFade);
                    break;
                }

                yield return null;
            }
        }
    }


    /// <summary>
    /// DoShow and DoHide share these fields and reset them when they begin.
    /// </summary>
    int step;
    float counter;
    float jcounter;
    int jstep;

    /// <summary>
    /// DoShow and DoHide set this field and loop only while it holds their own value, so starting
    /// one stops the other at its next frame.
    /// </summary>
    state_ui state;
    //? 숨김 후 페이드 퇴장 시작
    IEnumerator setHidePopupFade()
    {
        //? 페이드 처리
        if (xPopup.nPopupCount == 0)
        {
            if (this._isPopup == true && xPopup.fade_renderer != null)
            {
                this.counter = 0;

                while (true)
                {
                    counter += Time.deltaTime * 21;

                    if (counter < 1.0f)
                    {
                        xPopup.fade_renderer.color = new Color(0f, 0f, 0f, this._popupFade * (1 - xCurve.get(xCurve.type_curve.sin_slow, counter)));
                    }
                    else
                    {
                        xPopup.fade_renderer.color = new Color(0f, 0f, 0f, 0f);
                        // The texture, sprite and fader object are destroyed, and the next Start
                        // rebuilds them.
                        Object.Destroy(xPopup.fade_renderer.sprite.texture);
                        Object.Destroy(xPopup.fade_renderer.sprite);
                        Object.Destroy(xPopup.fade_renderer.gameObject);
                        break;
                    }
                    yield return null;
                }
                xPopup.fade_collider.enabled = false;
            }
        }

        // A popup with isDeleteOnHide is destroyed whether or not the fade ran.
        if (this._isDeleteOnHide == true)
        {
            //? 숨김과 동시에 제거
            Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// These message handlers ignore a request for the state the popup is already in.
    /// xUI_OnShowFlip toggles between the two states.
    /// </summary>
    void xUI_OnShow()
    {
        if (this.state == state_ui.show)
            return;

        StartCoroutine(DoShow());
    }
    void xUI_OnHide()
    {
        if (this.state == state_ui.hide)
            return;

        StartCoroutine(DoHide());
    }
    void xUI_OnShowFlip()
    {
        if (this.state == state_ui.show)
            StartCoroutine(DoHide());
        else
            StartCoroutine(DoShow());
    }

    /// <summary>
    /// Setting the flag makes the end of DoHide or setHidePopupFade destroy the object.
    /// </summary>
    void xUI_OnDelete()
    {
        this._isDeleteOnHide = true;
        StartCoroutine(DoHide());
    }


    IEnumerator DoShow()
    {
        // Every show restarts from pos_hide, even if an earlier hide left the popup elsewhere.
        this.transform.position = this.pos_hide;

        // A show after a hide counts the popup again, as Start did for its first show.
        if (this.state == state_ui.hide)
        {
            xPopup.nPopupCount++;
            xMaster.setPosZw(xPopup.camera_object, -1 * (xPopup.nPopupCount + 1));
        }



        // The backdrop fade runs in parallel with the move below.
        StartCoroutine(setShowPopupFade());


        float tempf = 0;

        this.step = 0;
        this.counter = 0;






        bool isBreak = false;
        this.state = state_ui.show;

        while (this.state == state_ui.show)
        {
            this.counter += Time.deltaTime * this._move_speed;

            if (this._isBigBang)
            {
                // Scale follows the sin_slow curve and becomes 1 once the counter passes 1. A
                // curve value of zero or less is replaced by 0.0001.
                if (this.counter > 0)
                {
                    if (this.counter < 1.0f)
                    {
                        tempf = xCurve.get(xCurve.type_curve.sin_slow, this.counter);
                        xMaster.SetScale(this.gameObject, tempf > 0f ? tempf : 0.0001f, tempf > 0f ? tempf : 0.0001f, 1);
                    }
                    else
                    {
                        xMaster.SetScale(this.gameObject, 1.0f, 1.0f, 1);
                    }
                }
            }

            switch (this._move_type)
            {
                case type_curve.linear:
                case type_curve.sin_fast:
                case type_curve.sin_slow:
                    // The position goes from pos_hide toward pos_show by the RangePerTension
                    // factor. Only the x and y that differ are written, so z stays put. The
                    // sin_slow branch passes 4 instead of 1 as the third argument.
                    if (this.counter < 1.0f)
                    {
                        switch (this._move_type)
                        {
                            case type_curve.linear:
                                if (this.pos_show.x != this.pos_hide.x)
                                    xMaster.setPosXw(this.gameObject, this.pos_hide.x + (this.pos_show.x - this.pos_hide.x) * xMath.RangePerTension(0f, 1, 1, this.counter, 0));
                                if (this.pos_show.y != this.pos_hide.y)
                                    xMaster.setPosYw(this.gameObject, this.pos_hide.y + (this.pos_show.y - this.pos_hide.y) * xMath.RangePerTension(0f, 1, 1, this.counter, 0));
                                break;
                            case type_curve.sin_fast:
                                if (this.pos_show.x != this.pos_hide.x)
                                    xMaster.setPosXw(this.gameObject, this.pos_hide.x + (this.pos_show.x - this.pos_hide.x) * xMath.RangePerTension(0f, 1, 1, this.counter, this._move_tension));
                                if (this.pos_show.y != this.pos_hide.y)
                                    xMaster.setPosYw(this.gameObject, this.pos_hide.y + (this.pos_show.y - this.pos_hide.y) * xMath.RangePerTension(0f, 1, 1, this.counter, this._move_tension));
                                break;
                            case type_curve.sin_slow:
                                if (this.pos_show.x != this.pos_hide.x)
                                    xMaster.setPosXw(this.gameObject, this.pos_hide.x + (this.pos_show.x - this.pos_hide.x) * xMath.RangePerTension(0f, 1, 4, this.counter, this._move_tension));
                                if (this.pos_show.y != this.pos_hide.y)
                                    xMaster.setPosYw(this.gameObject, this.pos_hide.y + (this.pos_show.y - this.pos_hide.y) * xMath.RangePerTension(0f, 1, 4, this.counter, this._move_tension));
                                break;
                        }
                    }
                    else
                    {
                        // The last step snaps exactly to pos_show before leaving the loop.
                        this.transform.position = this.pos_show;
                        isBreak = true;
                    }
                    break;
            }
            if (isBreak)
                break;

            yield return null;
        }


        #region 탁탁탁
        if (this._TaktadadakCount > 0)
        {
            // Each round runs the counter to 2 at move_speed*(2+step)*2 per second, so with speed
            // 2.5 the counter runs at 15 per second in round 1 and 20 in round 2. The offset
            // toward pos_hide is 0.03/step of the full distance, so a distance of 10 gives 0.3 and
            // then 0.15.
            this.step = 1;
            this.counter = 0;

            while (this._TaktadadakCount >= this.step && this.state == state_ui.show)
            {
                if (this.counter < 2.0f)
                {
                    this.counter += Time.deltaTime * this._move_speed * ((2f + this.step) * 2);
                    if (this.pos_show.x != this.pos_hide.x)
                        xMaster.setPosXw(this.gameObject, this.pos_show.x + 0.03f / this.step * (this.pos_hide.x - this.pos_show.x) * xMath.RangePerDef(1, this.counter));
                    if (this.pos_show.y != this.pos_hide.y)
                        xMaster.setPosYw(this.gameObject, this.pos_show.y + 0.03f / this.step * (this.pos_hide.y - this.pos_show.y) * xMath.RangePerDef(1, this.counter));
                }
                else
                {
                    if (this.step >= this._TaktadadakCount)
                        break;

                    this.step++;
                    this.counter = 0;
                }

                yield return null;
            }
        }
        #endregion

        //? 젤리모프
        #region 젤리모프
        if (this._JellymorphCount > 0)
        {
            // Each round runs jcounter to 4. The scale swing is 0.03/(0.5+0.5*jstep), so 0.03 in
            // round 1 and 0.02 in round 2. A hide stops the rounds at once.
            this.jstep = 1;
            this.jcounter = 0;

            while (this._JellymorphCount >= this.jstep && this.state == state_ui.show)
            {
                if (this.jcounter < 4.0f)
                {
                    this.jcounter += Time.deltaTime * this._move_speed * ((2f + this.jstep * 1) * 2);

                    xMaster.SetScale(this.gameObject, 1f + 0.03f / (0.5f + this.jstep * 0.5f) * xMath.RangePerDef(1, this.jcounter), 1f + 0.03f / (0.5f + this.jstep * 0.5f) * xMath.RangePerDef(1, this.jcounter), 1);
                }
                else
                {
                    if (this.jstep >= this._JellymorphCount)
                        break;

                    this.jstep++;
                    this.jcounter = 0;
                }

                yield return null;
            }
        }
        #endregion

        // Once the entry finishes, the previous popup and all its children move to PopupHide. This
        // leaves only the top popup on Popup, and DoHide reverses it. A hide that came first has
        // already handed the layer back, so it is left alone then.
        if (popup_prev != null && this.state == state_ui.show)
        {
            popup_prev.layer = LayerMask.NameToLayer("PopupHide");

            foreach (Transform t in popup_prev.GetComponentsInChildren<Transform>())
            {
                t.gameObject.layer = LayerMask.NameToLayer("PopupHide");
            }
        }
    }


    IEnumerator DoHide()
    {
        // The previous popup and all its children return to the Popup layer before this one
        // leaves, so the popup below can be seen and clicked again.
        if (this.popup_prev != null)
        {
            this.popup_prev.layer = LayerMask.NameToLayer("Popup");

            foreach (Transform t in popup_prev.GetComponentsInChildren<Transform>())
            {
                t.gameObject.layer = LayerMask.NameToLayer("Popup");
            }
        }

        // setPopupCur may receive null, leaving the backdrop button with no target.
        xPopup.setPopupCur(popup_prev);




        // The exit starts from pos_show and goes toward a point offset by out_direction, not
        // toward Start's pos_hide. With the default bot_up and a hidePosition of 10, the popup
        // leaves to y + 10. The next DoShow still starts from pos_hide.
        Vector3 _pos_show = this.pos_show;
        Vector3 _pos_hide = this.pos_show;



        switch (this.motion.out_direction)
        {
            case type_move.top_down:
                _pos_hide.y -= this._hidePosition;
                break;
            case type_move.bot_up:
                _pos_hide.y += this._hidePosition;
                break;
            case type_move.left_right:
                _pos_hide.x += this._hidePosition;
                break;
            case type_move.right_left:
                _pos_hide.x -= this._hidePosition;
                break;
        }



        this.step = 0;
        this.counter = 0;

        bool bBreak = false;
        this.state = state_ui.hide;

        while (this.state == state_ui.hide)
        {
            this.counter += Time.deltaTime * this._move_speed;

            // Scale shrinks by 1 minus RangePerDef and ends at exactly zero on all axes.
            if (this._isBigBang)
            {
                if (this.counter < 1.0f)
                {
                    xMaster.SetScale(this.gameObject, 1.0f - xMath.RangePerDef(1, this.counter), 1.0f - xMath.RangePerDef(1, this.counter), 1);
                }
                else
                {

                    xMaster.SetScale(this.gameObject, 0f, 0f, 0);
                }
            }

            switch (this._move_type)
            {
                case type_curve.linear:
                case type_curve.sin_fast:
                case type_curve.sin_slow:
                    if (counter < 1.0f)
                    {
                        switch (this._move_type)
                        {
                            case type_curve.linear:
                                if (_pos_show.x != _pos_hide.x)
                                    xMaster.setPosXw(this.gameObject, _pos_show.x + (_pos_hide.x - _pos_show.x) * xMath.RangePerTension(0f, 1, 1, counter, 0));
                                if (_pos_show.y != _pos_hide.y)
                                    xMaster.setPosYw(this.gameObject, _pos_show.y + (_pos_hide.y - _pos_show.y) * xMath.RangePerTension(0f, 1, 1, counter, 0));
                                break;
                            case type_curve.sin_fast:
                                if (_pos_show.x != _pos_hide.x)
                                    xMaster.setPosXw(this.gameObject, _pos_show.x + (_pos_hide.x - _pos_show.x) * xMath.RangePerTension(0f, 1, 1, counter, this._move_tension));
                                if (_pos_show.y != _pos_hide.y)
                                    xMaster.setPosYw(this.gameObject, _pos_show.y + (_pos_hide.y - _pos_show.y) * xMath.RangePerTension(0f, 1, 1, counter, this._move_tension));
                                break;
                            case type_curve.sin_slow:
                                if (_pos_show.x != _pos_hide.x)
                                    xMaster.setPosXw(this.gameObject, _pos_show.x + (_pos_hide.x - _pos_show.x) * xMath.RangePerTension(0f, 1, 4, counter, this._move_tension));
                                if (_pos_show.y != _pos_hide.y)
                                    xMaster.setPosYw(this.gameObject, _pos_show.y + (_pos_hide.y - _pos_show.y) * xMath.RangePerTension(0f, 1, 4, counter, this._move_tension));
                                break;
                        }
                    }
                    else
                    {
                        // The last step snaps to the exit point.
                        this.transform.position = _pos_hide;
                        bBreak = true;
                    }
                    break;
            }
            if (bBreak)
                break;

            yield return null;
        }

        //? 페이드 처리
        // Every instance was counted when shown, so every hide uncounts it. The camera is pulled
        // back to match the new count, one unit beyond the newest remaining popup.
        xPopup.nPopupCount--;

        xMaster.setPosZw(xPopup.camera_object, -1 * (xPopup.nPopupCount + 1));
        // Popups hand the fade and any deletion to setHidePopupFade. Other panels with the delete
        // flag are destroyed here at once.
        if (this._isPopup == true)
        {
            StartCoroutine(setHidePopupFade());

        }
        else if (this._isDeleteOnHide == true)
        {
            //? 숨김과 동시에 제거
            Object.Destroy(this.gameObject);
        }
    }
}
