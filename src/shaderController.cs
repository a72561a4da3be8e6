using UnityEngine;
using System.Collections;

/// <summary>
/// Swaps the sprite's material for one built from the xShader/base_draw shader whenever the
/// component is enabled.
/// </summary>
public class shaderController : MonoBehaviour {

        Material material = null;
        float counter;

        void OnEnable() {
            this.material = GetComponent<SpriteRenderer>().material;
            // A new Material is created each time OnEnable runs; the renderer's copy read above, or
            // the one made on an earlier enable, is released first.
            Destroy(this.material);
            material = new Material(Shader.Find("xShader/base_draw"));
            GetComponent<SpriteRenderer>().material = material;

            StartCoroutine(eff());
        }

        void Start() {}

        void OnDestroy() {
            Destroy(material);
        }


        IEnumerator eff() {

            yield return null;
        }

}
