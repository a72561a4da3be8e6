/*
 * Sets a text row's index and string, optionally with x position, anchor and alignment.
 */
using UnityEngine;

public class xListViewItemText : xListViewItem
{
 [SerializeField]
 private TextFont text;

 public void Set(int _idx, string _text)
 {
  this.idx = _idx;
  this.text.TEXT = _text;
 }

 public void Set(int _idx, string _text, float _x, TextAnchor _anchor, TextAlignment _align)
 {
  this.idx = _idx;
  this.text.TEXT = _text;
  this.text.SetPosX(_x);
  this.text.SetAlign(_anchor, _align);
 }
}
