/*
 * Plays a video full screen over black, stopped by any input; the editor coroutine only yields one
 * frame.
 */
using System.Collections;
using UnityEngine;

public class xMoviePlayer : MonoBehaviour
{
    public static void ShowMovie(string path)
    {
		Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    public IEnumerator showMovieInEditor(string base_path)
    {
        yield return null;
    }
}
