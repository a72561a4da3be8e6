/*
 * Gathers the sprites of child SpriteRenderers into a name-keyed table at Start, hides those
 * children, and serves the sprites by name. It also animates a shader value on another object's
 * renderers. Both static methods need Start to have set me first.
 */
using UnityEngine;
using System.Collections;

public class xSpritePacker : MonoBehaviour
{
    public static xSpritePacker me;
    public Hashtable sprList = new Hashtable();
    public static Sprite getSprite(string name)
    {
        // An unknown name gives null.
        return me.sprList[name] as Sprite;
    }

    void Start()
    {
        me = this;
        DontDestroyOnLoad(this.gameObject);
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in renderers)
        {
            // A repeated child name makes Hashtable.Add throw, which ends Start before isReady is
            // set.
            sprList.Add(sr.name, sr.sprite);
            sr.gameObject.SetActive(false);
        }

        isReady = true;
    }

    public static bool isReady = false;

    public static void setRight(GameObject t)
    {
        me.StartCoroutine(_setRight(t));
    }
    /// <summary>
    /// Every child renderer shares one new material. At 3 units per second the curve input 100 *
    /// counter climbs toward 200 over about two thirds of a second, then it is reset to the curve's
    /// value at 0.
    /// </summary>
    public static IEnumerator _setRight(GameObject t)
    {
        Material m = new Material(Shader.Find("xShader/base_draw"));

        SpriteRenderer[] renderers = t.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers)
        {
            r.material = m;
        }
        float counter = 0;
        while (true)
        {
            counter += Time.deltaTime*3;
            if (counter < 2)
            {
                m.SetFloat("eff_trans", xCurve.get(xCurve.type_curve.round_fast, 100 * counter));
            }
            else if (counter >= 2)
            {
                counter = 0;
                m.SetFloat("eff_trans", xCurve.get(xCurve.type_curve.round_fast, 0));

                break;
            }
            yield return null;
        }
    }
}
