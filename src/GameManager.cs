/*
 * Counts kills and turns them into progression: each AddKill re-checks five kill thresholds, and
 * crossing one shows the next fire under the bonfire object and applies its reward to the weapon,
 * the rage ability and the lit items. Start finds the fires and any unassigned collaborators.
 * Reaching totalKillsNeeded starts the victory sequence once, or loads the victory scene by name
 * when no sequence exists. The static instance is not kept across scene loads, and a second copy
 * destroys its own object.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [Header("Счётчики")]
    public int killsCount = 0;
    
    [Header("Костёр")]
    public GameObject костер;
    
    [Header("Победа")]
    public VictorySequence victorySequence;
    public int totalKillsNeeded = 100; // Всего 100 NPC
    
    [Header("Топор")]
    public WeaponController топор;

    [Header("Способности")]
    public RageAbility rageAbility;
    
    [Header("Предметы с подсветкой")]
    public ItemLighter itemLighter;
    
    [Header("Пороги для огней")]
    public int fire1Threshold = 10;  // Огонь #1 = апгрейд топора
    public int fire2Threshold = 30;   // Огонь #2 = активация рывка (рывок разблокирован!)
    public int fire3Threshold = 55;   // Огонь #3 = апгрейд топора
    public int fire4Threshold = 100;  // Огонь #4 = апгрейд топора + рывок исчезает!
    public int fire5Threshold = 101;  // Огонь #5 = ФИНАЛ!

    [Header("Сцена победы")]
    public string victorySceneName = "3";

    /// <summary>
    /// Fires in ascending number order, so index 0 is the lowest-numbered fire; filled by
    /// FindAllFires.
    /// </summary>
    private List<GameObject> fires = new List<GameObject>();
    private bool[] firesLit = new bool[5];
    /// <summary>
    /// Guards TriggerVictory so later kills past the target do not restart it.
    /// </summary>
    private bool victoryTriggered = false;
    private bool fire5Lit = false;

    void Awake()
    {
        // Awake runs before Start, so other scripts' Start methods can already use Instance.
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }

    void Start()
    {
        FindAllFires();
        
        if (victorySequence == null)
        {
            victorySequence = FindObjectOfType<VictorySequence>();
        }
        
        // Находим топор
        if (топор == null)
        {
            топор = FindObjectOfType<WeaponController>();
        }
        
        // Находим режим ярости
        if (rageAbility == null)
        {
            rageAbility = FindObjectOfType<RageAbility>();
        }
        
        // Находим подсветку предметов
        if (itemLighter == null)
        {
            itemLighter = FindObjectOfType<ItemLighter>();
        }
        
        Debug.Log($"[GameManager] Нужно убить {totalKillsNeeded} NPC для победы!");
    }

    /// <summary>
    /// Children named 'огонь' plus a number, such as 'огонь3', are collected, sorted by that number
    /// and hidden. Hierarchy order does not matter and the numbers need not be consecutive, so
    /// 'огонь2' and 'огонь7' become indices 0 and 1. Children whose suffix does not parse are
    /// neither hidden nor used.
    /// </summary>
    void FindAllFires()
    {
        if (костер == null)
        {
            костер = GameObject.Find("костер");
            if (костер == null)
            {
                Debug.LogError("[GameManager] Костёр не найден!");
                return;
            }
        }

        // Clearing first lets a repeated call rebuild the list without duplicates.
        fires.Clear();
        
        List<KeyValuePair<int, GameObject>> tempList = new List<KeyValuePair<int, GameObject>>();
        
        foreach (Transform child in костер.transform)
        {
            if (child.name.StartsWith("огонь"))
            {
                string numStr = child.name.Replace("огонь", "");
                int num;
                if (int.TryParse(numStr, out num))
                {
                    tempList.Add(new KeyValuePair<int, GameObject>(num, child.gameObject));
                    child.gameObject.SetActive(false);
                }
            }
        }
        
        tempList.Sort((a, b) => a.Key.CompareTo(b.Key));
        
        foreach (var pair in tempList)
        {
            fires.Add(pair.Value);
        }

        Debug.Log($"[GameManager] Найдено {fires.Count} огней");
    }

    public void AddKill()
    {
        killsCount++;
        
        CheckFireThresholds();
        
        // Thresholds are checked first, so with the defaults the 100th kill lights fire #4 before
        // victory starts.
        if (killsCount >= totalKillsNeeded && !victoryTriggered)
        {
            TriggerVictory();
        }
    }

    /// <summary>
    /// The checks are independent, so a count that jumps past several thresholds lights each of
    /// them, in order, in one call. A flag is set even when LightFire finds no fire at that index,
    /// so that reward is not granted later.
    /// </summary>
    void CheckFireThresholds()
    {
        // Огонь #1 - апгрейд топора
        if (killsCount >= fire1Threshold && !firesLit[0])
        {
            LightFire(0, 1);
            firesLit[0] = true;
        }
        
        // Огонь #2 - рывок разблокирован!
        if (killsCount >= fire2Threshold && !firesLit[1])
        {
            LightFire(1, 2);
            firesLit[1] = true;
        }
        
        // Огонь #3 - апгрейд топора
        if (killsCount >= fire3Threshold && !firesLit[2])
        {
            LightFire(2, 3);
            firesLit[2] = true;
        }
        
        // Огонь #4 - апгрейд топора, рывок исчезает!
        if (killsCount >= fire4Threshold && !firesLit[3])
        {
            LightFire(3, 4);
            firesLit[3] = true;
        }
        
        // Огонь #5 - ФИНАЛ!
        if (killsCount >= fire5Threshold && !fire5Lit)
        {
            LightFire(4, 5);
            fire5Lit = true;
            Debug.Log("[GameManager] 🔥 ОГОНЬ #5 ЗАЖЖЁН! Финал!");
        }
    }

    void LightFire(int fireIndex, int fireNumber)
    {
        // When fewer fires were found than this index needs, nothing happens, and the fire's
        // reward is skipped as well.
        if (fireIndex < fires.Count)
        {
            fires[fireIndex].SetActive(true);
            
            Debug.Log($"[GameManager] 🔥 ЗАЖГЁН ОГОНЬ #{fireNumber}! (Убито: {killsCount}/{totalKillsNeeded})");
            
            if (fireNumber == 1)
            {
                if (топор != null)
                {
                    топор.UpgradeToLevel(1);
                }
                if (itemLighter != null) itemLighter.LightItem(1);
            }
            else if (fireNumber == 2)
            {
                if (rageAbility != null) 
                {
                    rageAbility.UnlockAbility();
                }
                if (itemLighter != null) itemLighter.LightItem(2);
            }
            else if (fireNumber == 3)
            {
                if (топор != null)
                {
                    топор.UpgradeToLevel(3);
                }
                if (itemLighter != null) itemLighter.LightItem(3);
            }
            else if (fireNumber == 4)
            {
                if (топор != null)
                {
                    топор.UpgradeToLevel(4);
                }
                if (itemLighter != null) itemLighter.LightItem(4);
                // РЫВОК ИСЧЕЗАЕТ после огня #4!
                if (rageAbility != null) 
                {
                    // Disabling the component stops its Unity callbacks such as Update; the
                    // instance itself stays in the scene.
                    rageAbility.enabled = false;
                }
            }
            else if (fireNumber == 5)
            {
                if (itemLighter != null) itemLighter.LightItem(5);
            }
        }
    }

    void TriggerVictory()
    {
        victoryTriggered = true;
        
        Debug.Log($"[GameManager] 🏆 ПОБЕДА! Убито {killsCount}/{totalKillsNeeded} NPC!");

        if (victorySequence != null)
        {
            victorySequence.StartVictorySequence();
        }
        else
        {
            Debug.LogError("[GameManager] ❌ VictorySequence не найден!");
            SceneManager.LoadScene(victorySceneName);
        }
    }

    public int GetKills() => killsCount;
}
