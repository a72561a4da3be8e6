using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Pressed shows down; released shows on, or off while unchecked (check and radio buttons).
/// A press and release on it invokes _Click.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class xButton : MonoBehaviour {
	public GameObject[] on = {}, down = {}, off = {};
	public xText _text;
	// Listeners are not copied to clones.
	[System.NonSerialized] public UnityEvent _Click = new UnityEvent();
	bool bCheck = true;

	public void setText(string text) {
		_text.TEXT = text;
	}
	public void setCheck(bool b) {
		bCheck = b;
		show(b ? on : off);
	}
	// UI sizes are 100 times larger, as in xScroll.setPanel.
	public void initCollision(float width, float height, bool bUI) {
		BoxCollider c = GetComponent<BoxCollider>();
		c.size = bUI ? new Vector3(width * 100f, height * 100f, 1f) : new Vector3(width, height, 1f);
		c.center = Vector3.zero;
	}
	void OnMouseDown() {
		show(down);
	}
	void OnMouseUp() {
		show(bCheck ? on : off);
		_Click.Invoke();
	}
	void show(GameObject[] s) {
		foreach (GameObject[] a in new GameObject[][] { on, down, off })
			foreach (GameObject g in a)
				if (g != null) g.SetActive(a == s);
	}
}
