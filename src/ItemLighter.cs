/*
 * Shows one reward item per level: items and itemParticles are parallel arrays, so level N
 * activates items[N-1] and plays its particles. Start hides everything first.
 */
using UnityEngine;

public class ItemLighter : MonoBehaviour
{
    [Header("Предметы по уровням")]
    public GameObject[] items;

    [Header("Партиклы для каждого предмета")]
    public ParticleSystem[] itemParticles;

    private int currentLevel = 0;

    void Start()
    {
        DeactivateAllItems();
        Debug.Log($"[ItemLighter] Готово! Предметов: {items.Length}, Партиклок: {itemParticles.Length}");
    }

    public void LightItem(int level)
    {
        currentLevel = level;
        Debug.Log($"[ItemLighter] 🔥 Уровень {level}! Зажигаем предмет #{level}");
        
        // Levels outside 1 to items.Length only update currentLevel; the particle array may be
        // shorter than the item array.
        if (level >= 1 && level <= items.Length)
        {
            int index = level - 1;
            if (items[index] != null)
            {
                items[index].SetActive(true);
                Debug.Log($"[ItemLighter] Предмет #{level} включён: {items[index].name}");
            }
            
            if (index < itemParticles.Length && itemParticles[index] != null)
            {
                itemParticles[index].Play();
                Debug.Log($"[ItemLighter] Партиклы предмета #{level} зажжены!");
            }
        }
    }

    public void DeactivateAllItems()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                items[i].SetActive(false);
            }
            
            if (i < itemParticles.Length && itemParticles[i] != null)
            {
                itemParticles[i].Stop();
            }
        }
        currentLevel = 0;
        Debug.Log("[ItemLighter] Все предметы выключены");
    }

    /// <summary>
    /// Unity also calls a method with this name in the editor when the component is first added or
    /// reset from the inspector.
    /// </summary>
    public void Reset()
    {
        DeactivateAllItems();
    }
}
