/*
 * Plays an opening cutscene: Start records each model's scale, hides the model at zero scale,
 * switches from the main camera to the intro camera and starts PlayIntro. PlayIntro starts the
 * audio and reveals the models one at a time, in list order, with an eased scale-up. It then waits
 * for any remaining audio and for endDelay, hands control back to the main camera and stops the
 * audio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroSequence : MonoBehaviour
{
    [Header("Камера интро")]
    public Camera introCamera;

    [Header("Основная камера игры")]
    public Camera mainCamera;

    [Header("Модели по порядку появления")]
    public List<GameObject> models = new List<GameObject>();

    [Header("Аудио")]
    public AudioClip introAudio;
    public AudioSource audioSource;

    [Header("Настройки")]
    public float fadeInDuration = 1f;
    public float delayBetween = 0.5f;
    public float startDelay = 1f;
    public float endDelay = 2f;

    private bool started = false;
    /// <summary>
    /// Scales captured in Start before they are zeroed; ScaleUp grows each model back to its
    /// captured value.
    /// </summary>
    private Dictionary<GameObject, Vector3> originalScales = new Dictionary<GameObject, Vector3>();

    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
                audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.playOnAwake = false;

        foreach (var model in models)
        {
            if (model != null)
            {
                originalScales[model] = model.transform.localScale;
                model.transform.localScale = Vector3.zero;
                model.SetActive(false);
            }
        }

        if (mainCamera != null)
        {
            mainCamera.gameObject.SetActive(false);
        }
        
        if (introCamera != null)
        {
            introCamera.gameObject.SetActive(true);
        }

        StartCoroutine(PlayIntro());
    }

    /// <summary>
    /// Ease-out cubic: at half the duration, t = 0.5 gives 1 - 0.125 = 0.875 of the target, so most
    /// of the growth happens early. A zero duration skips the loop, and the final assignment sets
    /// the exact target.
    /// </summary>
    IEnumerator ScaleUp(GameObject obj, Vector3 targetScale, float duration)
    {
        obj.transform.localScale = Vector3.zero;
        
        float elapsed = 0f;
        
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            
            // Easing out
            float easedT = 1f - Mathf.Pow(1f - t, 3f);
            
            // Прямое присваивание scale
            obj.transform.localScale = targetScale * easedT;
            
            yield return null;
        }
        
        obj.transform.localScale = targetScale;
    }

    IEnumerator PlayIntro()
    {
        // Guards against a second run on this component.
        if (started) yield break;
        started = true;

        Debug.Log("[Intro] 🎬 Катсцена!");

        if (introAudio != null && audioSource != null)
        {
            audioSource.clip = introAudio;
            audioSource.Play();
        }

        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < models.Count; i++)
        {
            GameObject model = models[i];
            if (model != null)
            {
                Debug.Log($"[Intro] Модель #{i + 1}: {model.name}");
                
                model.SetActive(true);

                // A model missing from the dictionary, such as one that was null during Start,
                // grows to unit scale.
                Vector3 originalScale = originalScales.ContainsKey(model) ? originalScales[model] : Vector3.one;
                
                // Yielding the nested coroutine makes each model finish growing before the next
                // one starts.
                yield return StartCoroutine(ScaleUp(model, originalScale, fadeInDuration));

                // The pause is skipped only after the last list index; null entries skip both the
                // reveal and the pause.
                if (i < models.Count - 1)
                {
                    yield return new WaitForSeconds(delayBetween);
                }
            }
        }

        Debug.Log("[Intro] Все модели показаны!");

        if (introAudio != null && audioSource != null)
        {
            // Waits only for the audio left after the models finish; if the models took longer,
            // the source has stopped and this adds no wait.
            float remaining = introAudio.length - audioSource.time;
            if (remaining > 0 && audioSource.isPlaying)
                yield return new WaitForSeconds(remaining);
        }

        yield return new WaitForSeconds(endDelay);
        
        if (introCamera != null)
        {
            introCamera.gameObject.SetActive(false);
        }
        
        if (mainCamera != null)
        {
            mainCamera.gameObject.SetActive(true);
        }

        if (audioSource != null)
            audioSource.Stop();

        Debug.Log("[Intro] Игра начинается!");
    }
}
