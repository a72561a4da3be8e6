using UnityEngine;

/// <summary>
/// Base of the sound player; its object holds one AudioSource per channel.
/// </summary>
public class xSoundBase : MonoBehaviour {
	public static T createSound<T>(int channels) where T : xSoundBase {
		GameObject go = new GameObject(typeof(T).Name);
		for (int i = 0; i < channels; i++) go.AddComponent<AudioSource>();
		return go.AddComponent<T>();
	}
}
