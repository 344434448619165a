/*
 * Runs a one-shot ending cutscene once StartVictorySequence is called. After a delay it disables
 * spawning, the game manager, the rage ability and its UI, and removes NPCs. It then fades to
 * black, swaps cameras and moves the player under the black screen, fades back, walks the player
 * to a target, and grows and lifts the particle systems under `костер`. Finally it shows the end
 * text and loads the next scene. Start must run first, because it caches the player's components,
 * the fade image and each particle's starting position and scale, which the coroutine later reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VictorySequence : MonoBehaviour
{
    [Header("Камера победы")]
    public Camera victoryCamera;
    public Camera mainCamera;

    [Header("Точки")]
    public Transform teleportPoint;
    public Transform walkTarget;

    [Header("Костёр")]
    public Transform костер;
    public NPCSpawner npcSpawner;

    [Header("UI - Затемнение")]
    public GameObject fadeCanvas;

    [Header("UI - Текст")]
    public GameObject endTextParent;

    [Header("UI - Ярость")]
    public GameObject rageUIObject;
    public RageAbility rageAbilityScript;

    [Header("Настройки")]
    public float delayBeforeVictory = 10f;
    public float fadeDuration = 2f;
    public float walkSpeed = 2f;
    /// <summary>
    /// Length in seconds of the particle growth phase; it also normalizes the rise curve, so the
    /// rise reaches maxRiseAmount at the end of this time.
    /// </summary>
    public float victoryDuration = 15f;
    public float teleportToWalkDelay = 2f;
    
    /// <summary>
    /// Scale added per second of growth: with 0.5, scale is 1.5x after 1 s and 3x after 4 s, until
    /// capped by maxParticleScale.
    /// </summary>
    public float particleGrowthRate = 0.5f;
    public float maxParticleScale = 10f;
    public float maxRiseAmount = 2f;

    [Header("NPC")]
    public bool despawnAllNPCs = true;
    /// <summary>
    /// Only read when despawnAllNPCs is on; it chooses between destroying matching NPC objects and
    /// only deactivating them.
    /// </summary>
    public bool forceDestroyNPCs = true;

    [Header("Сцена победы")]
    public string victorySceneName = "3";

    /// <summary>
    /// Three parallel lists filled together in FindAllParticles; index i in each refers to the same
    /// particle system, so they must only be changed together.
    /// </summary>
    private List<ParticleSystem> костерParticles = new List<ParticleSystem>();
    private List<Vector3> originalParticlePositions = new List<Vector3>();
    private List<Vector3> originalParticleScales = new List<Vector3>();

    private DemonController playerController;
    private CharacterController playerCharController;
    /// <summary>
    /// Guards StartVictorySequence so the coroutine starts at most once; nothing in this class sets
    /// it back to false.
    /// </summary>
    private bool isVictoryActive = false;

    private Image fadeImage;

    void Start()
    {
        // Falls back to the camera tagged MainCamera when none is assigned in the Inspector.
        if (mainCamera == null)
            mainCamera = Camera.main;

        if (victoryCamera != null)
        {
            // The victory camera stays off until the screen is fully black in the coroutine.
            victoryCamera.gameObject.SetActive(false);
        }

        // Builds an overlay at runtime if none is assigned; an assigned canvas is reused and its
        // first Image found in its children is made transparent. If that canvas has no Image,
        // fadeImage stays null and both fades return at once.
        if (fadeCanvas == null)
        {
            CreateFadeCanvas();
        }
        else
        {
            fadeImage = fadeCanvas.GetComponentInChildren<Image>();
            if (fadeImage != null)
                fadeImage.color = new Color(0f, 0f, 0f, 0f);
        }

        // Snapshots particle positions and scales now, before the growth phase changes them.
        FindAllParticles();

        // Looks up the player by tag first and by object name second; if neither finds it, the
        // control, teleport and walk steps are all skipped later.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            player = GameObject.Find("игрок");

        if (player != null)
        {
            playerController = player.GetComponent<DemonController>();
            playerCharController = player.GetComponent<CharacterController>();

            if (playerController != null)
                Debug.Log("[Victory] DemonController найден ✓");
        }

        if (endTextParent != null)
            endTextParent.SetActive(false);

        Debug.Log("[Victory] VictorySequence готов!");
    }

    /// <summary>
    /// Creates a full-screen transparent black overlay; sorting order 1000 draws it above overlay
    /// canvases with a lower order, so the fade covers that UI too.
    /// </summary>
    void CreateFadeCanvas()
    {
        // Создаём Canvas
        GameObject canvasObj = new GameObject("FadeCanvas");
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 1000;
        canvasObj.AddComponent<CanvasScaler>();
        canvasObj.AddComponent<GraphicRaycaster>();

        // Создаём Image
        GameObject imageObj = new GameObject("FadeImage");
        imageObj.transform.SetParent(canvasObj.transform, false);
        Image image = imageObj.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0);

        // Растягиваем на весь экран
        RectTransform rect = imageObj.GetComponent<RectTransform>();
        // Anchors spanning 0 to 1 with zero offsets stretch the image to the canvas size at any
        // resolution.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        fadeCanvas = canvasObj;
        fadeImage = image;
    }

    void FindAllParticles()
    {
        костерParticles.Clear();
        originalParticlePositions.Clear();
        originalParticleScales.Clear();

        if (костер == null)
        {
            Debug.LogError("[Victory] Костёр не назначен!");
            return;
        }

        // Passing true includes inactive particle systems, so children that are switched off still
        // grow later; world position and local scale are stored per entry.
        ParticleSystem[] particles = костер.GetComponentsInChildren<ParticleSystem>(true);
        
        foreach (ParticleSystem ps in particles)
        {
            костерParticles.Add(ps);
            originalParticlePositions.Add(ps.transform.position);
            originalParticleScales.Add(ps.transform.localScale);
        }

        Debug.Log($"[Victory] Найдено партиклов: {костерParticles.Count}");
    }

    /// <summary>
    /// Public entry point; calls after the first are ignored.
    /// </summary>
    public void StartVictorySequence()
    {
        if (isVictoryActive)
            return;

        isVictoryActive = true;
        Debug.Log("[Victory] 🏆 ПОБЕДА! Запуск финальной сцены...");
        StartCoroutine(VictoryCoroutine());
    }

    /// <summary>
    /// Steps run strictly in order, each waiting for the previous: gameplay shutdown, fade to
    /// black, camera swap and teleport, fade out, walk, particle growth, end text, then scene load.
    /// </summary>
    IEnumerator VictoryCoroutine()
    {
        Debug.Log("[Victory] Ожидание перед финалом...");
        yield return new WaitForSeconds(delayBeforeVictory);

        // Выключаем спавнер
        if (npcSpawner != null)
        {
            npcSpawner.enabled = false;
            Debug.Log("[Victory] Спавнер отключён");
        }

        // Выключаем GameManager
        if (GameManager.Instance != null)
        {
            GameManager.Instance.enabled = false;
            Debug.Log("[Victory] GameManager отключён");
        }

        // Выключаем способность ярости
        if (rageAbilityScript != null)
        {
            rageAbilityScript.enabled = false;
            Debug.Log("[Victory] RageAbility отключён");
        }

        // Скрываем полоску ярости
        if (rageUIObject != null)
        {
            rageUIObject.SetActive(false);
            Debug.Log("[Victory] UI ярости скрыт");
        }

        // Удаляем всех NPC
        if (despawnAllNPCs)
        {
            // Only NPCs whose object name contains one of the two substrings are removed; any
            // other NPCController found here is left untouched.
            NPCController[] allNPCs = FindObjectsOfType<NPCController>();
            foreach (NPCController npc in allNPCs)
            {
                if (npc != null && (npc.name.Contains("нпс") || npc.name.Contains("NPC")))
                {
                    if (forceDestroyNPCs)
                        Destroy(npc.gameObject);
                    else
                        npc.gameObject.SetActive(false);
                }
            }
            Debug.Log("[Victory] Все NPC удалены");
        }

        // Затемнение - ждём полного чёрного экрана
        Debug.Log("[Victory] Затемнение экрана...");
        // Awaiting the nested coroutine means the control, camera and teleport changes below
        // happen only once alpha has reached 1.
        yield return StartCoroutine(FadeIn());

        // === ВАЖНО! ДЕЙСТВИЯ ТОЛЬКО ПОСЛЕ ПОЛНОГО ЧЁРНОГО ЭКРАНА ===

        // Отключаем управление
        if (playerController != null)
        {
            playerController.enabled = false;
            Debug.Log("[Victory] Управление отключено");
        }

        // ОТКЛЮЧАЕМ ОСНОВНУЮ КАМЕРУ
        if (mainCamera != null)
        {
            mainCamera.gameObject.SetActive(false);
            Debug.Log("[Victory] Основная камера отключена");
        }

        // ВКЛЮЧАЕМ КАМЕРУ ПОБЕДЫ (под чёрным экраном)
        if (victoryCamera != null)
        {
            victoryCamera.gameObject.SetActive(true);
            Debug.Log("[Victory] Камера победы включена");
        }

        // Телепортация игрока
        if (teleportPoint != null && playerController != null)
        {
            GameObject playerObj = playerController.gameObject;
            playerObj.transform.position = teleportPoint.position;
            playerObj.transform.rotation = teleportPoint.rotation;
            Debug.Log($"[Victory] Игрок телепортирован к {teleportPoint.position}");
            // This pause happens only when a teleport took place; otherwise the fade-out starts
            // right away.
            yield return new WaitForSeconds(teleportToWalkDelay);
        }

        // ОТКРЫВАЕМ экран (рассвет)
        Debug.Log("[Victory] Рассвет...");
        yield return StartCoroutine(FadeOut());

        // === ЗАПУСК ХОДЬБЫ ===
        if (walkTarget != null && playerController != null && playerCharController != null)
        {
            GameObject player = playerController.gameObject;
            Animator animator = player.GetComponent<Animator>();

            // Walk time comes from straight-line distance at walkSpeed: 10 m at 2 m/s gives 5 s.
            // The loop below is bounded by this time, not by reaching the target.
            float distance = Vector3.Distance(player.transform.position, walkTarget.position);
            float timeToWalk = distance / walkSpeed;
            Debug.Log($"[Victory] Ходьба: {distance:F1}м, {timeToWalk:F1}сек");

            // Включаем ходьбу через Animator
            if (animator != null)
            {
                animator.SetBool("IsWalking", true);
                animator.SetBool("IsMoving", true);
                animator.SetBool("MovementInputHeld", true);
                animator.SetFloat("MoveSpeed", walkSpeed);
                animator.SetFloat("CurrentGait", 1f);
                animator.SetFloat("ForwardStrafe", 1f);
                animator.SetFloat("StrafeDirectionX", 0f);
                animator.SetFloat("StrafeDirectionZ", 1f);
                Debug.Log("[Victory] Анимация ходьбы включена");
            }

            // Ходьба к цели через CharacterController
            float elapsed = 0f;
            // Movement goes through CharacterController.Move, so collisions can stop the player
            // short of the target; the assignment after the loop then places them on it.
            while (elapsed < timeToWalk)
            {
                elapsed += Time.deltaTime;
                Vector3 direction = walkTarget.position - player.transform.position;
                direction.y = 0f; // Поворачиваемся и идём только по горизонтали
                direction = direction.normalized;
                
                // A normalized vector is zero only when the player is already over the target, so
                // this skips moving and LookRotation of a zero direction.
                if (direction.magnitude > 0.1f)
                {
                    Vector3 movement = direction * walkSpeed * Time.deltaTime;
                    playerCharController.Move(movement);
                    
                    // Плавный поворот к цели
                    player.transform.rotation = Quaternion.Slerp(
                        player.transform.rotation,
                        Quaternion.LookRotation(direction),
                        10f * Time.deltaTime
                    );
                }
                
                yield return null;
            }

            // Телепортируем в точную позицию
            player.transform.position = walkTarget.position;

            // Выключаем ходьбу
            if (animator != null)
            {
                animator.SetBool("IsWalking", false);
                animator.SetBool("IsMoving", false);
                animator.SetBool("MovementInputHeld", false);
                animator.SetFloat("MoveSpeed", 0f);
                animator.SetFloat("ForwardStrafe", 0f);
                Debug.Log("[Victory] Анимация ходьбы выключена");
            }
            
            Debug.Log("[Victory] Ходьба завершена");
        }

        // === ПАРТИКЛЫ СТАНОВЯТСЯ БОЛЬШЕ + ПОДНИМАЮТСЯ ВВЕРХ ===
        Debug.Log("[Victory] Партиклы растут...");

        float growthElapsedTime = 0f;
        
        while (growthElapsedTime < victoryDuration)
        {
            growthElapsedTime += Time.deltaTime;

            // Linear growth capped at maxParticleScale: with the defaults, a rate of 0.5 over 15 s
            // reaches 8.5x at the end, below the cap of 10.
            float growth = 1f + growthElapsedTime * particleGrowthRate;
            growth = Mathf.Clamp(growth, 1f, maxParticleScale);

            // Ease-out rise: t runs from 0 to 1 over victoryDuration, and at t = 0.5 the rise is 2
            // * (1 - 0.25) = 1.5 of the default 2, so most of the lift happens early.
            float t = growthElapsedTime / victoryDuration;
            float riseAmount = maxRiseAmount * (1f - Mathf.Pow(1f - t, 2f));

            for (int i = 0; i < костерParticles.Count; i++)
            {
                // Skips particle systems destroyed since Start. Position and scale are rebuilt
                // from the stored originals each frame, so changes never accumulate.
                if (костерParticles[i] != null && костерParticles[i].transform != null)
                {
                    // Масштаб ВСЕГО партикла
                    костерParticles[i].transform.localScale = originalParticleScales[i] * growth;

                    // Позиция по Y (вверх)
                    Vector3 pos = originalParticlePositions[i];
                    pos.y += riseAmount;
                    костерParticles[i].transform.position = pos;
                }
            }

            yield return null;
        }

        Debug.Log("[Victory] Партиклы выросли!");

        // === ТЕКСТ ПОЯВЛЯЕТСЯ НЕ СРАЗУ ===
        yield return new WaitForSeconds(3f);

        // === ТЕКСТ ПОБЕДЫ ===
        if (endTextParent != null)
        {
            endTextParent.SetActive(true);
            Debug.Log("[Victory]  ФИНАЛ! Текст остаётся на экране");
        }

        // Ждём 5 секунд перед переходом
        yield return new WaitForSeconds(5f);

        // Переходим на сцену победы
        Debug.Log($"[Victory] Переход на сцену: {victorySceneName}");
        // Uses the SceneTransition singleton when it exists, otherwise loads the scene directly.
        if (SceneTransition.Instance != null)
            SceneTransition.Instance.LoadScene(victorySceneName);
        else
            SceneManager.LoadScene(victorySceneName);
    }

    /// <summary>
    /// Ramps alpha linearly from 0 to 1 over fadeDuration: with 2 s, alpha is 0.25 after 0.5 s. The
    /// assignment after the loop means a zero fadeDuration skips the loop and snaps straight to
    /// black.
    /// </summary>
    IEnumerator FadeIn()
    {
        if (fadeImage == null)
            yield break; // на всякий случай

        float elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            float alpha = Mathf.Clamp01(elapsed / fadeDuration);
            fadeImage.color = new Color(0, 0, 0, alpha);
            yield return null;
        }
        fadeImage.color = new Color(0, 0, 0, 1); // гарантируем полный чёрный
        Debug.Log("[Victory] Экран затемнён");
    }

    /// <summary>
    /// Mirror of FadeIn that takes alpha from 1 to 0. It writes 1 - alpha from the first frame, so
    /// it assumes the screen starts black as FadeIn leaves it.
    /// </summary>
    IEnumerator FadeOut()
    {
        if (fadeImage == null)
            yield break;

        float elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            float alpha = Mathf.Clamp01(elapsed / fadeDuration);
            fadeImage.color = new Color(0, 0, 0, 1 - alpha);
            yield return null;
        }
        fadeImage.color = new Color(0, 0, 0, 0); // полностью прозрачный
        Debug.Log("[Victory] Экран осветлён");
    }
}
