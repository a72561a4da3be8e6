/*
 * Fills one room row: a "count / max" label, the name on the button, and a lock icon.
 */
using UnityEngine;

public class xListViewItemRoom : xListViewItem
{
 public xText user_count;
 public xButton btn_name;
 public UnityEngine.GameObject imgLock;

 public void setItem(int _idx, RoomData room)
 {
  this.setItem(_idx, room.user_cnt, room.user_max, room.name, room.isLock);
 }

 public void setItem(int _idx, int ucnt, int umax, string name, bool bLock)
 {
  this.idx = _idx;
  this.user_count.SetText(ucnt.ToString() + " / " + umax.ToString());
  this.btn_name.setText(name);
  // The icon is toggled only when its active state differs from bLock.
  if (bLock)
  {
   if (this.imgLock.activeSelf)
    return;
   this.imgLock.SetActive(true);
  }
  else
  {
   if (!this.imgLock.activeSelf)
    return;
   this.imgLock.SetActive(false);
  }
 }
}
