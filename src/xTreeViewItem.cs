using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Node of xTreeView. transform is its row while shown; the row's fold button opens or closes it.
/// </summary>
public class xTreeViewItem {
	public string name;
	public int depth, idx, id = -1;
	public bool bOpen;
	public List<xTreeViewItem> list;
	public xTreeViewItem parent;
	public Transform transform;
	public xButton btn_fold;
	public System.Action<xTreeViewItem> _onClose_for_removeItem;
	xText text;

	public xTreeViewItem add(string name, bool bOpen, int id = -1) {
		xTreeViewItem a = new xTreeViewItem();
		a.name = name;
		a.bOpen = bOpen;
		a.id = id;
		a.depth = depth + 1;
		a.parent = this;
		if (list == null) list = new List<xTreeViewItem>();
		list.Add(a);
		return a;
	}
	public void refreshComponent() {
		text = transform.GetComponentInChildren<xText>();
		btn_fold = transform.GetComponentInChildren<xButton>();
		btn_fold.setCheck(bOpen);
		btn_fold._Click.RemoveAllListeners();
		btn_fold._Click.AddListener(fold);
	}
	public void SetText(string _text) {
		text.TEXT = _text;
	}
	// Closing hands every descendant's row back, then the tree is laid out again.
	void fold() {
		bOpen = !bOpen;
		btn_fold.setCheck(bOpen);
		if (!bOpen) close(this);
		transform.GetComponentInParent<xTreeView>().Refresh();
	}
	void close(xTreeViewItem p) {
		if (p.list == null) return;
		foreach (xTreeViewItem c in p.list) {
			close(c);
			_onClose_for_removeItem(c);
		}
	}
}
