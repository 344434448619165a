/*
 * Stores the weapon's upgrade level and derives damage, attack cooldown and material from it.
 * Damage and cooldown are computed on each getter call, so they follow the level immediately,
 * while the material changes only when UpgradeToLevel or Reset runs.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    [Header("Урон")]
    public float baseDamage = 35f;
    public float level1Damage = 50f;
    public float level4Damage = 100f;

    [Header("Скорость атаки")]
    public float baseAttackCooldown = 0.5f;
    public float level3AttackCooldown = 0.25f; // 2x быстрее (0.5 / 2 = 0.25)

    [Header("Материалы")]
    public Material baseMaterial;
    public Material level1Material;
    public Material level3Material;
    public Material level4Material;

    private Renderer weaponRenderer;
    private int currentLevel = 0;

    void Start()
    {
        weaponRenderer = GetComponentInChildren<Renderer>();
        if (weaponRenderer != null && baseMaterial != null)
            weaponRenderer.material = baseMaterial;

        Debug.Log($"[Weapon] Топор готов! Уровень: {currentLevel}, Урон: {GetCurrentDamage()}");
    }

    /// <summary>
    /// Threshold lookup: levels 1 to 3 use level1Damage and 4 or above use level4Damage, so level 2
    /// gives 50 with the defaults.
    /// </summary>
    public float GetCurrentDamage()
    {
        if (currentLevel >= 4) return level4Damage;
        if (currentLevel >= 1) return level1Damage;
        return baseDamage;
    }

    /// <summary>
    /// Cooldown changes only at level 3 or above, independently of the damage thresholds.
    /// </summary>
    public float GetCurrentAttackCooldown()
    {
        if (currentLevel >= 3) return level3AttackCooldown;
        return baseAttackCooldown;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    /// <summary>
    /// Any level is stored, but only 1, 3 and 4 swap the material; other values change damage and
    /// cooldown through the getters and leave the current material. If the renderer was not found,
    /// the level is still stored.
    /// </summary>
    public void UpgradeToLevel(int level)
    {
        currentLevel = level;

        if (weaponRenderer == null) return;

        switch (level)
        {
            case 1:
                if (level1Material != null)
                    weaponRenderer.material = level1Material;
                Debug.Log($"[Weapon] 🔥 Уровень 1! Урон: {GetCurrentDamage()}");
                break;

            case 3:
                if (level3Material != null)
                    weaponRenderer.material = level3Material;
                Debug.Log($"[Weapon] 🔥 Уровень 3! Скорость атаки x2!");
                break;

            case 4:
                if (level4Material != null)
                    weaponRenderer.material = level4Material;
                Debug.Log($"[Weapon] 🔥 Уровень 4! Урон: {GetCurrentDamage()}");
                break;
        }
    }

    /// <summary>
    /// Returns to level 0 and restores the base material, so both getters give their base values
    /// again.
    /// </summary>
    public void Reset()
    {
        currentLevel = 0;
        if (weaponRenderer != null && baseMaterial != null)
            weaponRenderer.material = baseMaterial;
        Debug.Log($"[Weapon] Топор сброшен. Урон: {GetCurrentDamage()}");
    }
}
