/*
 * Wraps the TextMesh on the same object so callers can read and set its text, color, anchor and
 * alignment, and measure its drawn size through the renderer's bounds. SetPosX moves the whole
 * object through xMaster.
 */
using UnityEngine;

/// <summary>
/// One copy of a text, drawn by the TextMesh on the same object.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TextFont : MonoBehaviour {
	TextMesh mText;

	/// <summary>
	/// Finds the TextMesh on first use and reuses it afterwards; RequireComponent ensures there is
	/// one to find.
	/// </summary>
	public TextMesh TEXT_COMPONENT { get { if (mText == null) mText = GetComponent<TextMesh>(); return mText; } }
	public string TEXT { get { return TEXT_COMPONENT.text; } set { TEXT_COMPONENT.text = value; } }
	public Color COLOR { get { return TEXT_COMPONENT.color; } set { TEXT_COMPONENT.color = value; } }
	public float DRAW_W { get { return GetComponent<Renderer>().bounds.size.x; } }
	public float DRAW_H { get { return GetComponent<Renderer>().bounds.size.y; } }

	public void Set(string _text) {
		TEXT = _text;
	}
	public void SetPosX(float x) {
		xMaster.setPosX(gameObject, x);
	}
	public void SetAlign(TextAnchor _anchor, TextAlignment _alignment) {
		TEXT_COMPONENT.anchor = _anchor;
		TEXT_COMPONENT.alignment = _alignment;
	}
}
