/*
 * Builds GameObject hierarchies from tab-indented text trees and caches each result by name in the
 * static storage dictionary. Load walks the tree line by line: it keeps a cursor node, counts
 * leading tabs to find each line's depth, and climbs parent links to attach the new node under the
 * right parent. Lines whose first word is "hide" deactivate the cursor's object instead of
 * creating a node. Children named with a BTN_ prefix replace the up, down or off visuals of the
 * parent's xButton rather than being registered as items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class xResource
{
  /// <summary>
  /// Each entry at index i holds 3*i spaces, so TAB[4] is 12 spaces.
  /// </summary>
  public static string[] TAB =
    {   
      string.Empty, //0
      "   ",//1
      "      ",//2 
      "         ",//3
      "            ",//4
      "               ",//5 
      "                  ",//6
      "                     ",//7 
      "                        ",//8
      "                           ",//9
      "                              " //10
    };

  public static Dictionary<string, xResourceObject> storage = null;

  /// <summary>
  /// Calling this again empties and replaces the cache, so later Load calls rebuild hierarchies
  /// instead of returning earlier ones.
  /// </summary>
  public static void init()
  {
    if (storage != null)
    {
      foreach (string name in new List<string>(storage.Keys))
      {
        storage[name] = null;
      }

      storage.Clear();
      storage = null;
    }

    storage = new Dictionary<string, xResourceObject>();
  }
  /// <summary>
  /// Returns true only when the line is a command it consumed; Load then skips creating a node for
  /// that line.
  /// </summary>
  public static bool CheckComponent(string line, ref GameObject target)
  {
    if (target == null)
    {
      return false;
    }

    string[] temp = line.Split(' ');
    switch (temp[0])
    {
      case "hide":
        {
          if (target.activeSelf)
          {
            target.SetActive(false);
          }

          return true;
        }

      default:
        {
          return false;
        }
    }
  }
  /// <summary>
  /// Load the specified obj_name, str_roadmap_tree and bUnityUI.
  /// </summary>
  /// <param name="obj_name">Object name.</param> example "GACHAPON"
  /// <param name="str_roadmap_tree">String roadmap tree.</param>
  /// <param name="bUnityUI">If set to <c>true</c> b unity UI.</param> UI이면 true
  public static xResourceObject Load(string obj_name, string str_roadmap_tree , bool bUnityUI = false)
  {
    // A name already in storage returns the cached object and ignores the new tree text.
    if (storage == null)
    {
      init();
    }

    if (storage.ContainsKey(obj_name))
    {
      return storage[obj_name];
    }

    string[] s_roadmap = str_roadmap_tree.Split('\n');
    if (s_roadmap == null || s_roadmap.Length < 1)
    {
      return null;  //에러체크
    }

    xResourceObject ret = new xResourceObject();
    ret.name = obj_name;
    // Registered before parsing, so the cache holds the object even while its tree is still being
    // built.
    storage.Add(obj_name, ret);


    xResourceItem root = new xResourceItem();
    // Depth -1 makes every line with zero tabs count as deeper than the root, so top-level entries
    // become its children.
    root.depth = -1;
    root.child = new List<xResourceItem>();

    if (bUnityUI)
    {
      if (xUIManager.me.zeroPositionClone == null)
      {
        xUIManager.me.zeroPositionClone = new GameObject("newZeroPos");
      }

      // UI roots are cloned from a shared template and placed at local zero under the UI manager's
      // anchor.
      root.gameObject = MonoBehaviour.Instantiate(xUIManager.me.zeroPositionClone);
      root.gameObject.name = "■" + obj_name + "■";
      root.gameObject.transform.parent = xUIManager.me.zeroPosition;
      root.gameObject.transform.localPosition = Vector3.zero;
    }
    else
    {
      root.gameObject = new GameObject("■"+obj_name+"■");
    }



    ret.root = root;


    bool bButton = false;
    int listDepth = -1;
    xResourceItem cur = root;

    for (int i = 0, size = s_roadmap.Length; i < size; i++, bButton = false)
    {
      string s_cur = s_roadmap[i];
      if (s_cur.Trim().Length < 1)
      {
        continue;
      }
      if (s_cur.StartsWith("//"))
      {
        continue;
      }

      // Depth is the count of leading tab characters; spaces do not count.
      int cur_depth = 0;

      while (s_cur.Length > cur_depth)
      {
        if (s_cur[cur_depth] == '\t') //tab이 아닐때 까지만 카운트 해간다
        {
          cur_depth++;
        }

        else
        {
          break;
        }
      }

      if (cur.depth < cur_depth)
      {
        // Only a line deeper than the cursor can be a command, and it acts on the cursor's object.
        bool bComponentCommand = CheckComponent(s_cur.Trim(), ref cur.gameObject);
        if (bComponentCommand) continue;
      }

      bool myListMode = ret.bListMode;

      if (cur.depth < cur_depth)
      {
        //기본
        xResourceItem next = new xResourceItem();
        next.parent = cur;
        next.depth = cur.depth + 1;

        // Strips as many leading characters as the new node's depth to get the name passed to
        // makeItem.
        string realName = s_cur.Substring(next.depth);

        if (cur.gameObject != null)
        {
          next.gameObject = ret.makeItem(realName, cur.gameObject.transform);
        }
        else
        {
          next.gameObject = ret.makeItem(realName, null);
        }

        if (next.gameObject != null)
        {
          if (next.gameObject.name.StartsWith("BTN_"))
          {
            bButton = true;
          }

          if (bButton == false) ret.item.Add(next.gameObject.name, next);
        }

        cur = next;
      }
      else // ..depth가 같거나 작을 경우
      {
        xResourceItem p = cur;

        // Climbs cur.depth - cur_depth + 1 levels: with the cursor at depth 2 and a line with one
        // tab, it climbs two levels to the depth-0 node, and the new node gets depth 1.
        for (int k = cur.depth - cur_depth, j = 0; j <= k; j++)
        {
          p = p.parent;
        }

        xResourceItem next = new xResourceItem();
        next.parent = p;
        next.depth = p.depth + 1;

        string realName = s_cur.Substring(next.depth);

        next.gameObject = ret.makeItem(realName, p.gameObject.transform);

        // When makeItem gives no object, the cursor stays where it was.
        if (next.gameObject == null)
        {
          continue;
        }


        if (next.gameObject.name.StartsWith("BTN_"))
        {
          bButton = true;
        }
        if (bButton == false)
          ret.item.Add(next.gameObject.name, next);

        cur = next;
      }

      // The button's parent object must carry an xButton; its label is hidden once a custom visual
      // is supplied.
      if (bButton == true) //버튼은 무조건 부모 게임오브젝트가 obj화 된다.
      {
        xButton p_btn = cur.parent.gameObject.GetComponent<xButton>();


        if (p_btn._text != null)
        {
          if (p_btn._text.gameObject.activeSelf)
            p_btn._text.gameObject.SetActive(false);
        }


        switch (cur.gameObject.name)
        {
          case "BTN_UP":
            {
              UnityEngine.Object.Destroy(p_btn.on[0]);

              p_btn.on[0] = cur.gameObject;

              RectTransform r = p_btn.on[0].GetComponent<RectTransform>();
              if (r != null)
              {
                // The up visual's RectTransform size becomes the button's collision size.
                p_btn.initCollision(r.sizeDelta.x, r.sizeDelta.y, true);
              }
            } break;

          case "BTN_DW":
            {
              UnityEngine.Object.Destroy(p_btn.down[0]);

              p_btn.down[0] = cur.gameObject;

              p_btn.down[0].SetActive(false);
            } break;

          case "BTN_OFF":
            {
              UnityEngine.Object.Destroy(p_btn.off[0]);

              p_btn.off[0] = cur.gameObject;

              p_btn.off[0].SetActive(false);
            } break;
        }
      }

      // If makeItem switched list mode on for this line, its depth is remembered; list mode ends
      // when a later line lands back at that depth.
      if (!myListMode && ret.bListMode)
      {
        listDepth = cur.depth;
      }
      else if (listDepth == cur.depth) //현재좌표가 리스트모드 시작과 끝이 같으면 리스트 모드 종료.
      {
        ret.bListMode = false;
      }
    }



    return ret;
  }

}
