/*
 * Decides at launch whether to show an update popup or go on to scene index 1. When online, it
 * downloads the store page and cuts the version text out of the HTML. It sets bUpdate when the
 * installed version is lower than that text. Offline, the check is skipped and bUpdate keeps
 * whatever value it already has.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class BV_VersionChecker : MonoBehaviour
{
    public bool bUpdate;
    public GameObject PopupUpdate;

	public void OnClick_OpenURL()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.App.WoodMan");
	}

    IEnumerator Start()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Waits for the whole check to finish before bUpdate is read.
            yield return StartCoroutine(CheckVersion());
        }
        if (bUpdate)
        {
            PopupUpdate.SetActive(true);
        }
        else
            SceneManager.LoadScene(1);


    }
    IEnumerator CheckVersion()
    {
        WWW www = new WWW("https://play.google.com/store/apps/details?id=com.App.WoodMan");
        yield return www;

        string ver = www.data;
        www.Dispose();
        bool bError = false;

        // Only version text starting with "1." right after the marker is found; in any other case
        // bError is set and bUpdate is left unchanged.
        int tidx = ver.IndexOf("<span class=\"htlgb\">1.");
        if (tidx < 0)
        {
            bError = true;
        }
        else
        {
            // Cutting the text here makes the next IndexOf find the dot inside the version rather
            // than an earlier one.
            ver = ver.Substring(tidx);
            tidx = ver.IndexOf(".");
            if (tidx < 0)
            {
                bError = true;
            }
            else
            {
                // Takes the text from one before the first dot up to the next tag, e.g. "1.2.3";
                // with no tag after it this throws.
                ver = ver.Substring(tidx - 1, ver.IndexOf('<', tidx) - tidx + 1);
            }
        }

        // When the text was not found or either version fails to parse, no update is flagged.
        if (!bError)
        {
            System.Version verApp;
            System.Version verGoogle;
            // The versions are compared part by part as numbers, e.g. "1.2.3" is older than
            // "1.2.10".
            if (System.Version.TryParse(Application.version, out verApp)
                && System.Version.TryParse(ver, out verGoogle)
                && verApp < verGoogle)
            {
                bUpdate = true;
            }
            
        }
    }
}
