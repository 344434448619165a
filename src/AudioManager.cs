/*
 * Central audio hub kept alive across scene loads as one static instance; other scripts call it to
 * play footsteps, attack sounds and voiced taunts on four separate 2D sources. Awake creates any
 * missing source, configures them all and starts the non-looping music, which Update restarts
 * whenever it stops. A taunt picks a random clip outside a blocked window, ducks the music, shows
 * its text through PhraseUI and schedules RestoreMusicVolume, which clears the isPhrasePlaying
 * flag that holds back the music restart.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [Header("Audio Sources")]
    public AudioSource sfxSource;
    public AudioSource footstepSource;
    public AudioSource musicSource;
    public AudioSource leshyPhraseSource;

    [Header("Фоновые звуки (ТИШЕ)")]
    public AudioClip footstepClip;
    public AudioClip attackClip;
    public AudioClip musicClip;

    [Header("Фразы Лешего (ГРОМЧЕ)")]
    public AudioClip[] leshyPhrases;

    [Header("Тексты фраз (по порядку)")]
    [TextArea(2, 4)]
    public string[] leshyPhraseTexts = new string[]
    {
        "Хворост хрустел под вами... Теперь хрустнут кости.",
        "Дерево без корня падает. Человек без головы — тоже.",
        "Вы оставили мне горы мусора. Я оставлю вам — горы мяса.", 
        "Земля стонет от ваших ран. Я сделаю так, чтобы стонали вы.",
        "Топор не рубит живое. Но для вас я сделал исключение.",
        "Вы пилили стволы. Теперь я попилю ваши позвонки.",
        "В моем лесу тишина. Я вырежу всех, кто умеет кричать.",
        "Туристы думали, что лес — это парк. А лес — это могила."
    };

    [Header("Настройки громкости")]
    [Range(0f, 1f)] public float footstepVolume = 0.3f;
    [Range(0f, 1f)] public float attackVolume = 0.4f;
    [Range(0f, 1f)] public float musicVolume = 0.2f;
    [Range(0f, 3f)] public float leshyPhraseVolume = 2f;

    [Header("Система повторов")]
    public int phrasesToSkip = 3;

    private float footstepTimer;
    private float footstepInterval = 0.5f;
    private bool isWalking;
    private bool isPhrasePlaying;
    
    private int lastPhraseIndex = -1;
    /// <summary>
    /// Rebuilt from scratch by every taunt, so it only ever holds the window of the latest one.
    /// </summary>
    private System.Collections.Generic.List<int> blockedPhrases = new System.Collections.Generic.List<int>();

    void Awake()
    {
        Debug.Log("[AudioManager] Awake вызван!");

        // The listener check runs before the duplicate check, so even an instance about to be
        // destroyed can add a listener to the main camera.
        Camera mainCam = Camera.main;
        if (mainCam != null && mainCam.GetComponent<AudioListener>() == null)
        {
            mainCam.gameObject.AddComponent<AudioListener>();
        }

        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Only the surviving instance gets here; any source left unassigned in the inspector is
        // created on this object, so later calls can use all four sources without null checks.
        if (sfxSource == null)
        {
            sfxSource = gameObject.AddComponent<AudioSource>();
        }
        if (footstepSource == null)
        {
            footstepSource = gameObject.AddComponent<AudioSource>();
        }
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }
        if (leshyPhraseSource == null)
        {
            leshyPhraseSource = gameObject.AddComponent<AudioSource>();
        }

        musicSource.playOnAwake = false;
        musicSource.loop = false;
        musicSource.spatialBlend = 0;
        
        footstepSource.playOnAwake = false;
        footstepSource.loop = false;
        footstepSource.spatialBlend = 0;
        
        sfxSource.playOnAwake = false;
        sfxSource.loop = false;
        sfxSource.spatialBlend = 0;
        
        leshyPhraseSource.playOnAwake = false;
        leshyPhraseSource.loop = false;
        leshyPhraseSource.spatialBlend = 0;
        
        // Приоритеты (меньше = важнее)
        leshyPhraseSource.priority = 0;
        sfxSource.priority = 64;
        footstepSource.priority = 128;
        musicSource.priority = 200;

        if (musicClip != null)
        {
            musicSource.clip = musicClip;
            musicSource.volume = musicVolume;
            musicSource.Play();
            Debug.Log("[AudioManager] Музыка запущена");
        }

        if (leshyPhrases != null && leshyPhraseTexts != null && leshyPhrases.Length != leshyPhraseTexts.Length)
        {
            Debug.LogWarning($"[AudioManager] ⚠️ Количество аудио ({leshyPhrases.Length}) не совпадает с количеством текстов ({leshyPhraseTexts.Length})!");
        }

        Debug.Log($"[AudioManager] Готово! Фраз: {leshyPhrases?.Length ?? 0}, Пропускать: {phrasesToSkip}");
    }

    void Update()
    {
        // Music is restarted here instead of looping, and it is only ducked, not stopped, during a
        // taunt, so this restarts it when the clip ends while no taunt is flagged.
        if (musicClip != null && !musicSource.isPlaying && !isPhrasePlaying)
            musicSource.Play();
    }

    public void SetWalking(bool walking)
    {
        isWalking = walking;
        if (!walking)
        {
            footstepTimer = 0;
        }
    }

    public void PlayFootstep()
    {
        if (!isWalking) return;
        if (footstepClip == null) return;
        // The timer only advances while the footstep source is silent, so steps are spaced by the
        // clip length plus about footstepInterval of frame time; a 0.3 s clip gives roughly 0.8 s
        // between steps.
        if (footstepSource.isPlaying) return;

        footstepTimer += Time.deltaTime;
        if (footstepTimer < footstepInterval) return;

        footstepTimer = 0;
        footstepSource.PlayOneShot(footstepClip, footstepVolume);
    }

    /// <summary>
    /// Attack, hit and death share one clip and one source and are dropped while that source is
    /// busy; hit and death scale the volume, so with attackVolume 0.4 they play at 0.28 and 0.2.
    /// </summary>
    public void PlayAttack()
    {
        if (attackClip != null && !sfxSource.isPlaying)
            sfxSource.PlayOneShot(attackClip, attackVolume);
    }
    
    public void PlayHit()
    {
        if (attackClip != null && !sfxSource.isPlaying)
            sfxSource.PlayOneShot(attackClip, attackVolume * 0.7f);
    }
    
    public void PlayDeath()
    {
        if (attackClip != null && !sfxSource.isPlaying)
            sfxSource.PlayOneShot(attackClip, attackVolume * 0.5f);
    }

    public void PlayLeshyPhrase()
    {
        if (leshyPhrases == null || leshyPhrases.Length == 0)
        {
            Debug.LogWarning("[AudioManager] Нет фраз Лешего!");
            return;
        }

        if (leshyPhraseSource.isPlaying)
        {
            return;
        }

        System.Collections.Generic.List<int> availablePhrases = new System.Collections.Generic.List<int>();
        
        for (int i = 0; i < leshyPhrases.Length; i++)
        {
            if (!blockedPhrases.Contains(i))
            {
                availablePhrases.Add(i);
            }
        }

        // This list can only be empty when phrasesToSkip + 1 covers every index, for example 4
        // phrases with a skip of 3; then every index is eligible again, including the one just
        // spoken.
        if (availablePhrases.Count == 0)
        {
            blockedPhrases.Clear();
            Debug.Log("[AudioManager] Все фразы были заблокированы. Сброс!");
            for (int i = 0; i < leshyPhrases.Length; i++)
            {
                availablePhrases.Add(i);
            }
        }

        int randomIndex = Random.Range(0, availablePhrases.Count);
        int phraseIndex = availablePhrases[randomIndex];
        
        AudioClip phraseClip = leshyPhrases[phraseIndex];
        string phraseText = "";
        // Text is optional per index; a missing or shorter text array leaves it empty, and an
        // empty text later skips the on-screen caption.
        if (leshyPhraseTexts != null && phraseIndex < leshyPhraseTexts.Length)
        {
            phraseText = leshyPhraseTexts[phraseIndex];
        }
        
        // A null clip ends the call after the pick, without blocking or ducking anything, so the
        // same index can be drawn again next time.
        if (phraseClip != null)
        {
            isPhrasePlaying = true;
            lastPhraseIndex = phraseIndex;
            
            BlockPhrases(phraseIndex, phrasesToSkip);
            
            musicSource.volume = musicVolume * 0.3f;
            
            leshyPhraseSource.PlayOneShot(phraseClip, leshyPhraseVolume);
            
            Debug.Log($"[AudioManager] 🔊 Фраза #{phraseIndex + 1}: {phraseText}");
            Debug.Log($"[AudioManager] Заблокировано фраз: {blockedPhrases.Count} (следующие {phrasesToSkip} не будут)");
            
            if (PhraseUI.Instance != null && !string.IsNullOrEmpty(phraseText))
            {
                PhraseUI.Instance.ShowPhrase(phraseText, phraseClip.length);
            }
            
            // Restores volume half a second after the clip ends, which also clears isPhrasePlaying
            // so Update may restart the music; a restore still pending from the last phrase is dropped.
            CancelInvoke(nameof(RestoreMusicVolume));
            Invoke(nameof(RestoreMusicVolume), phraseClip.length + 0.5f);
        }
    }

    /// <summary>
    /// Blocks startIndex and the following count indices, wrapping past the end: with 8 phrases,
    /// start 6 and count 3 it blocks 6, 7, 0 and 1, leaving four choices. The Contains check
    /// prevents duplicates when count reaches the phrase count.
    /// </summary>
    private void BlockPhrases(int startIndex, int count)
    {
        blockedPhrases.Clear();
        for (int i = 0; i <= count; i++)
        {
            int blockIndex = (startIndex + i) % leshyPhrases.Length;
            if (!blockedPhrases.Contains(blockIndex))
            {
                blockedPhrases.Add(blockIndex);
            }
        }
    }

    private void RestoreMusicVolume()
    {
        if (musicSource != null)
        {
            musicSource.volume = musicVolume;
        }
        isPhrasePlaying = false;
    }
}
