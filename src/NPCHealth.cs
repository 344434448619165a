using UnityEngine;

/// <summary>
/// Tourist health: each hit lowers it, and the hit that takes it to 0 kills the tourist once,
/// counting the kill and playing the death sound and the demon's phrase.
/// </summary>
public class NPCHealth : MonoBehaviour
{
    [Header("Здоровье")]
    public float maxHealth = 100f;
    public bool isAlive = true;

    private float currentHealth;

    void Awake()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(float damage)
    {
        if (!isAlive) return;

        currentHealth -= damage;

        if (currentHealth > 0)
        {
            Debug.Log($"[NPC] {name} ранен, здоровье: {currentHealth}");
            if (AudioManager.Instance != null)
                AudioManager.Instance.PlayHit();
            return;
        }

        isAlive = false;
        Debug.Log($"[NPC] {name} убит!");

        if (GameManager.Instance != null)
            GameManager.Instance.AddKill();

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayDeath();
            AudioManager.Instance.PlayLeshyPhrase();
        }
    }
}
