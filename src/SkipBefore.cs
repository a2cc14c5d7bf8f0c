/*
 * Any key fades the label in to white and holds it two seconds before a slow fade-out; Space
 * pressed while the label is white ends the before-fight cutscene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkipBefore : MonoBehaviour
{
    public Graphic label;
    public BeforeFightCut cutScript;
    private bool displaying = false;

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            // Stopping first means each key press restarts the fade and the hold.
            StopAllCoroutines();
            StartCoroutine(FadeIn());
        }
        // Space also counts as any key, so pressing it on a hidden label only shows the prompt.
        if (label.color == Color.white && Input.GetKeyDown(KeyCode.Space))
        {
            cutScript._end();
        }
        if (!displaying)
        {
            // Fades all channels, alpha too, toward zero at 0.5 per second against the fade-in's
            // 5.
            label.color = Vector4.MoveTowards(label.color, Vector4.zero, Time.deltaTime * 0.5f);
        }
    }

    private IEnumerator FadeIn()
    {
        displaying = true;
        Color target = Color.white;

        while (label.color != target)
        {
            label.color = Vector4.MoveTowards(label.color, target, Time.deltaTime * 5);
            yield return null;
        }

        yield return new WaitForSeconds(2);
        displaying = false;
    }
}
