/*
 * Holds global screen and debug settings in static fields and performs one-time app setup. The
 * first Start sets me, the resolution, the frame rate and background running, creates the sound
 * object and the optional log console, FPS display and canvas, then sets bLoaded so later
 * instances skip all of it. LoadScene wraps SceneManager and, for loads by name, runs a callback
 * after the scene with that name has loaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class xSystem : MonoBehaviour
{
    public  static int screen_x = 1280;
    public  static int screen_y = 720;


    public xLogConsole log;
    public GameObject fps;

    public static xSystem me = null;
    public static bool bLoaded = false;
    public static bool bPortrait = false;
    public static bool bCanvasUIManager = false;
    public static bool bLogConsole      = false;
    public static bool bShowFPS         = false;

    public static xText txtSceneName = null;
    //-------------------------------------------------------------------------
    public static Action onLoaded = null;
    static string onLoadedName = null;
    public static void onSceneLoaded(Scene scene, LoadSceneMode mode) {
        // Fires only for the name stored by the last LoadScene call that had a callback, so an
        // unrelated load in between leaves the callback pending.
        if (scene.name.CompareTo(onLoadedName) == 0)
            if (onLoaded != null)
            {
                // Once: a later load does not call it again.
                Action _onLoaded = onLoaded;
                // Cleared before the call, so a callback that starts another load with its own
                // callback keeps the new one.
                onLoaded = null;
                _onLoaded();
            }
    }

    public static void LoadScene(int sceneIndex, bool bAdditive = false) {
        SceneManager.LoadScene(sceneIndex, bAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    public static void LoadScene(string name, bool bAdditive=false, Action _onLoaded = null) {
        if (_onLoaded != null)
        {
            onLoaded = _onLoaded;
            onLoadedName = name;
            // Removing before adding keeps at most one subscription however often this runs; a
            // newer callback replaces a pending one.
            SceneManager.sceneLoaded -= onSceneLoaded;
            SceneManager.sceneLoaded += onSceneLoaded;
        }
        SceneManager.LoadScene(name, bAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }
    //-------------------------------------------------------------------------

    public static void setOrientation(bool bPortrait, int x, int y)
    {
        Screen.SetResolution(screen_x, screen_y, true);
    }

    // Use this for initialization
    public IEnumerator Start()
    {
        if (!bLoaded)
        {
            me = this;
            setOrientation(bPortrait, screen_x, screen_y);

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Application.targetFrameRate = 60;
            Application.runInBackground = true;

            xSoundBase.createSound<xSound>(5).transform.parent = gameObject.transform;

            if (bLogConsole) {
                log.toggleKey = KeyCode.Escape;
                log.show = true;

                log.gameObject.SetActive(true);
            }
            if (bShowFPS && fps != null && !fps.activeSelf) {
                fps.SetActive(true);
            }

            if (bCanvasUIManager)
            {
                UnityEngine.Object obj = Resources.Load("xSystem/xCanvas");
                if (obj != null)
                {
                    GameObject kObj = Instantiate(obj) as GameObject;
                    if (kObj != null) kObj.name = "xCanvas";
                }
            }
            bLoaded = true;
            yield return null;
        }
    }
}
