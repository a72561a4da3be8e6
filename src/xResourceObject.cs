/*
 * Keeps named xResourceItem entries and hands back a chosen component from each entry's
 * GameObject, and builds UI objects from one-line text statements of the form "name kind x y ...".
 * makeItem picks a prefab or a factory call from the kind word, reads further tokens by fixed
 * position, and names the result after the first token. Once it has built a list, bListMode stays
 * set on that instance, and any later item whose parent carries an xListView is placed under that
 * list's base_item. xResourceItem forms a tree that can be walked by a flat, depth-first index
 * that skips the children of closed nodes.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

using System.Collections.Generic;

public class xResourceObject
{
	public string name;
	public xResourceItem root;
	public bool bListMode;

	/// <summary>
	/// Keyed by item id; every accessor below indexes this dictionary directly, so an id that is
	/// not present throws KeyNotFoundException instead of returning null.
	/// </summary>
	public Dictionary<string, xResourceItem> item = new Dictionary<string, xResourceItem>();


	public GameObject frame(string id)
	{
		return item[id].gameObject;
	}
		
	public Image img(string id)
	{
		return item[id].gameObject.GetComponent<Image>();
	}

	public SpriteRenderer sprite(string id)
	{
		// This guards only against entries stored as null or items with no GameObject; a missing
		// key still throws at the first lookup.
		if(item[id] != null && item[id].gameObject != null)
			return item[id].gameObject.GetComponent<SpriteRenderer>();

		return null;
	}

	public Image bar(string id)
	{
		return item[id].gameObject.GetComponent<Image>();
	}

	public Image gauge(string id)
	{
		return item[id].gameObject.GetComponent<Image>();
	}

	public Image panel(string id)
	{
		return item[id].gameObject.GetComponent<Image>();
	}

	public Image slice(string id)
	{
		return item[id].gameObject.GetComponent<Image>();
	}

	/// <summary>
	/// Same as ani; both return the SkeletonAnimation on the item itself.
	/// </summary>
	public SkeletonAnimation spine(string id)
	{
		return ani(id);
	}

	public SkeletonAnimation ani(string id)
	{
		return item[id].gameObject.GetComponent<SkeletonAnimation>();
	}

	public xButton btn(string id)
	{
		return button(id);
	}
		
	/// <summary>
	/// Each call also writes the id into the first child xText, so fetching a button resets its
	/// label to its id; the GameObject must carry an xButton.
	/// </summary>
	public xButton button(string id)
	{
		xButton _btn = item[id].gameObject.GetComponent<xButton>();
		if(_btn.GetComponentInChildren<xText>() != null)
			_btn.GetComponentInChildren<xText>().SetText(id);
		return _btn;
	}

	public xText text(string id)
	{
		return item[id].gameObject.GetComponent<xText>();
	}

	public xInputBox input(string id)
	{
		// Unlike the other accessors, this one searches the children as well as the object itself.
		return item[id].gameObject.GetComponentInChildren<xInputBox>();
	}

	public xListView list(string id)
	{
		return item[id].gameObject.GetComponent<xListView>();
	}

	public xTreeView tree(string id)
	{
		return item[id].gameObject.GetComponent<xTreeView>();
	}


	/// <summary>
	/// Tokens are split on single spaces, so a doubled space leaves an empty token and shifts every
	/// later position. Example: "title img 1.5 2 logo" gives name "title", kind "img", x 1.5, y 2
	/// and sprite path "logo".
	/// </summary>
	public GameObject makeItem(string str_make_statement, Transform _parent)
	{
		// Inside a list, new items go under the list's template item instead of the list object.
		if( bListMode && _parent != null )
		{
			xListView listview = _parent.GetComponent<xListView>();
			if( listview != null )
			{
				_parent = listview.base_item;
			}
		}

		// A statement of only spaces passes this check, but after Trim it splits into one empty
		// token and is rejected by the count check below.
		if( str_make_statement.Length < 1)
			return null;

		str_make_statement = str_make_statement.Trim();
		string[] strs = str_make_statement.Split(' ');

		if( strs.Length < 2 )
			return null;

		// Get Prefab and type
		int type = 0;
		UnityEngine.Object obj = null;
		var kind = strs[1];
		switch (kind)
		{
		case "button":
			{
				obj = Resources.Load("UI/button");
				if(obj == null)
					return null;

				type = 1;
			}break;

		case "check":
			{
				obj = Resources.Load("UI/button_check");
				if(obj == null)
					return null;

				type = 1;
			}break;

		case "radio":
			{
				obj = Resources.Load("UI/button_radio");
				if(obj == null)
					return null;

				type = 1;
			}break;

		case "img":
			{
				type = 20;
			}break;

		case "panel":
		case "slice":
			{
				type = 21;
			}break;

		case "gauge":
		case "bar":
			{
				type = 22;
			}break;

		case "ani":
		case "anis":
			{
				type = 30;
			}break;

		case "text":
			{
				obj = Resources.Load("UI/text");
				if(obj == null)
					return null;

				type = 40;
			}break;

		case "texts":
			{
				obj = Resources.Load("UI/text");
				if(obj == null)
					return null;

				type = 41;
			}break;

		case "input":
			{
				obj = Resources.Load("UI/inputbox");
				if(obj == null)
					return null;

				type = 50;
			}break;

		case "list":
			{
				obj = Resources.Load("UI/View/ListView");
				if(obj == null)
					return null;

				type = 60;
			}break;

		case "object":
		case "frame":
			{
				type = 99;
			}break;
		}


		// Get Transfrom data
		float x = 0;
		float y = 0;
		float z = 0;

		GameObject newItem = null;

		// Plain frames get just a RectTransform and are named after the first token at the end.
		if( type == 99 )
		{
			newItem = new GameObject();
			newItem.transform.parent = _parent;
			newItem.AddComponent<RectTransform>();
		}
		else
		if( type == 1 )	// Button
		{
			float.TryParse(strs[2], out x);
			float.TryParse(strs[3], out y);
			// Each sibling is pushed 0.001 further toward the camera, and the offset is added to
			// the parent's world position; with three existing children z becomes -0.004.
			Vector3 pos = _parent == null ? new Vector3(x, y, z) : new Vector3(x, y, z-0.001f * (_parent.childCount+1)) + _parent.position;

			newItem = GameObject.Instantiate(obj, pos, Quaternion.identity, _parent) as GameObject;
			newItem.AddComponent<RectTransform>();
			newItem.name = strs[0];

			xButton btn = newItem.GetComponent<xButton>();

			// The collision size comes from the first "on" child's RectTransform, so the prefab
			// must provide one.
			RectTransform rt = btn.on[0].GetComponent<RectTransform>();
			btn.initCollision( rt.sizeDelta.x, rt.sizeDelta.y, false );

			return newItem;
		}
		else
		if( type == 20 )	// Image
		{
			float.TryParse(strs[2], out x);
			float.TryParse(strs[3], out y);
			// Images, slices and gauges step z by 0.01 per sibling and, unlike buttons, do not add
			// the parent's position.
			Vector3 pos = _parent == null ? new Vector3(x, y, 0) : new Vector3(x, y, -0.01f * (_parent.childCount+1));

			var tmpI = xUIManager.createImage(_parent, pos, strs[0], xUtil.LoadSprite(strs[4], SpriteAlignment.Center));
			tmpI.gameObject.transform.localScale *=0.01f;
			tmpI.gameObject.name = strs[0];

			return tmpI.gameObject;
		}
		else
		if( type == 21 )	// Slice
		{
			float.TryParse(strs[2], out x);
			float.TryParse(strs[3], out y);
			Vector3 pos = _parent == null ? new Vector3(x, y, 0) : new Vector3(x, y, -0.01f * (_parent.childCount+1));

			float width;
			float height;
			// A slice needs eleven tokens: name, kind, x, y, sprite, width, height, then left,
			// bottom, right and top borders.
			float.TryParse(strs[5], out width);
			float.TryParse(strs[6], out height);

			int left;
			int bottom;
			int right;
			int top;
			int.TryParse(strs[7], out left);
			int.TryParse(strs[8], out bottom);
			int.TryParse(strs[9], out right);
			int.TryParse(strs[10], out top);

			Sprite sp = xUtil.LoadSpriteBorder(strs[4], SpriteAlignment.Center, left, bottom, right, top);
			// Size is multiplied by 100 and the object scaled by 0.01, so a width of 2 ends up as
			// 200 units shown at 2.
			var tmpP = xUIManager.createPanel(_parent, pos, strs[0], sp, width*100, height*100);

			tmpP.gameObject.transform.localScale *=0.01f;

			return tmpP.gameObject;
		}
		else
		if( type == 22 )	// Gauge
		{
			float.TryParse(strs[2], out x);
			float.TryParse(strs[3], out y);
			Vector3 pos = _parent == null ? new Vector3(x, y, 0) : new Vector3(x, y, -0.01f * (_parent.childCount+1));

			xUIManager.TYPE_GAUGE_DIRECTION dir = xUIManager.TYPE_GAUGE_DIRECTION.RIGHT;

			float init = 0;
			// Tokens 5 to 7 are optional: the start value defaults to 0, the direction to RIGHT
			// (also used for any unknown word) and the angle to 0.
			if( strs.Length > 5 )
				float.TryParse(strs[5], out init);

			if( strs.Length > 6 )
			{
				switch (strs[6].Trim())
				{
				case "clock":
				case "round":
				case "round_right":
					{
						dir = xUIManager.TYPE_GAUGE_DIRECTION.ROUND_R;
					}break;
				case "unclock":
				case "round_left":
				case "round_reverse":
					{
						dir = xUIManager.TYPE_GAUGE_DIRECTION.ROUND_L;
					}break;
				case "top":
				case "vertical":
					{
						dir = xUIManager.TYPE_GAUGE_DIRECTION.TOP;
					}break;
				case "left":
				case "right_to_left":
					{
						dir = xUIManager.TYPE_GAUGE_DIRECTION.LEFT;
					}break;
				default:
					{
						dir = xUIManager.TYPE_GAUGE_DIRECTION.RIGHT;
					}break;
				}
			}

			float angle = 0;
			if( strs.Length > 7 )
				float.TryParse(strs[7], out angle);

			var tmpG = xUIManager.createGauge(_parent, pos, strs[0], xUtil.LoadSprite(strs[4], SpriteAlignment.Center), init, dir, angle);
			// The local position is set again after creation, so the value passed to createGauge
			// is not the final word.
			tmpG.gameObject.transform.localPosition = pos;
			tmpG.gameObject.transform.localScale *=0.01f;

			return tmpG.gameObject;
		}
		else
		if( type == 30 )	// Spine
		{
			float.TryParse(strs[2], out x);
			float.TryParse(strs[3], out y);
			Vector3 pos = _parent == null ? new Vector3(x, y, z) : new Vector3(x, y, z-0.001f * (_parent.childCount+1)) + _parent.position;

			// The scale stays a string and defaults to "1" when there is no seventh token; the
			// spine path is read relative to xFile.LOCAL_PATH_.
			string scale = strs.Length >= 7 ? strs[6] : "1";

			SkeletonAnimation skeleton = xSpine.LoadSpineObject(
				xFile.LOCAL_PATH_+strs[4],
				strs[5],
				scale);

			if( skeleton != null )
			{
				newItem = skeleton.gameObject;
				newItem.transform.localPosition = pos;
				// Setting Transform.parent keeps the world position, so the position set just
				// above holds after the object is moved under the parent.
				newItem.transform.parent = _parent;

				newItem.AddComponent<RectTransform>();
			}
		}
		else
		if( type == 40 || type == 41 )	// Text
		{
		}
		else
		if( type == 50 )	// Input
		{
		}
		else
		if( type == 60 ) // List
		{
			float panel_width = 0;
			float panel_height = 0;

			float.TryParse(strs[2], out x);
			float.TryParse(strs[3], out y);
			float.TryParse(strs[4], out panel_width);
			float.TryParse(strs[5], out panel_height);

			// Lists use a fixed z of -0.001 whatever the number of siblings.
			Vector3 pos = _parent == null ? new Vector3(x, y, 0) : new Vector3(x, y, -0.001f) + _parent.position;

			newItem = GameObject.Instantiate(obj, pos, Quaternion.identity, _parent) as GameObject;
			newItem.GetComponent<xListView>().setPanel( panel_width, panel_height, false );

			// This flag stays set on the instance; _makeItem builds a new instance on every call,
			// so only repeated makeItem calls on the same object see it.
			bListMode = true;
			newItem.name = strs[0];
		}

		if( newItem != null )
		{
			newItem.name = strs[0];
		}

		return newItem;
	}

	//----------------
	// Static function

	public static GameObject _makeItem(string str_make_statement, Transform _parent = null)
	{
		// A new xResourceObject for each call, so its item dictionary and bListMode start empty
		// every time.
		return (new xResourceObject()).makeItem(str_make_statement, _parent);
	}

}

/// <summary>
/// Tree node describing one UI element; depth and parent are separate fields that AddChild does not
/// fill in.
/// </summary>
public class xResourceItem
{
	public enum type_item
	{
		type_panel,     // Image
		type_spine,     // Skeleton Animation
		type_button,    // xButton
		type_text,      // xText
		type_text_desc, // xText with Description Text
		type_input,     // xInputText
		type_object,    // GameObject
		type_view,      // xlistview
		type_nothing,   // nothing
	}

	public type_item type;

	public Vector2 position;
	public Vector2 size;
	public Rect slice;

	public string path;
	public string path2;
	public string path3;

	public bool bOpen;
	public bool bHide;

	public GameObject gameObject;

	public xTreeViewItem tree_item;

	//------------------------------------------

	public int depth;
	public xResourceItem parent;
	public List<xResourceItem> child;


	// Get xResourceItem (very slow)
	public xResourceItem getItem(ref int target_idx)
	{
		// Decrease..!!
		target_idx -= 1;

		// Find Item
		if(target_idx == -1)
			return this;


		// The counter has already been reduced for this node, so a closed node counts as one row
		// while its children are skipped.
		if(bOpen == false)
			return null;


		// Find Item at child
		if(child != null)
		{
			// target_idx is passed by ref, so every visited descendant uses up one index. Example:
			// an open root with children A (closed, with children) and B, asked for index 2, drops
			// to 1 at the root and 0 at A, and B reaches -1 and is returned.
			for(int i=0; i<child.Count; i++)
			{
				var res = child[i].getItem(ref target_idx);
				if(res != null)
					return res;
			}
		}


		return null;
	}

	/// <summary>
	/// The list is created on first use; the default index 0 puts the new child first, and an index
	/// past Count throws ArgumentOutOfRangeException.
	/// </summary>
	public void AddChild(xResourceItem item, int index = 0)
	{
		if(child == null)
			child = new List<xResourceItem>();

		child.Insert(index, item);
	}
}
