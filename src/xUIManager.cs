/*
 * Creates UI Images in code: plain images, nine-sliced panels and filled gauges. Each helper puts
 * the new object either at a world position under the zeroPosition of the static instance, which
 * needs that instance's Start to have run, or at a local position under a given parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class xUIManager : MonoBehaviour
{
    public static xUIManager me = null;

    public Transform zeroPosition;
    public GameObject zeroPositionClone;

    // Use this for initialization
    void Start()
    {
        me = this;
        zeroPositionClone = GameObject.Instantiate(zeroPosition.gameObject);
    }

    public enum TYPE_GAUGE_DIRECTION
    {
        TOP = 0, RIGHT, LEFT, ROUND_R, ROUND_L
    }

    public static Image createGIF(Transform parent, Vector3 pos, string name, Sprite spr)
    {
        return null;
    }

    public static Image createImage(Transform parent, Vector3 pos, string name, Sprite spr)
    {
        Image img = new GameObject(name).AddComponent<Image>();

        if (parent == null)
        {
            img.gameObject.transform.position = pos;
            // Setting the parent after the position keeps the world position, because the parent
            // setter preserves it; with a parent the order is reversed, so pos is local.
            img.gameObject.transform.parent = xUIManager.me.zeroPosition;
        }
        else
        {
            img.gameObject.transform.parent = parent;
            img.gameObject.transform.localPosition = pos;
        }
        img.sprite = spr;

        // Sized to the whole texture in pixels; e.g. a 128x64 texture gives sizeDelta 128,64.
        img.rectTransform.sizeDelta = new Vector2(spr.texture.width, spr.texture.height);

        return img;
    }

    public static Image createPanel(Transform parent, Vector3 pos, string name, Sprite spr, float w, float h)
    {
        Image img = new GameObject(name).AddComponent<Image>();

        if (parent == null)
        {
            img.gameObject.transform.position = pos;
            img.gameObject.transform.parent = xUIManager.me.zeroPosition;
        }
        else
        {
            img.gameObject.transform.parent = parent;
            img.gameObject.transform.localPosition = pos;
        }

        // Sliced drawing uses the sprite's borders, so w and h may differ from the texture size.
        img.rectTransform.sizeDelta = new Vector2(w, h);
        img.sprite = spr;
        img.type = Image.Type.Sliced;

        return img;
    }

    public static Image createGauge(Transform parent, Vector3 pos, string name, Sprite spr, float per, TYPE_GAUGE_DIRECTION direction, float alpha_back = 0.0f)
    {
        Image gauge = new GameObject(name).AddComponent<Image>();

        if (parent == null)
        {
            gauge.gameObject.transform.position = pos;
            gauge.gameObject.transform.parent = xUIManager.me.zeroPosition;
        }
        else
        {
            gauge.gameObject.transform.parent = parent;
            gauge.gameObject.transform.localPosition = pos;
        }
        gauge.sprite = spr;
        gauge.rectTransform.sizeDelta = new Vector2(spr.texture.width, spr.texture.height);

        // TOP fills upward from the bottom, RIGHT rightward from the left edge and LEFT leftward
        // from the right edge; both ROUND types sweep from the top (origin 2), clockwise or
        // counter-clockwise.
        switch (direction)
        {
            case TYPE_GAUGE_DIRECTION.TOP:
                gauge.type = Image.Type.Filled;
                gauge.fillMethod = Image.FillMethod.Vertical;
                gauge.fillOrigin = 0;
                break;
            case TYPE_GAUGE_DIRECTION.RIGHT:
                gauge.type = Image.Type.Filled;
                gauge.fillMethod = Image.FillMethod.Horizontal;
                gauge.fillOrigin = 0;
                break;
            case TYPE_GAUGE_DIRECTION.LEFT:
                gauge.type = Image.Type.Filled;
                gauge.fillMethod = Image.FillMethod.Horizontal;
                gauge.fillOrigin = 1;
                break;
            case TYPE_GAUGE_DIRECTION.ROUND_R:
                gauge.type = Image.Type.Filled;
                gauge.fillMethod = Image.FillMethod.Radial360;
                gauge.fillOrigin = 2;
                gauge.fillClockwise = true;
                break;
            case TYPE_GAUGE_DIRECTION.ROUND_L:
                gauge.type = Image.Type.Filled;
                gauge.fillMethod = Image.FillMethod.Radial360;
                gauge.fillOrigin = 2;
                gauge.fillClockwise = false;
                break;
        }
        // per is a percentage: 75 gives fillAmount 0.75.
        gauge.fillAmount = per / 100.0f;


        // alpha_back is also a percentage; values up to 5 add no background.
        if (alpha_back > 5.0f)
        {
            Image gauge_back = new GameObject("back").AddComponent<Image>();
            gauge_back.transform.parent = gauge.gameObject.transform;
            gauge_back.transform.localPosition = new Vector3(0, 0, 0.0001f);

            gauge_back.sprite = spr;
            gauge_back.rectTransform.sizeDelta = new Vector2(spr.texture.width, spr.texture.height);
            // A full, unfilled copy of the sprite as a child: alpha_back 40 subtracts 0.6 from
            // alpha 1, which leaves 0.4.
            gauge_back.color -= new Color(0, 0, 0, 1.0f - alpha_back / 100.0f);
        }

        return gauge;
    }
}
