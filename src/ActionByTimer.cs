/*
 * Fills an image while a hold is active and drains it when released. When the held time reaches
 * timeToAct, it fires OnTimerOut, resets to zero and ignores input for one second. _press and
 * _unPress set the flag that Update reads each frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ActionByTimer : MonoBehaviour
{
    public float timeToAct = 2f;
    public float elapsedTime;
    public bool pressed;

    public bool culled;

    public UnityEvent OnTimerOut;
    [Header("Display")]
    public Image image;
    public Gradient gradient;
    public AudioClip endClip;


    private void Update()
    {

        if (culled)
        {
            return;
        }

        if (pressed)
        {
            elapsedTime += Time.deltaTime;
        }
        else
        {
            elapsedTime -= Time.deltaTime;
        }

        // Clamping stops draining below zero and caps the value, so with timeToAct 2, holding for
        // 3 seconds still gives 2.
        elapsedTime = Mathf.Clamp(elapsedTime, 0, timeToAct);
        if (elapsedTime >= timeToAct)
        {
            OnTimerOut?.Invoke();
            elapsedTime = 0;
            culled = true;
            // resetCull is found by its string name, so renaming it breaks the one-second pause.
            Invoke("resetCull", 1);
        }

        Display();
    }

    public void _press()
    {
        pressed = true;
    }

    public void _unPress()
    {
        pressed = false;
    }

    public void resetCull()
    {
        culled = false;
    }

    void Display()
    {
        float parameter = elapsedTime / timeToAct;
        Color color = gradient.Evaluate(parameter);
        image.color = color;
        image.fillAmount = parameter;
    }


}
