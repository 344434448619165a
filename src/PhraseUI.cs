/*
 * Shows one line of on-screen text at a time, fading it in, holding it while the matching audio
 * plays, then fading it out. One static instance is kept. currentAnimation tracks the running
 * coroutine, so a new ShowPhrase call cancels the old animation instead of letting two run at
 * once.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class PhraseUI : MonoBehaviour
{
    public static PhraseUI Instance;

    [Header("UI элементы")]
    public TextMeshProUGUI phraseText;

    [Header("Настройки анимации")]
    public float fadeInDuration = 0.5f;
    public float fadeOutDuration = 1.5f;
    public float displayTime = 0.5f; // Время показа после аудио

    [Header("Цвета")]
    public Color textColor = Color.white;

    private Coroutine currentAnimation;

    private void Awake()
    {
        // The first instance becomes Instance; any later copy destroys its GameObject and returns
        // before touching the text.
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        // Скрываем текст при старте
        if (phraseText != null)
        {
            Color c = textColor;
            c.a = 0f;
            phraseText.color = c;
        }
    }

    public void ShowPhrase(string phrase, float audioLength)
    {
        if (phraseText == null)
        {
            Debug.LogWarning("[PhraseUI] Text не назначен!");
            return;
        }

        // Stopping the old coroutine keeps two animations from writing alpha at the same time; the
        // new phrase then fades in again from near zero.
        if (currentAnimation != null)
            StopCoroutine(currentAnimation);

        currentAnimation = StartCoroutine(AnimatePhrase(phrase, audioLength));
    }

    private IEnumerator AnimatePhrase(string phrase, float audioLength)
    {
        // Устанавливаем текст
        phraseText.text = phrase;

        // Плавное появление
        float elapsed = 0f;
        while (elapsed < fadeInDuration)
        {
            // elapsed grows before the lerp, so the first frame is already slightly visible;
            // Mathf.Lerp clamps t, so an overshoot on the last frame stays at 1.
            elapsed += Time.deltaTime;
            float alpha = Mathf.Lerp(0f, 1f, elapsed / fadeInDuration);
            Color c = textColor;
            c.a = alpha;
            phraseText.color = c;
            yield return null;
        }

        // Полная видимость
        phraseText.color = textColor;

        // Ждём окончания аудио + дополнительное время
        float totalDisplayTime = audioLength + displayTime;
        // Example: a 2 s clip with displayTime 0.5 holds full opacity for 2.5 s, so with the
        // default fades the phrase lasts 0.5 + 2.5 + 1.5 = 4.5 s.
        yield return new WaitForSeconds(totalDisplayTime);

        // Плавное исчезновение
        elapsed = 0f;
        while (elapsed < fadeOutDuration)
        {
            elapsed += Time.deltaTime;
            float alpha = Mathf.Lerp(1f, 0f, elapsed / fadeOutDuration);
            Color c = textColor;
            c.a = alpha;
            phraseText.color = c;
            yield return null;
        }

        // Полное скрытие
        Color finalColor = textColor;
        finalColor.a = 0f;
        phraseText.color = finalColor;
        currentAnimation = null;
    }
}
