/*
 * Enumerates four members numbered 1 to 4, leaving 0 without a name.
 */
using UnityEngine;
using ChatServer;
using Spine.Unity;

public enum G_TYPE{
	TYPE_UP_FAST = 1,
	TYPE_DOWN_SLOW,
	TYPE_DOWN_FAST,
	TYPE_UP_SLOW
};
