/*
 * Loads a sprite once in Awake through xUtil.LoadSprite, using the serialized path type, path and
 * alignment, and assigns it to the required SpriteRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class xSpriteLoader : MonoBehaviour {

    [SerializeField]
    type_path path_type = type_path.LOCAL_PATH;
    [SerializeField]
    string mFilePath = string.Empty;

    [SerializeField]
    SpriteAlignment mAlign;

    SpriteRenderer mSpriteRenderer;

    void Awake()
    {
        mSpriteRenderer = this.GetComponent<SpriteRenderer>();

        string path = mFilePath;

        // An empty path leaves the renderer's current sprite as it is.
        if (!string.IsNullOrEmpty(path))
        {
            mSpriteRenderer.sprite = xUtil.LoadSprite(path_type, path, mAlign);
        }
    }
}
