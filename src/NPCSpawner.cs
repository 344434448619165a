using UnityEngine;

/// <summary>
/// Spawns a tourist at a random spawn point every spawnInterval seconds while fewer than
/// maxAliveNPCs are alive; disabling the component stops it.
/// </summary>
public class NPCSpawner : MonoBehaviour
{
    [Header("Спавн")]
    public GameObject npcPrefab;
    public Transform[] spawnPoints;
    public float spawnInterval = 2f;
    public int maxAliveNPCs = 10;

    private float timer = 0f;

    void Update()
    {
        timer += Time.deltaTime;
        if (timer < spawnInterval) return;
        timer -= spawnInterval;

        if (npcPrefab == null || spawnPoints.Length == 0) return;

        int alive = 0;
        foreach (NPCHealth npc in FindObjectsOfType<NPCHealth>())
        {
            if (npc.isAlive) alive++;
        }
        if (alive >= maxAliveNPCs) return;

        Transform point = spawnPoints[Random.Range(0, spawnPoints.Length)];
        GameObject spawned = Instantiate(npcPrefab, point.position, point.rotation);
        Debug.Log($"[NPC] Новый турист {spawned.name} в {point.position} (живых: {alive + 1})");
    }
}
