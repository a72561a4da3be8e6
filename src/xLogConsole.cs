using UnityEngine;

/// <summary>
/// The log panel under a key: toggleKey flips show, and the listed log is seen while shown.
/// </summary>
public class xLogConsole : xLogPanel {
	public KeyCode toggleKey;
	public bool show;

	// Replaces the panel's Update, which hides it on Escape.
	void Update() {
		if (Input.GetKeyDown(toggleKey)) show = !show;
		GetComponent<Renderer>().enabled = show;
	}
}
