/*
 * Pause menu that fades in and out while easing Time.timeScale. Escape and _resume call
 * TogglePause, which flips isPaused, sets the cursor and restarts PauseTransitionRoutine. SetPause
 * does the same, but it ignores a request for the current state or one made during a transition.
 * The routine blends timeScale and the CanvasGroup alpha along their curves and mirrors that alpha
 * onto uiElementsToFade. Buttons and raycasts are enabled only after a pause has finished.
 * originalTimeScale, captured in Start, is the resume target and is restored when this object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class Pause : MonoBehaviour
{
    [Header("Основные настройки")]
    [SerializeField] private CanvasGroup canvasGroup;
    /// <summary>
    /// Serialized so that an inspector value is applied without animation by Start through
    /// UpdateMenuState.
    /// </summary>
    [SerializeField] private bool isPaused;
    /// <summary>
    /// Length of each fade, in unscaled seconds. OnValidate keeps it at 0.01 or more when edited,
    /// so the division in the routine never divides by zero.
    /// </summary>
    [SerializeField] private float pauseTransitionTime = 0.5f;
    /// <summary>
    /// Both curves map normalized time from 0 to 1 onto a blend factor for Mathf.Lerp. The default
    /// is an ease-in-out over that range.
    /// </summary>
    [SerializeField] private AnimationCurve timeScaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private AnimationCurve alphaCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Элементы UI")]
    [SerializeField] private List<Button> menuButtons = new List<Button>();
    /// <summary>
    /// Each graphic's own alpha is overwritten with the canvas alpha, and its RGB is kept.
    /// </summary>
    [SerializeField] private List<Graphic> uiElementsToFade = new List<Graphic>();

    /// <summary>
    /// Holds the running transition so that a new request can stop it. The next transition then
    /// starts from the partly blended timeScale and alpha.
    /// </summary>
    private Coroutine pauseCoroutine;
    private float originalTimeScale;
    /// <summary>
    /// Only SetPause checks this flag. TogglePause and SetInstantPause do not.
    /// </summary>
    private bool isTransitioning;

    public void _menu(){
        SceneLoader.Instance.LoadScene(SceneKey.MainMenu);
    }

    public void _resume(){
        TogglePause();
    }

    void Start()
    {
        // Убедимся, что у нас есть CanvasGroup
        if (canvasGroup == null)
        {
            // The CanvasGroup is resolved in order: the inspector reference, then one on this
            // object, then a newly added one.
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        // Сохраняем оригинальный timeScale
        originalTimeScale = Time.timeScale;

        // Applies the starting isPaused at once, with no animation, so timeScale, alpha and
        // buttons agree from the first frame.
        UpdateMenuState();
    }

    void Update()
    {
        // Escape is not blocked during a transition, so a second press reverses the fade from
        // wherever it currently stands.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause();
        }
    }

    public void TogglePause()
    {
        // The flag flips at once, before the fade, so the cursor state and the target of the
        // routine follow the new value.
        isPaused = !isPaused;
        if(isPaused){
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }else{
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        // A stopped routine never reaches its end, so isTransitioning stays true until the
        // replacement routine finishes.
        if (pauseCoroutine != null)
        {
            StopCoroutine(pauseCoroutine);
        }

        pauseCoroutine = StartCoroutine(PauseTransitionRoutine(isPaused));
    }

    public void SetPause(bool pause)
    {
        // Also rejects a request while a fade runs. In that case the state, cursor and fade are
        // all left unchanged.
        if (isPaused == pause || isTransitioning) return; // Если состояние не изменилось или идет переход, выходим

        // Изменяем состояние
        isPaused = pause;
        // As in TogglePause, the cursor is freed while paused and locked again on resume.
        Cursor.lockState = pause ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = pause;

        // Останавливаем предыдущую корутину если она есть
        if (pauseCoroutine != null)
        {
            StopCoroutine(pauseCoroutine);
        }

        // Запускаем корутину для плавного перехода
        pauseCoroutine = StartCoroutine(PauseTransitionRoutine(pause));
    }

    /// <summary>
    /// Animates from the current values rather than fixed endpoints. Reversing halfway, from
    /// timeScale 0.5, eases back to the original over the full duration.
    /// </summary>
    private System.Collections.IEnumerator PauseTransitionRoutine(bool toPause)
    {
        // Raised for the whole fade, so SetPause refuses new requests until the final values are
        // set.
        isTransitioning = true;

        float elapsedTime = 0f;
        float startTimeScale = Time.timeScale;
        float startAlpha = canvasGroup.alpha;

        // Resuming returns to the timeScale captured in Start, not to 1.
        float targetTimeScale = toPause ? 0f : originalTimeScale;
        float targetAlpha = toPause ? 1f : 0f;

        // Отключаем кнопки в начале перехода
        SetButtonsInteractable(false);

        while (elapsedTime < pauseTransitionTime)
        {
            // Unscaled time is needed because timeScale falls toward 0. Scaled delta would stop
            // the clock once paused, and the fade would never end.
            elapsedTime += Time.unscaledDeltaTime;
            // t can pass 1 on the last frame: 0.52 elapsed of 0.5 gives 1.04. Mathf.Lerp clamps
            // its factor, so neither value overshoots its target.
            float t = elapsedTime / pauseTransitionTime;
            
            // Плавное изменение timeScale с использованием кривой
            float timeScaleValue = timeScaleCurve.Evaluate(t);
            // Pausing from 1 with a curve value of 0.25 gives timeScale 0.75.
            Time.timeScale = Mathf.Lerp(startTimeScale, targetTimeScale, timeScaleValue);
            
            // Плавное изменение прозрачности с использованием кривой
            float alphaValue = alphaCurve.Evaluate(t);
            canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, alphaValue);
            
            // Плавное изменение прозрачности дополнительных UI элементов
            UpdateAdditionalElementsFade(canvasGroup.alpha);
            
            // Waits one rendered frame. This keeps working at timeScale 0, where scaled waits
            // would stall.
            yield return null;
        }

        // Устанавливаем финальные значения
        Time.timeScale = targetTimeScale;
        // Exact end values replace the last blended step, which may stop short of the target.
        canvasGroup.alpha = targetAlpha;
        UpdateAdditionalElementsFade(targetAlpha);

        // Включаем кнопки только после полного появления меню
        SetButtonsInteractable(toPause && targetAlpha >= 0.99f);

        // Управляем взаимодействием с меню
        canvasGroup.blocksRaycasts = toPause;
        // On resume the menu stops catching clicks and focus, so input reaches the game again.
        canvasGroup.interactable = toPause;

        isTransitioning = false;
        // Cleared so that a later toggle has no finished routine to stop.
        pauseCoroutine = null;
    }

    /// <summary>
    /// Null entries are skipped, so destroyed graphics left in the list cause no error.
    /// </summary>
    private void UpdateAdditionalElementsFade(float alpha)
    {
        foreach (var uiElement in uiElementsToFade)
        {
            if (uiElement != null)
            {
                Color color = uiElement.color;
                color.a = alpha;
                uiElement.color = color;
            }
        }
    }

    /// <summary>
    /// Besides setting the interactable flag, this dims the first Text found on the button or its
    /// children to alpha 0.5, and restores it to 1.
    /// </summary>
    private void SetButtonsInteractable(bool interactable)
    {
        foreach (var button in menuButtons)
        {
            if (button != null)
            {
                button.interactable = interactable;

                // Дополнительно можно изменить визуальное состояние кнопок
                var buttonText = button.GetComponentInChildren<Text>();
                if (buttonText != null)
                {
                    Color color = buttonText.color;
                    color.a = interactable ? 1f : 0.5f;
                    buttonText.color = color;
                }
            }
        }
    }

    /// <summary>
    /// Applies the paused or running look at once, with no fade. Used by Start and SetInstantPause.
    /// </summary>
    private void UpdateMenuState()
    {
        if (isPaused)
        {
            // Показать меню
            Time.timeScale = 0f;
            canvasGroup.alpha = 1f;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
            SetButtonsInteractable(true);
        }
        else
        {
            // Скрыть меню
            Time.timeScale = originalTimeScale;
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            SetButtonsInteractable(false);
        }

        UpdateAdditionalElementsFade(canvasGroup.alpha);
    }

    /// <summary>
    /// Goes through SetPause, so it does nothing while a fade runs or when already running.
    /// </summary>
    public void ResumeGame()
    {
        SetPause(false);
    }

    public void PauseGame()
    {
        SetPause(true);
    }

    // Метод для мгновенного применения состояния (без анимации)
    public void SetInstantPause(bool pause)
    {
        // Unlike the animated paths, this leaves the cursor lock and visibility unchanged.
        isPaused = pause;
        if (pauseCoroutine != null)
        {
            // Clears the transition flag as well, so SetPause accepts requests again after an
            // interrupted fade.
            StopCoroutine(pauseCoroutine);
            pauseCoroutine = null;
            isTransitioning = false;
        }
        UpdateMenuState();
    }

    // Публичные методы для управления списками
    public void AddUIElementToFade(Graphic element)
    {
        // Duplicates are ignored, so each graphic is faded once per frame.
        if (!uiElementsToFade.Contains(element))
        {
            uiElementsToFade.Add(element);
        }
    }

    public void AddButton(Button button)
    {
        if (!menuButtons.Contains(button))
        {
            menuButtons.Add(button);
        }
    }

    // Методы для автоматического поиска элементов
    [ContextMenu("Find All Buttons")]
    public void FindAllButtons()
    {
        // Replaces the list with every Button below this object, including inactive ones.
        menuButtons.Clear();
        menuButtons.AddRange(GetComponentsInChildren<Button>(true));
    }

    [ContextMenu("Find All UI Elements")]
    public void FindAllUIElements()
    {
        uiElementsToFade.Clear();
        // Inactive children are included, so hidden parts of the menu are also faded.
        Graphic[] elements = GetComponentsInChildren<Graphic>(true);
        foreach (var element in elements)
        {
            // Исключаем кнопки, так как они управляются отдельно
            if (element.GetComponent<Button>() == null)
            {
                // Only graphics on a Button's own object are excluded. A label on a child has no
                // Button, so both the fade and SetButtonsInteractable write its alpha.
                uiElementsToFade.Add(element);
            }
        }
    }

    // Обработка уничтожения объекта
    void OnDestroy()
    {
        // Восстанавливаем оригинальное время при уничтожении
        Time.timeScale = originalTimeScale;
    }

    // Валидация в редакторе
    void OnValidate()
    {
        // Убеждаемся, что время перехода положительное
        pauseTransitionTime = Mathf.Max(0.01f, pauseTransitionTime);
    }
}
