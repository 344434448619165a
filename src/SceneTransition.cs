/*
 * Fades a full-screen overlay to fadeColor, loads a scene by name or build index, then fades back
 * out. One instance survives scene loads through DontDestroyOnLoad and builds its canvas in code,
 * so the transition coroutine keeps running after the old scene unloads. FadeIn makes the overlay
 * block clicks and FadeOut releases them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class SceneTransition : MonoBehaviour
{
    public static SceneTransition Instance;

    [Header("Настройки")]
    public float fadeDuration = 1f;
    public Color fadeColor = Color.black;

    private Canvas canvas;
    private Image fadeImage;

    private void Awake()
    {
        // Only the first instance builds the canvas; copies arriving with later scenes destroy
        // themselves, so no second overlay is added.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            CreateFadeCanvas();
        }
        else Destroy(gameObject);
    }

    private void CreateFadeCanvas()
    {
        // Создаём Canvas для fade
        GameObject canvasObj = new GameObject("TransitionCanvas");
        // Parenting to the persistent object keeps the canvas across loads as well.
        canvasObj.transform.SetParent(transform);

        canvas = canvasObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 9999;

        canvasObj.AddComponent<CanvasScaler>();
        // The GraphicRaycaster lets the image catch clicks once FadeIn turns raycastTarget on.
        canvasObj.AddComponent<GraphicRaycaster>();

        // Создаём черный квадрат на весь экран
        GameObject fadeImageObj = new GameObject("FadeImage");
        fadeImageObj.transform.SetParent(canvasObj.transform, false);

        fadeImage = fadeImageObj.AddComponent<Image>();
        fadeImage.color = fadeColor;

        RectTransform rect = fadeImageObj.GetComponent<RectTransform>();
        // Anchors at 0 and 1 with zero offsets stretch the image over the whole canvas at any
        // resolution.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        // Starts transparent and lets clicks through, so nothing is covered until a transition runs.
        fadeImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0);
        fadeImage.raycastTarget = false;
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(TransitionCoroutine(sceneName));
    }

    public void LoadScene(int sceneIndex)
    {
        StartCoroutine(TransitionCoroutineIndex(sceneIndex));
    }

    /// <summary>
    /// With the defaults this is a 1 s fade to opaque, the load, a 0.1 s wait and a 1 s fade back,
    /// about 2.1 s in total.
    /// </summary>
    private IEnumerator TransitionCoroutine(string sceneName)
    {
        // Затемнение
        yield return StartCoroutine(FadeIn());

        // Загрузка сцены
        SceneManager.LoadScene(sceneName);

        // Ждём немного для стабилизации
        yield return new WaitForSeconds(0.1f);

        // Появление
        yield return StartCoroutine(FadeOut());
    }

    private IEnumerator TransitionCoroutineIndex(int sceneIndex)
    {
        // Затемнение
        yield return StartCoroutine(FadeIn());

        // Загрузка сцены
        SceneManager.LoadScene(sceneIndex);

        // Ждём немного для стабилизации
        yield return new WaitForSeconds(0.1f);

        // Появление
        yield return StartCoroutine(FadeOut());
    }

    private IEnumerator FadeIn()
    {
        float elapsed = 0;
        // Starting from the current color means a fade begun partway continues from that alpha
        // instead of jumping.
        Color startColor = fadeImage.color;
        Color endColor = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 1);
        fadeImage.raycastTarget = true;

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // Clamp01 keeps the last frame from overshooting. The assignment after the loop sets
            // exact opacity even when fadeDuration is zero and the loop never runs.
            float t = Mathf.Clamp01(elapsed / fadeDuration);
            fadeImage.color = Color.Lerp(startColor, endColor, t);
            yield return null;
        }

        fadeImage.color = endColor;
    }

    private IEnumerator FadeOut()
    {
        float elapsed = 0;
        Color startColor = fadeImage.color;
        Color endColor = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0);

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / fadeDuration);
            fadeImage.color = Color.Lerp(startColor, endColor, t);
            yield return null;
        }

        fadeImage.color = endColor;
        // Clicks pass through again only once the overlay is fully clear.
        fadeImage.raycastTarget = false;
    }
}
