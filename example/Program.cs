// Does the Unity engine's part for this game: builds the game scene (the objects and settings its
// Unity scene holds, with blank placeholders for art and sound) and runs its frames from typed
// commands that stand in for the keyboard and mouse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// One frame is 0.02 s, so one second of typed time runs 50 frames.
    /// </summary>
    const float FrameLength = 1f / 50f;
    /// <summary>
    /// Printed whenever Run rejects a line; movement keys default to 1 s when no number follows,
    /// while turn and wait need their number.
    /// </summary>
    const string Usage = "Commands: w|a|s|d [seconds], run w|a|s|d [seconds], turn X, lmb, rmb, wait S";

    /// <summary>
    /// Builds the game scene as a Unity scene load does: each object is made inactive, given its
    /// components and their fields, then activated, cameras first, which runs Awake.
    /// </summary>
    public static void BuildScene()
    {
        // Only parentless objects are listed here and kept inactive until the last line, so no
        // Awake runs while fields are still being filled in; children follow their root.
        var roots = new List<GameObject>();
        // Make positions the object after parenting it; a child placed under a still-inactive root
        // stays inactive in the hierarchy until that root is activated.
        GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var obj = new GameObject(name);
            if (parent != null) obj.transform.SetParent(parent);
            else
            {
                obj.SetActive(false);
                roots.Add(obj);
            }
            obj.transform.position = new Vector3(x, y, z);
            return obj;
        }

        Camera mainCamera = Make("Main Camera", null, 0, 2, -3).AddComponent<Camera>();
        // Camera.main looks for this tag.
        mainCamera.gameObject.tag = "MainCamera";
        Camera introCamera = Make("Intro Camera", null, 0, 2, 8).AddComponent<Camera>();
        Camera victoryCamera = Make("Victory Camera", null, 0, 2, 24).AddComponent<Camera>();

        var intro = Make("IntroSequence").AddComponent<IntroSequence>();
        intro.introCamera = introCamera;
        intro.mainCamera = mainCamera;
        // Three models at x = -1, 0 and 1 (i - 2), 12 m out along z.
        for (int i = 1; i <= 3; i++) intro.models.Add(Make("Модель" + i, intro.transform, i - 2, 0, 12));
        intro.introAudio = new AudioClip("интро", 5.5f);

        GameObject rageUI = Make("RageUI");
        GameObject demon = Make("игрок");
        // PrintStatus finds the demon by this tag, so it must stay unique.
        demon.tag = "Player";
        demon.AddComponent<CharacterController>();
        demon.AddComponent<Animator>();
        demon.AddComponent<DemonController>().cameraTransform = mainCamera.transform;
        var rage = demon.AddComponent<RageAbility>();
        rage.maskObject = Make("маска", demon.transform);
        rage.rageIcon = Make("RageIcon", rageUI.transform);
        rage.rageCooldownText = Make("RageText", rageUI.transform).AddComponent<TextMeshProUGUI>();

        var weapon = Make("топор").AddComponent<WeaponController>();
        Make("лезвие", weapon.transform).AddComponent<Renderer>();
        weapon.baseMaterial = new Material { name = "топор0" };
        weapon.level1Material = new Material { name = "топор1" };
        weapon.level3Material = new Material { name = "топор3" };
        weapon.level4Material = new Material { name = "топор4" };

        GameObject bonfire = Make("костер", null, 0, 0, 20);
        // Five fire children, each with its own particle system, under the bonfire at z = 20.
        for (int i = 1; i <= 5; i++) Make("огонь" + i, bonfire.transform, 0, 0.5f, 20).AddComponent<ParticleSystem>();

        var lighter = Make("ItemLighter").AddComponent<ItemLighter>();
        lighter.items = new GameObject[5];
        lighter.itemParticles = new ParticleSystem[5];
        for (int i = 0; i < 5; i++)
        {
            // Relics 2 m apart at x = -4, -2, 0, 2, 4 (2i - 4); each one's particle system goes
            // into itemParticles at the same index as the relic in items.
            lighter.items[i] = Make("Реликвия" + (i + 1), lighter.transform, 2 * i - 4, 1, 22);
            lighter.itemParticles[i] = lighter.items[i].AddComponent<ParticleSystem>();
        }

        Make("GameManager").AddComponent<GameManager>();

        // The prefab stays inactive, as a prefab asset takes no part in the frame loop.
        var prefab = new GameObject("NPC");
        prefab.SetActive(false);
        prefab.AddComponent<CharacterController>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<NPCHealth>();
        // A radius of 0.1 m keeps each tourist's wander targets, and so its whole path, within 0.1
        // m of its spawn point.
        prefab.AddComponent<NPCController>().wanderRadius = 0.1f;
        var spawner = Make("NPCSpawner").AddComponent<NPCSpawner>();
        spawner.npcPrefab = prefab;
        // In the demon's reach and swing where he starts, and still after he walks 3 m and turns 45°.
        spawner.spawnPoints = new[]
        {
            Make("Точка1", spawner.transform, 1.5f, 0, 1.75f).transform,
            Make("Точка2", spawner.transform, 1.65f, 0, 1.6f).transform,
            Make("Точка3", spawner.transform, 1.75f, 0, 1.5f).transform,
        };

        var victory = Make("VictorySequence").AddComponent<VictorySequence>();
        victory.victoryCamera = victoryCamera;
        victory.mainCamera = mainCamera;
        victory.teleportPoint = Make("TeleportPoint", victory.transform, 0, 0, 14).transform;
        victory.walkTarget = Make("WalkTarget", victory.transform, 0, 0, 17).transform;
        // VictorySequence receives the bonfire's transform through the field named костер.
        victory.костер = bonfire.transform;
        victory.npcSpawner = spawner;
        victory.endTextParent = Make("EndText");
        victory.rageUIObject = rageUI;
        victory.rageAbilityScript = rage;

        var audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.footstepClip = new AudioClip("шаг", 0.3f);
        audio.attackClip = new AudioClip("удар", 0.3f);
        audio.musicClip = new AudioClip("музыка", 30f);
        // Eight phrase clips, фраза1 to фраза8, each 2.5 s long.
        audio.leshyPhrases = Enumerable.Range(1, 8).Select(i => new AudioClip("фраза" + i, 2.5f)).ToArray();

        var phraseUI = Make("PhraseUI").AddComponent<PhraseUI>();
        phraseUI.phraseText = phraseUI.gameObject.AddComponent<TextMeshProUGUI>();
        Make("SceneTransition").AddComponent<SceneTransition>();

        // Activation follows creation order, so the three cameras, made first, come before every
        // script.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    public static void Main()
    {
        // Makes interpolated numbers such as t= and alpha= print with a dot as decimal separator
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        BuildScene();
        string line;
        // Reads until end of input; each accepted line runs its frames and then prints one status
        // line.
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting drops repeated spaces, so an empty line gives no words and prints the
            // usage.
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine(Usage);
                continue;
            }
            // Once a scene load has happened the host prints its name and exits instead of
            // printing status.
            if (SceneManager.loadedScene != null)
            {
                Console.WriteLine($"Scene \"{SceneManager.loadedScene}\" loaded");
                return;
            }
            PrintStatus();
        }
    }

    static bool Run(string[] words)
    {
        // A leading run holds Shift for a movement key; with any other command it makes the line
        // invalid.
        bool run = words.Length > 0 && words[0] == "run";
        if (run) words = words.Skip(1).ToArray();
        // Duration used when no number follows: w alone walks for 1 s, which is 50 frames.
        float amount = 1f;
        // Rejects no words, more than two, or a second word that isn't a number; "run w 2" arrives
        // here as "w 2".
        if (words.Length == 0 || words.Length > 2 ||
            words.Length == 2 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out amount))
            return false;

        string command = words[0];
        if (command is "w" or "a" or "s" or "d")
        {
            // w and s drive Vertical, a and d Horizontal; w and d push +1, s and a push -1.
            string axis = command is "w" or "s" ? "Vertical" : "Horizontal";
            Input.SetAxis(axis, command is "w" or "d" ? 1f : -1f);
            Input.SetKey(KeyCode.LeftShift, run);
            Frames(amount);
            // Axes and keys keep their value until set again, so both are reset here or the demon
            // would keep moving through the next command.
            Input.SetAxis(axis, 0f);
            Input.SetKey(KeyCode.LeftShift, false);
        }
        else if (run) return false;
        else if (command == "turn" && words.Length == 2)
        {
            // The turn amount sits on Mouse X for exactly one frame and is then cleared.
            Input.SetAxis("Mouse X", amount);
            Frames(FrameLength);
            Input.SetAxis("Mouse X", 0f);
        }
        else if (command is "lmb" or "rmb" && words.Length == 1)
        {
            // lmb is button 0 and rmb button 1; a press counts as down for the next frame only, so
            // a single frame is run.
            Input.PressMouseButton(command == "lmb" ? 0 : 1);
            Frames(FrameLength);
        }
        else if (command == "wait" && words.Length == 2) Frames(amount);
        else return false;
        return true;
    }

    static void Frames(float seconds)
    {
        // The frame count is seconds / 0.02 rounded: 0.3 s gives 15 frames, while 0 or a negative
        // number gives none; the loop also stops right after the frame in which a scene load
        // happens.
        for (int i = 0; i < Math.Round(seconds / FrameLength) && SceneManager.loadedScene == null; i++)
            Engine.RunFrame(FrameLength);
    }

    static void PrintStatus()
    {
        // Needs the object tagged Player that BuildScene creates.
        Transform demon = GameObject.FindGameObjectWithTag("Player").transform;
        // Heading in degrees from the forward vector: 0 looks along +z, 90 along +x, -90 along -x.
        double facing = Math.Atan2(demon.forward.x, demon.forward.z) * 180 / Math.PI;
        // Names of every camera FindObjectsOfType returns, joined with +.
        string cameras = string.Join("+", Object.FindObjectsOfType<Camera>().Select(c => c.name));
        // The rage text is shown only while its object is active in the hierarchy; otherwise empty
        // quotes are printed.
        TextMeshProUGUI rage = Object.FindObjectOfType<RageAbility>().rageCooldownText;
        TextMeshProUGUI subtitle = PhraseUI.Instance.phraseText;
        Console.WriteLine(
            $"t={Time.time:0.00}s pos={demon.position} facing={facing:0}° camera={cameras} kills={GameManager.Instance.GetKills()} " +
            $"rage=\"{(rage.gameObject.activeInHierarchy ? rage.text : "")}\" subtitle=\"{subtitle.text}\" alpha={subtitle.color.a:0.00}");
    }
}
