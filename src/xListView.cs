/*
 * Shows a scrolling list or grid using a small set of reusable item objects. Only enough items for
 * the visible span plus a margin are shown, and they are taken from a pool parked under hide.
 * Either init_body overload sets the layout, returns shown items to the pool, tops the pool up and
 * places the first rows. It then hooks xScroll's OnMove so that refresh_list_base adds rows as the
 * contents move. Each shown item gets its list index through SetItem, which passes it to the
 * caller's draw callback; rows run along the scroll axis and count_in_line cells fill across it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class xListView : xScroll
{
 /// <summary>
 /// Number of extra lines refresh_list_base reaches beyond each end of the visible span, so rows
 /// exist before they scroll into view.
 /// </summary>
 public const int EXTRA_LINE = 3;
 /// <summary>
 /// Parent for pooled items, which keeps them outside the scrolled contents.
 /// </summary>
 public Transform hide;
 public Transform base_item;
 /// <summary>
 /// Items in use under contents, each tagged with its list index; removeItem sets idx to -1 on any
 /// item it moves to itemListPool.
 /// </summary>
 protected List<xListViewItem> itemList;
 protected List<xListViewItem> itemListPool;
 protected Action<xListViewItem, int> item_callback;
 protected int max_count;
 protected int count_in_line = 1;
 protected float dist_per_line = 1f;
 /// <summary>
 /// Set while refresh_list_base runs, so a re-entrant call returns at once.
 /// </summary>
 public bool bRefreshing;

 /// <summary>
 /// Loads the ListView prefab from Resources, places it at (x, y) and sizes its panel to w by h;
 /// returns null when the prefab can't be loaded.
 /// </summary>
 public static xListView create(float x, float y, float w, float h)
 {
  UnityEngine.Object original = Resources.Load("UI/View/ListView");
  if (original == null)
   return null;
  Vector3 position = new Vector3(x, y, 0.0f);
  GameObject gameObject = UnityEngine.Object.Instantiate(original, position, Quaternion.identity, null) as GameObject;
  xListView xlistView = null;
  if (gameObject != null)
  {
   xlistView = gameObject.GetComponent<xListView>();
   xlistView.setPanel(w, h, false);
  }
  return xlistView;
 }

 public void setBaseItem(GameObject _object)
 {
  base_item = _object.transform;
 }

 /// <summary>
 /// T names the item component read from each new pooled copy of base_item.
 /// </summary>
 public void init_body<T>(bool bVertical, int max_count, Action<xListViewItem, int> item_draw_callback, float x, float y, float w, float h, int count_in_line = 1, float dist_per_line = 0.3f, bool bFixedHeight_itemList = true) where T : xListViewItem
 {
  this.isVScroll = bVertical;
  this.max_count = max_count;
  this.count_in_line = count_in_line;
  this.dist_per_line = dist_per_line;
  this.item_callback = item_draw_callback;
  if (this.contents != null)
   this.contents.localPosition = Vector3.zero;
  if (this.transform != null)
   this.transform.position = new Vector2(x, y);
  this.setPanel(w, h, false);
  // Content length counts a partial last line as a whole one, so 10 items at 3 per line gives 4
  // lines.
  this.setRealSize(dist_per_line * ((max_count + count_in_line - 1) / count_in_line));
  // Pool size covers every line that fits in the panel plus two more, times the cells per line: a
  // 2-unit panel with 0.5 spacing and 2 per line gives (4 + 2) * 2 = 12.
  int pool_count = ((int) ((bVertical ? h : w) / dist_per_line) + 1 + 1) * count_in_line;
  if (this.itemList == null)
   this.itemList = new List<xListViewItem>();
  if (this.itemListPool == null)
   this.itemListPool = new List<xListViewItem>();
  // Reinitialising returns every shown item to the pool, back to front so that removeItem's
  // indices stay valid while the list shrinks.
  if (this.itemList.Count > 0)
  {
   for (int index = this.itemList.Count - 1; index >= 0; --index)
    this.removeItem(index);
  }
  // Recorded for addItem, which scales items it creates later in the same way as these.
  this.bRectTransform = this.GetComponent<RectTransform>() != null;
  if (this.itemListPool.Count < pool_count)
  {
   // The loop runs up to and including pool_count, so the pool ends with one more item than pool_count.
   for (int index = this.itemListPool.Count; index <= pool_count; ++index)
   {
    Transform transform = GameObject.Instantiate<Transform>(this.base_item);
    transform.gameObject.SetActive(true);
    if (this.bRectTransform)
     transform.localScale *= 0.01f;
    T component = transform.GetComponent<T>();
    component.transform.parent = this.hide;
    this.itemListPool.Add(component);
   }
  }
  // Width of one cell across the scroll axis: the panel width for a vertical list or its height
  // for a horizontal one, split among the cells of a line.
  float cell_size = (this.isVScroll ? this.panelSize.x : this.panelSize.y) / count_in_line;
  // Never places more items than the list holds.
  if (pool_count > max_count)
   pool_count = max_count;
  for (int index = 0; index < pool_count; ++index)
  {
   xListViewItem xlistViewItem = this.addItem(false);
   xlistViewItem.transform.parent = this.contents;
   // Vertical: the column sets x in steps of cell_size, and the row sets y to the row's centre
   // below the top. With 2 per line, 0.5 spacing and cell_size 1, index 5 is column 1, row 2,
   // placed at (1, -1.25). Horizontal swaps the roles, with cells centred down each column.
   if (this.isVScroll)
    xlistViewItem.transform.localPosition = new Vector3(cell_size * (index % count_in_line), dist_per_line * (-(index / count_in_line) - 0.5f), 0.0f);
   else
    xlistViewItem.transform.localPosition = new Vector3(dist_per_line * (index / count_in_line + 0.5f), -cell_size * (index % count_in_line + 0.5f), 0.0f);
   this.SetItem(xlistViewItem, index);
  }
  // Rows are added while scrolling; a horizontal list's contents move the other way along x.
  this.OnMove = bUp =>
  {
   this.refresh_list_base(this.isVScroll ? bUp : !bUp);
  };
 }

 /// <summary>
 /// Same setup as init_body&lt;T&gt;, but it reads xListViewItem from each copy and does not scale
 /// pool items. It also expects contents and transform to exist, and it leaves bRectTransform as it
 /// was, which addItem still reads.
 /// </summary>
 public void init_body(bool bVertical, int max_count, Action<xListViewItem, int> item_draw_callback, float x, float y, float w, float h, int count_in_line = 1, float dist_per_line = 0.3f, bool bFixedHeight_itemList = true)
 {
  this.isVScroll = bVertical;
  this.max_count = max_count;
  this.count_in_line = count_in_line;
  this.dist_per_line = dist_per_line;
  this.item_callback = item_draw_callback;
  this.contents.localPosition = Vector3.zero;
  this.transform.position = new Vector2(x, y);
  this.setPanel(w, h, false);
  this.setRealSize(dist_per_line * ((max_count + count_in_line - 1) / count_in_line));
  int pool_count = ((int) ((bVertical ? h : w) / dist_per_line) + 1 + 1) * count_in_line;
  if (this.itemList == null)
   this.itemList = new List<xListViewItem>();
  if (this.itemListPool == null)
   this.itemListPool = new List<xListViewItem>();
  if (this.itemList.Count > 0)
  {
   for (int index = this.itemList.Count - 1; index >= 0; --index)
    this.removeItem(index);
  }
  if (this.itemListPool.Count < pool_count)
  {
   for (int index = this.itemListPool.Count; index <= pool_count; ++index)
   {
    Transform transform = GameObject.Instantiate<Transform>(this.base_item);
    transform.gameObject.SetActive(true);
    xListViewItem component = transform.GetComponent<xListViewItem>();
    component.transform.parent = this.hide;
    this.itemListPool.Add(component);
   }
  }
  float cell_size = (this.isVScroll ? this.panelSize.x : this.panelSize.y) / count_in_line;
  if (pool_count > max_count)
   pool_count = max_count;
  for (int index = 0; index < pool_count; ++index)
  {
   xListViewItem xlistViewItem = this.addItem(false);
   xlistViewItem.transform.parent = this.contents;
   if (this.isVScroll)
    xlistViewItem.transform.localPosition = new Vector3(cell_size * (index % count_in_line), dist_per_line * (-(index / count_in_line) - 0.5f), 0.0f);
   else
    xlistViewItem.transform.localPosition = new Vector3(dist_per_line * (index / count_in_line + 0.5f), -cell_size * (index % count_in_line + 0.5f), 0.0f);
   this.SetItem(xlistViewItem, index);
  }
  this.OnMove = bUp =>
  {
   this.refresh_list_base(this.isVScroll ? bUp : !bUp);
  };
 }

 /// <summary>
 /// Works out the window of indices from min to max around the visible span and fills gaps at the
 /// end the contents moved toward, taking items from the pool. Items that leave the window stay
 /// shown; nothing goes back to the pool here.
 /// </summary>
 private void refresh_list_base(bool bUp)
 {
  if (this.bRefreshing)
   return;
  this.bRefreshing = true;
  // Scroll distance from the top or left edge; horizontal contents move toward negative x, hence
  // the sign flip.
  float scroll_pos = this.isVScroll ? this.contents.localPosition.y : -this.contents.localPosition.x;
  float panel_length = this.isVScroll ? this.panelSize.y : this.panelSize.x;
  float cell_size = (this.isVScroll ? this.panelSize.x : this.panelSize.y) / this.count_in_line;
  // Casts truncate toward zero, and the window reaches EXTRA_LINE lines on each side. With scroll
  // 1, spacing 0.5, panel 2 and 1 per line: min = (2 - 3) * 1 = -1 and max = (6 + 3) * 1 = 9. The
  // 0.001 keeps a position a hair under a line boundary from losing a line.
  int min = ((int) ((0.001f + scroll_pos) / this.dist_per_line) - EXTRA_LINE) * this.count_in_line;
  int max = ((int) ((panel_length + scroll_pos) / this.dist_per_line) + EXTRA_LINE) * this.count_in_line;
  if (max > this.max_count)
   max = this.max_count;
  if (bUp)
  {
   // Highest shown index inside the window; new items follow it up to max - 1, which is index 8 in
   // that example.
   int last_shown = 0;
   for (int index = 0; index < this.itemList.Count; ++index)
   {
    if (min <= this.itemList[index].idx && this.itemList[index].idx <= max && last_shown < this.itemList[index].idx)
     last_shown = this.itemList[index].idx;
   }
   for (int index = last_shown + 1; index < max; ++index)
   {
    xListViewItem xlistViewItem = this.addItem(false);
    if (this.isVScroll)
     xlistViewItem.transform.localPosition = new Vector3(cell_size * (index % this.count_in_line), this.dist_per_line * (-(index / this.count_in_line) - 0.5f), 0.0f);
    else
     xlistViewItem.transform.localPosition = new Vector3(this.dist_per_line * (index / this.count_in_line + 0.5f), -cell_size * (index % this.count_in_line + 0.5f), 0.0f);
    this.SetItem(xlistViewItem, index);
   }
  }
  else
  {
   // Starts at the window's end, so with no shown index in the window rows are added from there.
   int first_shown = max;
   for (int index = this.itemList.Count - 1; index >= 0; --index)
   {
    if (min <= this.itemList[index].idx && this.itemList[index].idx <= max && first_shown > this.itemList[index].idx)
     first_shown = this.itemList[index].idx;
   }
   for (int index = first_shown - 1; index >= min; --index)
   {
    // Skips the negative indices that the EXTRA_LINE margin produces near the top.
    if (index > -1)
    {
     xListViewItem xlistViewItem = this.addItem(false);
     if (this.isVScroll)
      xlistViewItem.transform.localPosition = new Vector3(cell_size * (index % this.count_in_line), this.dist_per_line * (-(index / this.count_in_line) - 0.5f), 0.0f);
     else
      xlistViewItem.transform.localPosition = new Vector3(this.dist_per_line * (index / this.count_in_line + 0.5f), -cell_size * (index % this.count_in_line + 0.5f), 0.0f);
     this.SetItem(xlistViewItem, index);
    }
   }
  }
  this.bRefreshing = false;
 }

 /// <summary>
 /// Takes the first pooled item, or instantiates base_item when the pool is empty, and parents it
 /// under contents. It is added at the front when zero_index is set and at the end otherwise; the
 /// caller places it and assigns its index.
 /// </summary>
 private xListViewItem addItem(bool zero_index)
 {
  if (this.itemListPool.Count > 0)
  {
   xListViewItem itemPool = this.itemListPool[0];
   itemPool.transform.parent = this.contents;
   if (zero_index)
    this.itemList.Insert(0, itemPool);
   else
    this.itemList.Add(itemPool);
   this.itemListPool.Remove(itemPool);
   return itemPool;
  }
  Transform transform = GameObject.Instantiate<Transform>(this.base_item);
  transform.parent = this.contents;
  if (this.bRectTransform)
   transform.localScale *= 0.01f;
  xListViewItem component = transform.GetComponent<xListViewItem>();
  component.gameObject.SetActive(true);
  if (zero_index)
   this.itemList.Insert(0, component);
  else
   this.itemList.Add(component);
  return component;
 }

 /// <summary>
 /// Ignores out-of-range indices; resetting idx to -1 keeps GetItem from finding a pooled item.
 /// </summary>
 private void removeItem(int idx)
 {
  if (idx < 0 || idx >= this.itemList.Count)
   return;
  this.itemList[idx].idx = -1;
  this.itemList[idx].transform.parent = this.hide;
  this.itemListPool.Add(this.itemList[idx]);
  this.itemList.RemoveAt(idx);
 }

 /// <summary>
 /// Stores idx before the callback runs, so the callback can also read it from the item.
 /// </summary>
 private void SetItem(xListViewItem _item, int _idx)
 {
  _item.idx = _idx;
  if (this.item_callback == null)
   return;
  this.item_callback(_item, _idx);
 }

 /// <summary>
 /// Linear search of shown items; returns null when no shown item has that index.
 /// </summary>
 private xListViewItem GetItem(int _idx)
 {
  for (int index = 0; index < this.itemList.Count; ++index)
  {
   if (this.itemList[index].idx == _idx)
    return this.itemList[index];
  }
  return null;
 }

 /// <summary>
 /// Returns the live list itself, so any changes the caller makes alter the view's own bookkeeping.
 /// </summary>
 private List<xListViewItem> GetItems()
 {
  return this.itemList;
 }

 /// <summary>
 /// Destroys the objects of shown items only; pooled items are not touched here.
 /// </summary>
 private void OnDestroy()
 {
  if (this.itemList != null)
  {
   for (int index = this.itemList.Count - 1; index >= 0; --index)
    UnityEngine.Object.Destroy(this.itemList[index].gameObject);
   this.itemList.Clear();
  }
  this.itemList = null;
 }
}
