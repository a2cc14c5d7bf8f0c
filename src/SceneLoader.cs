/*
 * Persistent singleton that switches scenes behind a loading screen. LoadScene and DeathReload run
 * the same sequence: show a screen prefab that survives the switch and fade it in. They then load
 * the scene, holding activation until progress reaches 0.9, and wait for both the load and a
 * minimum delay. Finally they fade the screen out and destroy it. _isLoading drops any call made
 * while a switch is under way. The gameplay key resolves to one of two scene names, chosen by the
 * stored level.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public enum SceneKey
{
    MainMenu,
    Settings,
    Gameplay,
    BossCut1,
    BossCut2,
    BossFight
}

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance { get; private set; }

    [Header("Префабы")]
    [SerializeField] private GameObject _loadingScreenPrefab;
    [SerializeField] private GameObject _DeathScreenPrefab;
    [Header("Настройки")]
    [SerializeField] private float _minLoadTime = 2f;
    [SerializeField] private float _fadeDuration = 0.5f;

    private CanvasGroup _loadingCanvasGroup;
    private GameObject _currentLoadingScreen;
    private bool _isLoading = false;

    private void Awake()
    {
        // Настройка Singleton
        if (Instance == null)
        {
            // The first loader persists across scenes. Any later copy destroys itself, so Instance
            // always refers to the first.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Matches LoadScene except for the death-screen prefab and a fixed five-second minimum display
    /// in place of _minLoadTime. Being async void, callers cannot await its completion.
    /// </summary>
    public async void DeathReload(SceneKey sceneKey)
    {
        // A death during another switch is ignored, not queued.
        if (_isLoading) return;

        _isLoading = true;

        // Показываем загрузочный экран
        ShowLoadingScreen(_DeathScreenPrefab);

        // Анимация появления
        await FadeLoadingScreen(0f, 1f, _fadeDuration);

        // Загружаем новую сцену
        string sceneName = GetSceneName(sceneKey);
        // The load starts before the delay, so both run at once. A 1.2 second load still waits the
        // full 5 seconds.
        Task loadTask = LoadNewSceneAsync(sceneName);

        // Ждем минимальное время показа экрана
        Task minDisplayTask = Task.Delay(5 * 1000);

        // Ждем завершения обоих задач
        await Task.WhenAll(loadTask, minDisplayTask);

        // Анимация исчезновения
        await FadeLoadingScreen(1f, 0f, _fadeDuration);

        // Уничтожаем загрузочный экран
        HideLoadingScreen();

        _isLoading = false;
    }

    /// <summary>
    /// Fire-and-forget: the call returns at the first await, while the screen fades in.
    /// </summary>
    public async void LoadScene(SceneKey sceneKey)
    {
        // A second request during a switch is dropped, so the first destination wins.
        if (_isLoading) return;

        _isLoading = true;

        // Показываем загрузочный экран
        ShowLoadingScreen(_loadingScreenPrefab);

        // Анимация появления
        await FadeLoadingScreen(0f, 1f, _fadeDuration);

        // Загружаем новую сцену
        string sceneName = GetSceneName(sceneKey);
        // With _minLoadTime 2 the delay is 2000 ms. A 3 second load waits 3 seconds and a 1 second
        // load waits 2.
        Task loadTask = LoadNewSceneAsync(sceneName);

        // Ждем минимальное время показа экрана
        Task minDisplayTask = Task.Delay((int)(_minLoadTime * 1000));

        // Ждем завершения обоих задач
        await Task.WhenAll(loadTask, minDisplayTask);

        // Анимация исчезновения
        await FadeLoadingScreen(1f, 0f, _fadeDuration);

        // Уничтожаем загрузочный экран
        HideLoadingScreen();

        _isLoading = false;
    }

    private string GetSceneName(SceneKey key)
    {
        switch (key)
        {
            case SceneKey.MainMenu:
                return "MainMenu";
            case SceneKey.Settings:
                return "Settings";
            case SceneKey.Gameplay:
                // A stored level of 0, or no stored level, gives Gameplay0. Any other value, such
                // as 1 or 2, gives Gameplay1.
                if (PlayerPrefs.GetInt("Level",0) == 0){
                    return "Gameplay0";
                }else{
                    return "Gameplay1";
                }
            case SceneKey.BossCut1:
                return "BossCut1";
            case SceneKey.BossCut2:
                return "BossCut2";
            case SceneKey.BossFight:
                return "BossFight";
            default:
                // Reached only by a value outside the six defined keys.
                print("Ошибка в названии сцены");
                return "";
        }
    }

    private void ShowLoadingScreen(GameObject screenPrefab)
    {
        // Without a prefab there is no canvas to fade, so both fades return at once and the scene
        // still loads.
        if (screenPrefab == null)
        {
            Debug.LogError("Префаб загрузочной сцены где блин");
            return;
        }
        _currentLoadingScreen = Instantiate(screenPrefab);
        // The screen must outlive the scene switch it covers.
        DontDestroyOnLoad(_currentLoadingScreen);
        _loadingCanvasGroup = _currentLoadingScreen.GetComponent<CanvasGroup>();

        // Настраиваем начальное состояние
        if (_loadingCanvasGroup == null)
        {
            _loadingCanvasGroup = _currentLoadingScreen.AddComponent<CanvasGroup>();
        }
        // Starts invisible, so the fade-in begins from alpha 0 with no flash.
        _loadingCanvasGroup.alpha = 0f;
    }

    private async Task LoadNewSceneAsync(string sceneName)
    {
        // Асинхронная загрузка сцены
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync(sceneName);
        // While activation is held, Unity stops reporting progress at 0.9, which is why the first
        // loop waits for that value.
        loadOperation.allowSceneActivation = false;

        // Ожидаем завершения загрузки
        while (loadOperation.progress < 0.9f)
        {
            // In Unity, Task.Yield resumes on the main-thread synchronization context, so polling
            // continues on the main thread.
            await Task.Yield();
        }

        // Разрешаем активацию сцены
        loadOperation.allowSceneActivation = true;
        // Activation completes over later frames, so isDone is awaited before the screen fades
        // out.
        while (!loadOperation.isDone)
        {
            await Task.Yield();
        }
    }

    private async Task FadeLoadingScreen(float startAlpha, float targetAlpha, float duration)
    {
        // Null when no prefab was shown, which makes the fade a no-op.
        if (_loadingCanvasGroup == null) return;

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            // Unscaled time keeps the fade running even when timeScale is 0, for example after a
            // paused game opens the menu.
            elapsedTime += Time.unscaledDeltaTime;
            // With a duration of 0.5 and 0.25 elapsed, a fade-in sits at alpha 0.5.
            float t = Mathf.Clamp01(elapsedTime / duration);
            _loadingCanvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, t);
            await Task.Yield();
        }

        _loadingCanvasGroup.alpha = targetAlpha;
    }

    private void HideLoadingScreen()
    {
        // Clears both references so that a later fade without a screen returns at once.
        if (_currentLoadingScreen != null)
        {
            Destroy(_currentLoadingScreen);
            _currentLoadingScreen = null;
            _loadingCanvasGroup = null;
        }
    }
}
