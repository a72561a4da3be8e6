/*
 * Shows Unity log output as text on an on-screen panel. On enable it renames the object, puts it
 * on the System layer, moves it, clears the text and registers HandleLog as the log callback. Each
 * log line is appended and re-activates the text object if it is hidden. Errors and exceptions
 * also get their stack trace. Escape clears the text and hides it.
 */
using UnityEngine;

[RequireComponent(typeof(TextFont))]
[ExecuteInEditMode]
public class xLogPanel : MonoBehaviour
{
    [SerializeField]
    TextFont mTextFont;

    void Awake()
    {
    }

    void OnEnable()
    {
        gameObject.name = "xLogPanel";
        gameObject.layer = (int)xFade.Layer_index.System;
        // Screen size is divided by 200, so a 1920x1080 screen gives (-9.6, 5.4, 0).
        transform.position = new Vector3(-Screen.width / 200.0f, Screen.height / 200.0f, 0.0f);

        if (mTextFont == null)
        {
            mTextFont = this.GetComponent<TextFont>();

            TextMesh tm = this.GetComponent<TextMesh>();
            tm.characterSize = 0.1f;
            tm.fontSize = 12;
        }

        mTextFont.TEXT = string.Empty;

        Application.RegisterLogCallback(HandleLog);
    }

    void OnDisable()
    {       
    }

    // The callback stays while disabled, so a log shows the hidden panel again; it goes with the panel.
    void OnDestroy()
    {
        Application.RegisterLogCallback(null);
    }

    void HandleLog(string _logString, string _stackTrace, LogType _logType)
    {
        if (!mTextFont.gameObject.activeSelf)
        {
            mTextFont.gameObject.SetActive(true);
        }

        if (_logType == LogType.Error || _logType == LogType.Exception)
        {
            // Unlike other log types, this adds no leading newline, so the error starts on the
            // line of the previous text.
            mTextFont.TEXT += string.Format("{0}\n{1}", _logString, _stackTrace);
        }
        else
        {
            mTextFont.TEXT += "\n" + _logString;
        }
    }

    void Update()
    {
        if (mTextFont.gameObject.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                mTextFont.TEXT = string.Empty;
                mTextFont.gameObject.SetActive(false);
            }
        }
    }
}
