/*
 * UI visibility states numbered 0 to 3, with none as 0.
 */
using UnityEngine;

public enum state_ui{
	none = 0,
	show = 1,
	hide = 2,
	ddd = 3
}
