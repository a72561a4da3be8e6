/*
 * Builds a scrolling tree view on `xScroll` from `xTreeViewItem` nodes whose visuals come from a
 * pool of clones of `base_item`. `init` sets line height, pool and root. `addItem` adds a child
 * under the clicked item. `Refresh` walks the open nodes and lays each one out under its parent's
 * transform. `findTarget` and `getTreeStringFromEachItems` share the `show_item_count` counter,
 * which each resets before walking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class xTreeView : xScroll
{
	public xTreeViewItem cur_make_item = null;
	public xTreeViewItem cur_click_item = null;
	public xTreeViewItem cur_grab_item = null;
	public xTreeViewItem cur_moved_item = null;
	public xTreeViewItem cur_fold_open_item = null;
	public xTreeViewItem cur_fold_close_item = null;

	public xTreeViewItem root = null;

	public Transform base_item = null;

	public GameObject Highlight;
	public GameObject LineSplitter;
	
	public int count = 0;
	public float ysize = 0f;


	int show_item_count;
	System.Action<xTreeViewItem,int> item_refresh = null;
	public xObjectPool<Transform> item_pool = null;

	/// <summary>
	/// Finds the item at a given visible position in pre-order, with `parent` itself at position 0.
	/// Only open nodes are entered, so items inside closed branches are never counted.
	/// </summary>
	public xTreeViewItem findTarget(xTreeViewItem parent, int target_idx)
	{
		show_item_count = -1;
		return _findTarget(parent, target_idx);
	}
	xTreeViewItem _findTarget(xTreeViewItem parent, int target_idx)
	{
		show_item_count++;

		if( target_idx == show_item_count )return parent;
		
		if( parent.bOpen && parent.list != null )
		{
			for( int i = 0; i < parent.list.Count; i++ )
			{
				xTreeViewItem t = _findTarget(parent.list[i], target_idx);
				if( t != null )
				{
					return t;
				}
			}
		}

		return null;
	}


	/// <summary>
	/// Numbers every node in pre-order whether open or not, storing the number in `idx`. It reports
	/// leaves and all non-root nodes to the callback; the parentless root is skipped unless it has
	/// no child list.
	/// </summary>
	public void getTreeStringFromEachItems(xTreeViewItem parent, System.Action<xTreeViewItem> line_callback)
	{
		show_item_count = -1;
		getTreeString_ChildNode( parent, line_callback);
	}
	void getTreeString_ChildNode(xTreeViewItem parent, System.Action<xTreeViewItem> line_callback)
	{
		parent.idx = ++show_item_count;
		if( parent.list == null )
		{
			line_callback(parent);
			return;
		}
		if( parent.parent != null )
		{
			line_callback(parent);
		}
		for( int i = 0; i < parent.list.Count; i++ )
		{
			getTreeString_ChildNode( parent.list[i], line_callback );
		}
	}


	/*
	 * TREE STR SYNTAX:
	 * 
	 * "\n" => NewLine
	 * "\t" => Tab (for depth)
	*/
	public static void parseTreeString( xTreeViewItem _root, string strTree, System.Action<xTreeViewItem,string> item_callback )
	{
		string val;

		xTreeViewItem parent = _root;
		xTreeViewItem cur = parent;
		// Trailing newlines are trimmed so no empty item is made at the end.
		string[] lines = strTree.TrimEnd('\n').Split('\n');
		if( lines.Length > 0 )
		{
			for( int i = 0; i < lines.Length; i++ )
			{
				int cur_depth = 0;
				while( lines[i].Length > cur_depth )
				{
					if( lines[i][cur_depth] == '\t' )
					{
						cur_depth++;
					}else break;
				}
			
				// A line with more tabs than the current item becomes its child, one level deeper,
				// however many extra tabs it has.
				if( cur.depth < cur_depth )
				{
					xTreeViewItem item = cur.add("1",false);
					val = lines[i].Substring(item.depth);
					cur = item;
				}
				else
				{
					xTreeViewItem p = cur;
					// Climbs `cur.depth - cur_depth + 1` parents to find the new item's parent.
					// For a current item at depth 2 and a line with no tabs, that is three steps
					// up.
					for( int j = 0, n = cur.depth - cur_depth; j <= n; j++ )
					{
						p = p.parent;
					}
					xTreeViewItem item = p.add("2",false);
					// Strips as many leading characters as the new item's depth before handing the
					// text to the callback.
					val = lines[i].Substring(item.depth);
					cur = item;

				}
				item_callback(cur, val);
			}
		}
	}
	public void addItem(string name, bool bRefresh = true, int id = -1)
	{
		cur_make_item = cur_click_item.add(name, false, id);

		if( bRefresh == false ) 
			return;

		cur_click_item.bOpen = true;
		Refresh();
		if( cur_click_item != root )
		{
			cur_click_item.btn_fold.setCheck(true);
		}
		// Highlights the last child of the clicked item, then makes the new item the clicked one,
		// so the next `addItem` nests under it.
		setHighlight(cur_click_item.list[cur_click_item.list.Count-1].transform);

		cur_click_item = cur_make_item;
	}

	public xTreeViewItem makeRoot(Transform root_transform)
	{
		xTreeViewItem root = new xTreeViewItem();
		root.name = string.Empty;
		// The root sits at depth -1, so its direct children come out at depth 0 when used by
		// `parseTreeString`.
		root.depth = -1;
		root.bOpen = true;
		root.list = new List<xTreeViewItem>();
		root.transform = root_transform;

		cur_click_item = root;
		cur_make_item = root;

		return root;
	}

	public void setLineSplitter(Transform target = null)
	{
		if( target == null )
		{
			if( LineSplitter != null )
				LineSplitter.transform.Translate(0f,100f,0f);
			return;
		}
		if( LineSplitter == null )return;
		
		if( LineSplitter.activeSelf == false ) LineSplitter.SetActive(true);
		
		if( isVScroll )
		{
			LineSplitter.transform.Translate(0f,(target.position.y) - LineSplitter.transform.position.y,0f);
		}
		else
		{
			LineSplitter.transform.Translate((target.position.x) - LineSplitter.transform.position.x,0f,0f);
		}
	}
	public void setHighlight(Transform target = null)
	{
		if( Highlight == null )return;
		
		if( Highlight.activeSelf == false ) Highlight.SetActive(true);

		if( target == null )
		{
			// Detaches and moves the highlight up out of view. It stays active.
			Highlight.transform.parent = null;
			Highlight.transform.Translate(0f,100f,0f);
			return;
		}
		else
		{
			Highlight.transform.parent = target;
		}
		
		if( isVScroll )
		{
			Highlight.transform.Translate(0f,(target.position.y) - Highlight.transform.position.y,0f);
		}
		else
		{
			Highlight.transform.Translate((target.position.x) - Highlight.transform.position.x,0f,0f);
		}
		// After aligning on the scroll axis, zeroes local x and z so the highlight sits at the
		// target's origin.
		Highlight.transform.localPosition = new Vector3( 0, Highlight.transform.localPosition.y, 0f);
	}

	public void initItemPool(int n)
	{
		item_pool = new xObjectPool<Transform>(n, delegate()
		{
			Transform t =  GameObject.Instantiate(base_item);
			if( bRectTransform )
			{
				// UI clones are scaled by 0.01, which matches the ×100 applied to `ysize` in
				// `init`.
				t.localScale *= 0.01f;
			}
			return t;
		});
	}
	public Transform getNewItem()
	{
		Transform t = item_pool.Get();
		if( t.gameObject.activeSelf == false )
			t.gameObject.SetActive(true);
		return t;
	}
	public void removeItem(Transform obj)
	{
		if( obj.gameObject.activeSelf )
			obj.gameObject.SetActive(false);
		item_pool.Add(obj);
	}

	public void init( int def_count, float dist_per_line, float w, float h, System.Action init_complete, System.Action<xTreeViewItem,int> item_callback = null)
	{
		bRectTransform = GetComponent<RectTransform>() != null;
		
		setHighlight();

		// At least one item is pooled, and the initial content size is `def_count` lines.
		if( def_count < 1 ) def_count = 1;
		initItemPool(def_count);
		
		ysize = dist_per_line;
		if( bRectTransform ) ysize *= 100f;
		setPanel( w, h, false );
		setRealSize( dist_per_line * def_count );

		item_refresh = item_callback;

		root = makeRoot(contents);
		cur_make_item = root;
		cur_click_item = root;

		if( init_complete != null )
		{
			init_complete();
		}
	}
	public void Refresh()
	{
		count = 0;
		Refresh_ChildNode(root);
		// `count` excludes the root, and half a line is added: 3 visible items at `ysize` 30 gives
		// 30×4+15 = 135.
		setRealSize( ysize * (count+1) + ysize/2 );
	}

	void Refresh_ChildNode(xTreeViewItem parent)
	{
		if( parent.list != null )
		{
			for( int i = 0; i < parent.list.Count; i++ )
			{
				// `count` is the running pre-order position among visible items, starting at 1.
				count++;
				
				xTreeViewItem cur = parent.list[i];
				
				if( cur.transform == null )
				{
					cur.transform = getNewItem();
					cur.refreshComponent();
					// Closing an item returns its transform to the pool and marks it closed, so
					// `Refresh` will fetch a fresh one if it is shown again.
					cur._onClose_for_removeItem = delegate(xTreeViewItem target_item)
					{
						if( target_item.transform != null )
						{
							removeItem(target_item.transform);
						}
						target_item.transform = null;
						target_item.bOpen = false;
					};
				}
				cur.transform.parent = parent.transform;
				
				// Positions are relative to the parent's transform. A child at position 3 under a
				// parent at position 2 sits one `ysize` below it. Items under the root get half a
				// line of offset, and nested items are indented by half a line.
				cur.transform.localPosition = new Vector3( cur.depth > 0? ysize/2: 0f, -ysize * (count - parent.idx) + (parent.idx < 1? ysize/2: 0f), 0f );
				if( cur.transform.gameObject.activeSelf == false ) cur.transform.gameObject.SetActive(true);
				
				cur.transform.gameObject.name = cur.name;
				cur.SetText( cur.name );
				
				// `idx` must be set before recursing, because the children's offsets are measured
				// from it.
				cur.idx = count;
				
				if( item_refresh != null )
				{
					item_refresh(cur,count);
				}
				
				if( cur.bOpen )
				{
					Refresh_ChildNode( cur );
				}
				
			}
		}
	}
	

}
