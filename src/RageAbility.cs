/*
 * Once unlocked, the right mouse button triggers a timed rage. Activation shows the mask, passes
 * the damage and speed multipliers to the DemonController on the same object, and starts both the
 * rage timer and the cooldown. Update counts both timers down every frame and rewrites one status
 * text according to which timer is running.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class RageAbility : MonoBehaviour
{
    [Header("Маска")]
    public GameObject maskObject; // Объект маски в руке

    [Header("UI - TextMeshPro")]
    public TextMeshProUGUI rageCooldownText; // Текст на экране
    public GameObject rageIcon; // Иконка способности

    [Header("Настройки ярости")]
    public float rageDuration = 5f;
    public float rageCooldown = 35f;
    public float damageMultiplier = 1.5f;
    public float speedMultiplier = 1.5f;

    /// <summary>
    /// Starts at zero and is set only on activation, so the ability can be used as soon as it is
    /// unlocked.
    /// </summary>
    private float currentCooldown = 0f;
    private bool isRageActive = false;
    private float rageTimer = 0f;
    private DemonController playerController;
    private bool isUnlocked = false;

    void Start()
    {
        playerController = GetComponent<DemonController>();

        // Скрываем маску при старте
        if (maskObject != null)
            maskObject.SetActive(false);

        // Скрываем иконку
        if (rageIcon != null)
            rageIcon.SetActive(false);

        // Скрываем текст
        if (rageCooldownText != null)
        {
            rageCooldownText.text = "";
            // The text stays hidden until UnlockAbility, because the ready branch in Update
            // requires isUnlocked and the cooldown is zero until first use.
            rageCooldownText.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Проверяем ввод (ПКМ)
        if (isUnlocked && Input.GetMouseButtonDown(1) && currentCooldown <= 0 && !isRageActive)
        {
            // This runs only on the frame the right button goes down while unlocked, off cooldown
            // and not raging. It runs before the timer code, so the new cooldown is already
            // reduced by this frame's deltaTime.
            ActivateRage();
        }

        // Обновляем кулдаун
        if (currentCooldown > 0)
        {
            // The cooldown starts together with the rage and runs during it. With the defaults, 35
            // s minus the 5 s rage leaves 30 s on screen when the mask disappears. While rage is
            // active, the rage block below overwrites this text in the same frame.
            currentCooldown -= Time.deltaTime;
            // Rounded up, so 34.2 s shows 35. On the frame the cooldown drops just below zero it
            // shows 0, and the ready text appears on the next frame.
            int seconds = Mathf.CeilToInt(currentCooldown);

            // Обновляем UI текст - ВСЕГДА видимый
            if (rageCooldownText != null)
            {
                rageCooldownText.gameObject.SetActive(true);
                rageCooldownText.text = $"Ярость: {seconds}";
                rageCooldownText.color = Color.red;
            }
        }
        else if (isUnlocked && !isRageActive)
        {
            // Ярость готова
            if (rageCooldownText != null)
            {
                rageCooldownText.gameObject.SetActive(true);
                rageCooldownText.text = "Ярость: ГОТОВО (ПКМ)";
                rageCooldownText.color = Color.green;
            }
        }

        // Обновляем таймер ярости
        if (isRageActive)
        {
            rageTimer -= Time.deltaTime;

            if (rageCooldownText != null)
            {
                rageCooldownText.text = $"ЯРОСТЬ! {Mathf.CeilToInt(rageTimer)}";
                rageCooldownText.color = Color.yellow;
            }

            // The text is written before this check, so the last rage frame can show 0 as the mask
            // is removed.
            if (rageTimer <= 0)
            {
                DeactivateRage();
            }
        }
    }

    // Метод для разблокировки способности
    public void UnlockAbility()
    {
        // Repeated calls only set the flag and log again; cooldown and rage state are untouched.
        isUnlocked = true;
        Debug.Log("[Rage] 🔥 Ярость разблокирована!");

        // Показываем иконку (если есть)
        if (rageIcon != null)
            rageIcon.SetActive(true);
    }

    private void ActivateRage()
    {
        isRageActive = true;
        rageTimer = rageDuration;
        currentCooldown = rageCooldown;

        // Показываем маску
        if (maskObject != null)
            maskObject.SetActive(true);

        // Сообщаем контроллеру о режиме ярости
        if (playerController != null)
        {
            playerController.SetRageMode(true, damageMultiplier, speedMultiplier);
        }

        Debug.Log($"[Rage] 🔥 ЯРОСТЬ АКТИВИРОВАНА! На {rageDuration} сек");
    }

    private void DeactivateRage()
    {
        isRageActive = false;

        // Скрываем маску
        if (maskObject != null)
            maskObject.SetActive(false);

        // Сообщаем контроллеру о выключении
        if (playerController != null)
        {
            // Turning rage off sends 1 for both multipliers, not the configured values.
            playerController.SetRageMode(false, 1f, 1f);
        }

        Debug.Log("[Rage] Ярость закончилась");
    }
}
