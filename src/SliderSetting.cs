/*
 * Binds a Slider on the same object to one stored setting. Moving the slider saves the value,
 * recolours a graphic, picks a random caption above a threshold and plays a rate-limited click. On
 * enable it loads the stored value and then listens for settings resets so it can reload, until
 * it is disabled.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SliderSetting : MonoBehaviour
{
    public SettingKey settingKey;
    public Gradient gradient;
    public Graphic graphicToColor;

    public float textViewTreshold = 0.31f;
    public List<string> texts;
    public int textindex;
    public TextMeshProUGUI label;

    private Slider slider;
    private float sliderDelta;



    public bool useSound;
    public AudioClip clip;
    public float soundTimeTreshold;
    public float lastSoundedTime;

    void OnEnable()
    {
        slider = GetComponent<Slider>();
        if (slider == null)
        {
            Debug.LogError("Слайдер = null", this);
        }
        
        // Clearing listeners first stops repeated enables from adding _applySetting twice.
        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener(_applySetting);
        
        sliderDelta = slider.maxValue - slider.minValue;
        slider.value = SettingUtility.GetFloat(settingKey);

        if (useSound)
        {
            // Clicks are spaced by the clip's own length, so a 0.2 s clip sounds at most about
            // five times a second while dragging.
            soundTimeTreshold = clip.length;
        }

        refreshFromSettings();

        lastSoundedTime = Time.time;

        // Because lastSoundedTime was just set to now, this first apply does not play the click.
        _applySetting(slider.value);

        SettingUtility.OnSettingsReset.AddListener(refreshFromSettings);
    }

    void OnDisable()
    {
        SettingUtility.OnSettingsReset.RemoveListener(refreshFromSettings);
    }

    public void _applySetting(float value)
    {
        SettingUtility.SetFloat(settingKey, value);
        displayColor(value);

        if (value > textViewTreshold)
        {
            textindex = Random.Range(0, texts.Count);
            label.text = texts[textindex];
        }


        if (Time.time - lastSoundedTime > soundTimeTreshold && useSound)
        {
            SoundManager.Instance.PlaySfx(clip);
            lastSoundedTime = Time.time;
        }
    }

    public void refreshFromSettings()
    {
        slider.value = SettingUtility.GetFloat(settingKey);
    }

    void displayColor(float value)
    {
        if (!graphicToColor)
        {
            return;
        }

        // With a 0 to 1 slider, sliderDelta is 1, so a value of 0.7 samples the gradient at 0.7.
        float parameter = value / sliderDelta;
        Color color = gradient.Evaluate(parameter);
        graphicToColor.color = color;
    }
}
