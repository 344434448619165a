/*
 * Builds only a GameManager and one tourist: two 35-damage hits leave it alive, the third kills it
 * and counts one kill, and a further hit on the dead tourist counts none.
 */
using UnityEngine;
using Xunit;

// The stand-in's world is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class KillTests
{
    [Fact]
    public void ThreeHitsKillATouristAndCountOneKill()
    {
        Engine.Clear();
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        NPCHealth npc = new GameObject("NPC").AddComponent<NPCHealth>();

        npc.TakeDamage(35f);
        npc.TakeDamage(35f);
        Assert.True(npc.isAlive);
        npc.TakeDamage(35f);
        Assert.False(npc.isAlive);
        Assert.Equal(1, manager.GetKills());

        npc.TakeDamage(35f);
        Assert.Equal(1, manager.GetKills());
    }
}
