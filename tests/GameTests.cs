/*
 * Tests reset the static engine, build the scene through Program.BuildScene, then move simulated
 * time forward in frames of 0.02 s while setting axes, keys and mouse buttons on the Input class.
 * Every wait becomes a whole number of frames, so the times checked are exact frame counts, and
 * each Click adds one frame that the timings below include. Components are reached through
 * FindObjectOfType, which sees only objects active in the hierarchy, and through singletons such
 * as GameManager.Instance and AudioManager.Instance. Some tests skip ahead by writing fields such
 * as killsCount or maxHealth directly before time runs.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Each test builds the game scene as the start does, then plays it as a player or a caller would.
public class GameTests
{
    /// <summary>
    /// Clear comes before BuildScene because the engine's object list is static and shared by every
    /// test in the process.
    /// </summary>
    static void Build()
    {
        Engine.Clear();
        Program.BuildScene();
    }

    /// <summary>
    /// Rounds seconds times 50 to a whole frame count, so 0.36 s is 18 frames and 0.42 s is 21;
    /// rounding keeps a float product a hair under a whole number from losing a frame.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 50); i++) Engine.RunFrame(0.02f);
    }

    /// <summary>
    /// Each click costs one 0.02 s frame, which the waits after it add to: a click followed by
    /// Run(0.4f) puts the test 0.42 s past the press.
    /// </summary>
    static void Click(int button)
    {
        Input.PressMouseButton(button);
        Run(0.02f);
    }

    /// <summary>
    /// Returns the first matching component on an object active in the hierarchy, or null when none
    /// is active.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Queried again on every use; if no active object has the Player tag, the null result makes
    /// .transform throw.
    /// </summary>
    static Transform Demon => GameObject.FindGameObjectWithTag("Player").transform;
    /// <summary>
    /// Tests change maxHealth on this prefab component before letting time run, so it is already
    /// set when the first tourist is spawned from the prefab.
    /// </summary>
    static NPCHealth Prefab => Find<NPCSpawner>().npcPrefab.GetComponent<NPCHealth>();
    /// <summary>
    /// Flags follow the order of the children list, which SetParent changes by appending a
    /// re-attached child at the end.
    /// </summary>
    static bool[] Active(Transform parent) => parent.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToArray();

    // Asks for a phrase and returns the index of the one the subtitle shows.
    static int Play()
    {
        AudioManager.Instance.PlayLeshyPhrase();
        // IndexOf gives -1 when the subtitle shows none of the texts; a call made while a phrase
        // still plays leaves the subtitle unchanged, so the earlier index comes back.
        return Array.IndexOf(AudioManager.Instance.leshyPhraseTexts, PhraseUI.Instance.phraseText.text);
    }

    [Fact]
    public void DemonWalksRunsAndTurnsOnAFixedHeightWithFootsteps()
    {
        Build();
        Animator animator = Demon.GetComponent<Animator>();
        // Walking speed follows from the numbers: 0.6 s is 30 frames, and 0.9 units over 0.6 s is
        // 1.5 units a second.
        Input.SetAxis("Vertical", 1);
        Run(0.6f);
        Assert.Equal(0.9f, Demon.position.z, 3);
        Assert.True(animator.GetBool("IsWalking") && animator.GetFloat("MoveSpeed") > 0);
        Assert.True(AudioManager.Instance.footstepSource.isPlaying);

        // Holding shift for one second adds 3.5 units, from 0.9 to 4.4, which is the running
        // speed.
        Input.SetKey(KeyCode.LeftShift, true);
        Run(1);
        Assert.Equal(4.4f, Demon.position.z, 3);

        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetAxis("Mouse X", 180);
        Run(0.02f);
        Input.SetAxis("Mouse X", 0);
        // Vertical is still 1, so the next second walks 1.5 units; ending at x 1.5 and z 0 shows
        // that the single frame of Mouse X turned the demon a quarter turn toward +x, and y 0
        // shows that the start height of 3 is not kept.
        Demon.position = new Vector3(0, 3, 0);
        Run(1);
        Assert.Equal(1.5f, Demon.position.x, 3);
        Assert.Equal(0f, Demon.position.y);
        Assert.Equal(0f, Demon.position.z, 3);
    }

    [Fact]
    public void SwingHitsForTheAxesDamageAfterPointFourSecondsThenWaitsForTheCooldown()
    {
        Build();
        Find<WeaponController>().UpgradeToLevel(1);
        // At level 1 the axe deals 50 damage, so with maxHealth 50 a single hit is enough to kill.
        Prefab.maxHealth = 50;
        // 2.5 s leaves time for the first tourist to spawn, since the spawner test finds one by
        // 2.1 s.
        Run(2.5f);
        NPCHealth npc = Find<NPCHealth>();
        AudioSource sfx = AudioManager.Instance.sfxSource;

        // The sound starts with the click, but the hit lands later: at 0.02 + 0.36 = 0.38 s the
        // tourist is alive, and at 0.42 s it is dead.
        Click(0);
        Assert.True(sfx.isPlaying);
        Run(0.36f);
        Assert.True(npc.isAlive);
        Run(0.04f);
        Assert.False(npc.isAlive);

        Run(0.5f);
        // This click comes 0.92 s after the first one and must be refused with no sound; the next
        // comes 1.34 s after it and must start a new swing.
        Click(0);
        Assert.False(sfx.isPlaying);
        Run(0.4f);
        Click(0);
        Assert.True(sfx.isPlaying);
    }

    [Fact]
    public void SwingMissesOutOfReachAndBehindAndRageDamageCountsOnlyWhileOn()
    {
        Build();
        // maxHealth 60 is above the base damage of 35, so a single hit with rage off leaves the
        // tourist standing.
        Prefab.maxHealth = 60;
        Run(2.1f);
        NPCHealth npc = Find<NPCHealth>();
        // With its controller disabled, the tourist stays exactly where SwingAt puts it: 1 unit
        // ahead, 2.6 out of reach or 1 behind.
        npc.GetComponent<NPCController>().enabled = false;
        DemonController demon = Demon.GetComponent<DemonController>();
        void SwingAt(float z)
        {
            npc.transform.position = new Vector3(0, 0, z);
            Click(0);
            Run(1.4f);
        }

        // Each SwingAt takes 1.42 s, a click plus 1.4 s, so every click lands after the previous
        // swing is finished.
        demon.SetRageMode(false, 2f, 1f);
        SwingAt(1f);
        Assert.True(npc.isAlive);
        demon.SetRageMode(true, 2f, 1f);
        SwingAt(2.6f);
        SwingAt(-1f);
        Assert.True(npc.isAlive);
        SwingAt(1f);
        Assert.False(npc.isAlive);
    }

    [Fact]
    public void KillThresholdsLightFlamesUpgradeTheAxeAndTheRageAndShowRelics()
    {
        Build();
        Run(0.1f);
        GameManager manager = GameManager.Instance;
        Transform bonfire = GameObject.Find("костер").transform;
        WeaponController axe = Find<WeaponController>();
        ItemLighter lighter = Find<ItemLighter>();
        RageAbility rage = Find<RageAbility>();
        // Kills are added one at a time, so each threshold is crossed by its own AddKill call; the
        // first `flames` of the five flames, items and particle systems must be on.
        void KillTo(int kills, int flames, int axeLevel)
        {
            while (manager.GetKills() < kills) manager.AddKill();
            bool[] lit = Enumerable.Range(0, 5).Select(i => i < flames).ToArray();
            Assert.Equal(lit, Active(bonfire));
            Assert.Equal(lit, lighter.items.Select(i => i.activeSelf));
            Assert.Equal(lit, lighter.itemParticles.Select(p => p.isPlaying));
            Assert.Equal(axeLevel, axe.GetCurrentLevel());
        }

        KillTo(9, 0, 0);
        KillTo(10, 1, 1);
        Assert.False(rage.rageIcon.activeSelf);
        KillTo(30, 2, 1);
        Assert.True(rage.rageIcon.activeSelf);
        // At 55 kills the axe goes from level 1 straight to level 3.
        KillTo(55, 3, 3);
        Assert.True(rage.enabled);
        // At 100 kills rage is switched off, and only four of the five flames are lit.
        KillTo(100, 4, 4);
        Assert.False(rage.enabled);
    }

    [Fact]
    public void OneKillCrossingSeveralThresholdsLightsEachInOrder()
    {
        Build();
        Run(0.1f);
        // Setting killsCount directly passes 10 and 30 without any AddKill; one call to 55 must
        // still light all three flames and reach axe level 3.
        GameManager.Instance.killsCount = 54;
        GameManager.Instance.AddKill();
        Assert.Equal(new[] { true, true, true, false, false }, Active(GameObject.Find("костер").transform));
        Assert.Equal(3, Find<WeaponController>().GetCurrentLevel());
    }

    [Fact]
    public void FlamesAreOrderedByTheNumberInTheirName()
    {
        Build();
        Transform bonfire = GameObject.Find("костер").transform;
        Transform first = bonfire.Cast<Transform>().First();
        // Detaching and re-attaching the first flame moves it to the end of the children list; it
        // is still the one lit at 10 kills, so lighting goes by the number in the name, not by
        // child order.
        first.SetParent(null);
        first.SetParent(bonfire);
        Run(0.1f);
        while (GameManager.Instance.GetKills() < 10) GameManager.Instance.AddKill();
        Assert.Equal(new[] { false, false, false, false, true }, Active(bonfire));
    }

    [Fact]
    public void WithoutAVictorySequenceTheVictoryLoadsItsSceneDirectly()
    {
        Build();
        // With the sequence's object inactive, the 100th kill must load scene "3" within one
        // frame.
        Find<VictorySequence>().gameObject.SetActive(false);
        Run(0.1f);
        GameManager.Instance.killsCount = 99;
        GameManager.Instance.AddKill();
        Run(0.02f);
        Assert.Equal("3", SceneManager.loadedScene);
    }

    [Fact]
    public void AxeDamageCooldownAndMaterialFollowItsLevel()
    {
        Build();
        Run(0.02f);
        WeaponController axe = Find<WeaponController>();
        Renderer blade = axe.GetComponentInChildren<Renderer>();
        (float, float, Material) Stats() => (axe.GetCurrentDamage(), axe.GetCurrentAttackCooldown(), blade.material);
        Assert.Equal((35f, 0.5f, axe.baseMaterial), Stats());
        axe.UpgradeToLevel(1);
        Assert.Equal((50f, 0.5f, axe.level1Material), Stats());
        axe.UpgradeToLevel(3);
        Assert.Equal((50f, 0.25f, axe.level3Material), Stats());
        axe.UpgradeToLevel(4);
        Assert.Equal((100f, 0.25f, axe.level4Material), Stats());
    }

    [Fact]
    public void RageIsLockedUntilUnlockedThenBoostsAndCoolsDownFromActivation()
    {
        Build();
        // A tourist exists after 2.1 s, and its 52 health is above the base 35 damage, so its
        // death below shows the higher damage while rage is on.
        Prefab.maxHealth = 52;
        Run(2.1f);
        RageAbility rage = Find<RageAbility>();
        TextMeshProUGUI text = rage.rageCooldownText;
        Click(1);
        Assert.False(rage.maskObject.activeSelf);
        Assert.False(text.gameObject.activeSelf);

        rage.UnlockAbility();
        Run(0.02f);
        Assert.Equal(("Ярость: ГОТОВО (ПКМ)", Color.green), (text.text, text.color));
        Click(1);
        Assert.True(rage.maskObject.activeSelf);
        Assert.Equal(("ЯРОСТЬ! 5", Color.yellow), (text.text, text.color));

        Click(0);
        Run(0.42f);
        Assert.False(Find<NPCHealth>().isAlive);
        // Under rage, one second of walking covers 2.25 units against 1.5 without it, which is 1.5
        // times the speed.
        Input.SetAxis("Vertical", 1);
        Run(1);
        Input.SetAxis("Vertical", 0);
        Assert.Equal(2.25f, Demon.position.z, 3);

        // This puts the test 5.16 s past activation (0.02 + 0.02 + 0.42 + 1 + 3.7), after the 5
        // shown at activation has run out.
        Run(3.7f);
        Assert.False(rage.maskObject.activeSelf);
        Assert.Equal(("Ярость: 30", Color.red), (text.text, text.color));
        // The ability must read ready again 35.16 s after activation.
        Run(30);
        Assert.Equal("Ярость: ГОТОВО (ПКМ)", text.text);
    }

    [Fact]
    public void HundredthKillPlaysTheEndingAndLoadsSceneThreeThroughTheTransition()
    {
        Build();
        Run(4.1f);
        VictorySequence victory = Find<VictorySequence>();
        Image fade = victory.fadeCanvas.GetComponentInChildren<Image>();
        // Inactive children are included, so the flame is found whether or not it is lit; its
        // height is taken before the kill so that the later rise can be measured.
        Transform flame = victory.костер.GetComponentsInChildren<ParticleSystem>(true)[0].transform;
        float flameY = flame.position.y;
        GameManager manager = GameManager.Instance;
        manager.killsCount = 99;
        manager.AddKill();

        // Measured from the 100th kill, the checks fall at 10.02 s, 12.12 s, 16.92 s, 24.92 s,
        // 35.62 s, 40.62 s and 41.62 s.
        Run(10.02f);
        Assert.False(victory.npcSpawner.enabled || manager.enabled || victory.rageAbilityScript.enabled);
        Assert.False(victory.rageUIObject.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<NPCController>());
        Run(2.1f);
        Assert.Equal(1f, fade.color.a);
        Assert.False(victory.mainCamera.gameObject.activeSelf);
        Assert.True(victory.victoryCamera.gameObject.activeSelf);
        Assert.Equal(victory.teleportPoint.position, Demon.position);

        Run(4.8f);
        Assert.Equal(0f, fade.color.a);
        Assert.InRange(Demon.position.z, 14.5f, 16.5f);
        Assert.True(Demon.GetComponent<Animator>().GetBool("IsWalking"));
        Run(8);
        Assert.Equal(victory.walkTarget.position, Demon.position);
        Assert.True(flame.localScale.x > 1 && flame.position.y > flameY);
        Assert.False(victory.endTextParent.activeSelf);

        Run(10.7f);
        Assert.True(victory.endTextParent.activeSelf);
        Run(5);
        // At 40.62 s no scene has loaded, but the SceneTransition image is already fading in; one
        // second later scene "3" is loaded.
        Assert.Null(SceneManager.loadedScene);
        Assert.True(SceneTransition.Instance.GetComponentInChildren<Image>().color.a > 0);
        Run(1);
        Assert.Equal("3", SceneManager.loadedScene);
    }

    [Fact]
    public void VictoryRunsOnceAndLoadsItsSceneItselfWithoutASceneTransition()
    {
        Build();
        Run(0.1f);
        // With SceneTransition gone, the victory sequence must load scene "3" on its own.
        Object.Destroy(SceneTransition.Instance.gameObject);
        VictorySequence victory = Find<VictorySequence>();
        // The target is lifted 1 unit, yet at 16.75 s the demon must still face level, with
        // forward.y at 0.
        victory.walkTarget.position += Vector3.up;
        victory.StartVictorySequence();
        // The repeated call must not start a second run; the timings below are those of a single
        // sequence.
        victory.StartVictorySequence();
        Run(16.75f);
        Assert.Equal(15.5f, Demon.position.z, 1);
        Assert.Equal(0f, Demon.forward.y, 3);
        Run(24);
        Assert.Equal("3", SceneManager.loadedScene);
    }

    [Fact]
    public void SceneTransitionFadesToBlackLoadsAndFadesBack()
    {
        Build();
        Run(0.1f);
        SceneTransition transition = SceneTransition.Instance;
        Image fade = transition.GetComponentInChildren<Image>();
        // raycastTarget is on only while a transition runs, so the fade image catches UI clicks
        // only then.
        Assert.False(fade.raycastTarget);
        transition.LoadScene("лес");
        Run(0.5f);
        // Alpha is about half at 0.5 s, so fading to black takes roughly one second; the scene has
        // loaded by 1.1 s.
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Assert.True(fade.raycastTarget);
        Assert.Null(SceneManager.loadedScene);
        Run(0.6f);
        Assert.Equal("лес", SceneManager.loadedScene);
        // GameManager == null holds because a destroyed object compares equal to null; the
        // transition itself survives the load.
        Assert.True(GameManager.Instance == null && transition != null);
        Run(1.2f);
        Assert.Equal(0f, fade.color.a);
        Assert.False(fade.raycastTarget);

        // Loading by the index 2 ends with the scene named "2" after the same 1.1 s.
        transition.LoadScene(2);
        Run(1.1f);
        Assert.Equal("2", SceneManager.loadedScene);
    }

    [Fact]
    public void IntroGrowsModelsInTurnWaitsOutItsAudioThenHandsOverToTheMainCamera()
    {
        Build();
        Run(0.1f);
        IntroSequence intro = Find<IntroSequence>();
        Assert.DoesNotContain(intro.models, m => m.activeSelf);
        Assert.False(intro.mainCamera.gameObject.activeSelf);
        // At 1.6 s the first model is partway through growing and the second is not yet shown; by
        // 5.1 s every model is at full scale.
        Run(1.5f);
        Assert.InRange(intro.models[0].transform.localScale.x, 0.1f, 0.99f);
        Assert.False(intro.models[1].activeSelf);
        Run(3.5f);
        Assert.All(intro.models, m => Assert.Equal(Vector3.one, m.transform.localScale));
        // The main camera is still off at 7.4 s and on by 7.6 s, once the intro has waited out its
        // audio.
        Run(2.3f);
        Assert.False(intro.mainCamera.gameObject.activeSelf);
        Run(0.2f);
        Assert.True(intro.mainCamera.gameObject.activeSelf);
        Assert.False(intro.introCamera.gameObject.activeSelf);
    }

    [Fact]
    public void MusicIsDuckedWhileAPhrasePlaysAndRestartsWhenItEnds()
    {
        Build();
        Run(0.1f);
        AudioManager audio = AudioManager.Instance;
        AudioSource music = audio.musicSource;
        Assert.True(music.isPlaying);
        Assert.Equal(0.2f, music.volume);
        audio.PlayLeshyPhrase();
        // 0.06 is 30% of the normal 0.2.
        Assert.Equal(0.06f, music.volume, 3);
        Run(2.9f);
        Assert.Equal(0.06f, music.volume, 3);
        // Volume comes back between 3.0 s and 3.1 s after the phrase starts.
        Run(0.2f);
        Assert.Equal(0.2f, music.volume);
        // At 30.2 s the music is playing again with time under 0.5 s, so it has started over.
        Run(27);
        Assert.True(music.isPlaying && music.time < 0.5f);
    }

    [Fact]
    public void PhraseIsShownAsSubtitleAndTheNextPhrasesAreSkipped()
    {
        Build();
        Run(0.1f);
        AudioManager audio = AudioManager.Instance;
        TextMeshProUGUI subtitle = PhraseUI.Instance.phraseText;
        int last = Play();
        Assert.True(last >= 0);
        // At 0.26 s after the call alpha is about half, so the fade-in takes roughly half a
        // second; alpha is full at 3.16 s, partly faded at 4.26 s and zero at 5.26 s.
        Run(0.26f);
        Assert.InRange(subtitle.color.a, 0.4f, 0.6f);
        Run(2.9f);
        Assert.Equal(1f, subtitle.color.a);
        Run(1.1f);
        Assert.InRange(subtitle.color.a, 0.1f, 0.9f);
        Run(1);
        Assert.Equal(0f, subtitle.color.a);

        // The forward distance from the last index around the eight phrases must exceed
        // phrasesToSkip: with phrasesToSkip 2 and last 6, only indices 1 to 5 pass.
        Assert.True((Play() - last + 8) % 8 > audio.phrasesToSkip);
    }

    [Fact]
    public void PhraseBlockListWrapsAndClearsAndPhrasesAreDroppedWhileOnePlays()
    {
        Build();
        Run(0.1f);
        AudioManager audio = AudioManager.Instance;
        audio.phrasesToSkip = 6;
        int last = Play();
        // The second call comes while the first phrase still plays, so it is dropped and the same
        // index is read back.
        Assert.Equal(last, Play());
        for (int i = 0; i < 8; i++)
        {
            Run(3);
            int next = Play();
            // With six of the eight phrases blocked, each pick must be the one just before the
            // last, for example 7 after 0, for a full lap of eight picks.
            Assert.Equal((last + 7) % 8, next);
            last = next;
        }
        // With seven of eight blocked, the list must still not stop playback: after two more calls
        // a phrase is playing.
        audio.phrasesToSkip = 7;
        Run(3);
        Play();
        Run(3);
        Play();
        Assert.True(audio.leshyPhraseSource.isPlaying);

        // second == null holds because the duplicate was destroyed, and the overloaded == treats a
        // destroyed object as null.
        AudioManager second = new GameObject("AudioManager").AddComponent<AudioManager>();
        Run(0.02f);
        Assert.True(second == null);
        Assert.Same(audio, AudioManager.Instance);
    }

    [Fact]
    public void NewPhraseCancelsTheOneBeingShown()
    {
        Build();
        Run(0.1f);
        PhraseUI ui = PhraseUI.Instance;
        ui.ShowPhrase("раз", 1f);
        Run(1);
        // At 2.6 s the text must still be "два" at full alpha, so nothing left from the first
        // phrase fades it out.
        ui.ShowPhrase("два", 1f);
        Run(1.6f);
        Assert.Equal(("два", 1f), (ui.phraseText.text, ui.phraseText.color.a));
    }

    [Fact]
    public void ItemLevelsOutsideTheItemsChangeNothing()
    {
        Build();
        Run(0.02f);
        ItemLighter lighter = Find<ItemLighter>();
        // Levels 0 and 6 lie just outside the five items, so neither may light one.
        lighter.LightItem(0);
        lighter.LightItem(6);
        Assert.DoesNotContain(lighter.items, i => i.activeSelf);
    }

    [Fact]
    public void SpawnerAddsATouristEveryIntervalUpToTheMaximumUntilDisabled()
    {
        Build();
        NPCSpawner spawner = Find<NPCSpawner>();
        spawner.maxAliveNPCs = 2;
        Run(2.1f);
        NPCHealth first = Assert.Single(Object.FindObjectsOfType<NPCHealth>());
        // The tolerance allows the tourist to be slightly off its spawn point by the time it is
        // measured.
        Assert.True(spawner.spawnPoints.Min(p => Vector3.Distance(p.position, first.transform.position)) < 0.11f);
        Run(6);
        Assert.Equal(2, Object.FindObjectsOfType<NPCHealth>().Length);
        first.TakeDamage(100);
        Run(2);
        // The dead tourist still has its NPCHealth, so three are found; the maximum of two counts
        // only living tourists.
        Assert.Equal(3, Object.FindObjectsOfType<NPCHealth>().Length);

        spawner.enabled = false;
        Object.FindObjectsOfType<NPCHealth>().ToList().ForEach(n => n.TakeDamage(100));
        Run(4);
        // While the spawner is disabled, 4 s with every tourist dead adds no new one.
        Assert.Equal(3, Object.FindObjectsOfType<NPCHealth>().Length);
    }

    [Fact]
    public void LivingTouristWalksWithinItsRadiusAndADeadOneStandsStill()
    {
        Build();
        Run(2.02f);
        NPCController npc = Find<NPCController>();
        // The nearest spawn point is taken as the centre of wandering, because the tourist may
        // already be slightly away from it.
        Vector3 start = Find<NPCSpawner>().spawnPoints.Select(p => p.position)
            .OrderBy(p => Vector3.Distance(p, npc.transform.position)).First();
        float walked = 0;
        for (int i = 0; i < 100; i++)
        {
            Vector3 before = npc.transform.position;
            Run(0.02f);
            walked += Vector3.Distance(before, npc.transform.position);
            // The 1e-4 allows for float rounding at the edge of the radius.
            Assert.True(Vector3.Distance(start, npc.transform.position) <= npc.wanderRadius + 1e-4f);
        }
        Assert.True(walked > 1f);
        Assert.True(npc.GetComponent<Animator>().GetBool("IsWalking"));

        npc.GetComponent<NPCHealth>().TakeDamage(100);
        // One frame lets the death take effect before the resting position is recorded.
        Run(0.02f);
        Vector3 dead = npc.transform.position;
        Run(1);
        Assert.Equal(dead, npc.transform.position);
        Assert.False(npc.GetComponent<Animator>().GetBool("IsWalking"));
    }
}
