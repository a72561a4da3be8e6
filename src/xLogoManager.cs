/*
 * Flattens both title objects to zero height, grows them back with xCurve.addScaleY at 0.3 s and
 * 0.8 s, then loads scene 1 once state becomes 1, which happens 3.2 s after start through xTimer
 * or on any left click.
 */
using UnityEngine;
using System.Collections;

public class xLogoManager : MonoBehaviour
{
    public GameObject title1;
    public GameObject title2;

    int state = 0;

    // Use this for initialization
    IEnumerator Start()
    {
        title1.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
        title2.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
        yield return null;

        xTimer.setTimer(3.2f, () =>
        {
            state = 1;
        });

        yield return new WaitForSeconds(0.3f);
        xCurve.addScaleY(title1, xCurve.type_curve.bounce, 0.3f, 1.0f);

        yield return new WaitForSeconds(0.5f);
        xCurve.addScaleY(title2, xCurve.type_curve.bounce, 0.3f, 1.0f);


        while (state == 0)
            yield return null;

        xSystem.LoadScene(1);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            state = 1;
        }
    }
}
