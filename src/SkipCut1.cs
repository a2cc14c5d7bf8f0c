/*
 * Shows a skip prompt during a cutscene. Any key fades the label to opaque white, holds it for two
 * seconds, then lets it fade out at a tenth of the fade-in speed. Space skips to the first act
 * only while the label is fully white.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkipCut1 : MonoBehaviour
{
    public Graphic label;
    public GotoAct1 goto1;

    bool displaying;

    void Update()
    {
        if (Input.anyKeyDown == true)
        {
            // Restarting the coroutine on each key press extends the time the prompt stays
            // visible.
            StopAllCoroutines();
            StartCoroutine(FadeIn());
        }

        if (label.color == Color.white)
        {
            if (Input.GetKeyDown(KeyCode.Space) == true)
            {
                goto1._gotoAct1();
            }
        }

        if (!displaying)
        {
            label.color = Vector4.MoveTowards(label.color, Vector4.zero, Time.deltaTime*0.5f);
        }

    }

    IEnumerator FadeIn()
    {
        displaying = true;
        Color target = Color.white;
        while (label.color != target)
        {
            label.color = Vector4.MoveTowards(label.color, target, Time.deltaTime*5);
            yield return null;
        }

        yield return new WaitForSeconds(2);
        displaying = false;
    }
}
