/*
 * Health and weapon display. On each health change the HP bar animates toward maxBarWidth times
 * the current health fraction. When it arrives, the post-processing color filter is sampled from a
 * gradient at that fraction. Each frame the selected weapon's group fades toward full alpha and
 * the other toward half.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PlayerGUI : MonoBehaviour
{
    public RectTransform HpBar;
    public float maxBarWidth;

    public Gradient filterByHpPercent;

    public PostProcessVolume volume;
    private ColorGrading colorGrading;

    public CanvasGroup meele;
    public CanvasGroup ranged;

    void Start()
    {
        // The profile must contain ColorGrading. Otherwise colorGrading stays null when the bar
        // animation ends.
        volume.profile.TryGetSettings(out colorGrading);
        Player.Instance.health.OnHealthChanged.AddListener(DisplayHp);
    }

    void DisplayHp(float value){
        // Stops the running bar animation, which also skips its color update. The new run
        // continues from the bar's current width.
        StopAllCoroutines();
        // The event value is not used; health is read from the player directly. At 30 of 100
        // health with maxBarWidth 400, the target width is 120.
        float percent = Player.Instance.health.health/Player.Instance.health.maxHealth;
        StartCoroutine(Display(percent));
    }

    public float displaySpeed = 200f;

    IEnumerator Display(float percent){
        Vector2 barTarget = new Vector2(maxBarWidth*percent,HpBar.sizeDelta.y);
        while(HpBar.sizeDelta!=barTarget){
            // Moves by displaySpeed units per scaled second, so the bar stops while timeScale is
            // 0.
            HpBar.sizeDelta = Vector2.MoveTowards(HpBar.sizeDelta,barTarget,Time.deltaTime*displaySpeed);
            yield return null;
        }
        HpBar.sizeDelta = barTarget;
        float widthPercent = HpBar.sizeDelta.x/maxBarWidth;
        // The color follows the width actually reached, so it matches the bar.
        colorGrading.colorFilter.value = filterByHpPercent.Evaluate(widthPercent);
    }

    void Update(){
        if(Player.Instance.currentWeapon == CurrentWeapon.Melee){
            // At two alpha units per second, a change from 0.5 to 1 takes a quarter second.
            meele.alpha = Mathf.MoveTowards(meele.alpha,1,Time.deltaTime*2);
            ranged.alpha = Mathf.MoveTowards(ranged.alpha,0.5f,Time.deltaTime*2);
        }else{
            meele.alpha = Mathf.MoveTowards(meele.alpha,0.5f,Time.deltaTime*2);
            ranged.alpha = Mathf.MoveTowards(ranged.alpha,1,Time.deltaTime*2);
        }
    }
}
