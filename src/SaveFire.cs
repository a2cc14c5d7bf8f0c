/*
 * Save point with a flickering light. While the player is inside the trigger and the stored level
 * differs from saveIndex, a prompt fades in, and E saves. Saving stores saveIndex as the level,
 * heals the player and hides the prompt. The prompt turns each frame to face the player
 * horizontally.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveFire : MonoBehaviour
{
    public int saveIndex = 2;
    public bool active = false;
    public CanvasGroup canvas;

    [Header("Настройки шума")]
    public float amplitude = 1f;
    public float frequency = 1f;
    public float speed = 1f;

    [Header("Смещение по осям")]
    public float xOffset = 0f;
    public float yOffset = 0f;

    public Light _light;
    public List<AudioClip> SaveSounds;

    int currentSave;

    void OnEnable(){
        currentSave = PlayerPrefs.GetInt("Level",0);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player"){
            active = true;
            // Re-read on entry, so a save made at another point hides this prompt as well.
            currentSave = PlayerPrefs.GetInt("Level",0);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player"){
            active = false;
        }
    }

    void Update()
    {
        if(active && Input.GetKeyDown(KeyCode.E) && currentSave != saveIndex){
            Save();
        }
        // The prompt targets full alpha only while the player is inside and this point is not yet
        // saved. At 0.3 per second, a full fade takes about 3.3 seconds.
        float alpha = (!active || currentSave == saveIndex)?0f:1f;
        canvas.alpha = Mathf.MoveTowards(canvas.alpha,alpha,Time.deltaTime*0.3f);
        Vector3 lookPoint = Player.Instance.transform.position;
        // The look point takes the canvas's own height, so the prompt turns only about the
        // vertical axis.
        lookPoint = new Vector3(lookPoint.x,canvas.transform.position.y,lookPoint.z);
        canvas.transform.LookAt(lookPoint,Vector3.up);

        float noiseValue = Mathf.PerlinNoise(xOffset + Time.time * frequency, yOffset);
        // Perlin noise, roughly 0 to 1, becomes an intensity of roughly 0.5 to 4.5 that drifts
        // over time.
        _light.intensity = noiseValue * 4 +0.5f;
    }
    
    void Save(){
        SoundManager.Instance.PlaySfx(SaveSounds);
        PlayerPrefs.SetInt("Level",saveIndex);
        // Negative damage heals. Health plus 200, clamped to maxHealth, gives a full heal whenever
        // maxHealth is at most 200.
        Player.Instance.health.TakeDamage(-200f);
        currentSave = PlayerPrefs.GetInt("Level",0);
    }
}
