// Plain stand-in for the Unity engine (no rendering, physics or sound output): the built-in
// components the game's scripts use, with only the members they call. An AudioSource prints each
// clip it starts, in place of the speaker.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class AudioListener : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; }

        /// <summary>For the host: a silent clip of the given length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        readonly List<float> oneShotsLeft = new List<float>();
        bool playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;

        public bool isPlaying => playing || oneShotsLeft.Count > 0;
        /// <summary>Position in seconds of the clip started by Play; back at 0 once it has finished.</summary>
        public float time { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            time = 0f;
            Sound(clip, volume);
        }

        public void Stop()
        {
            playing = false;
            oneShotsLeft.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotsLeft.Add(clip.length);
            Sound(clip, volume * volumeScale);
        }

        static void Sound(AudioClip clip, float volume) => Console.WriteLine(FormattableString.Invariant($"♪ {clip.name} ({volume:0.##})"));

        internal void Advance(float deltaTime)
        {
            if (playing && (time += deltaTime) >= clip.length)
            {
                if (loop) time -= clip.length;
                else
                {
                    playing = false;
                    time = 0f;
                }
            }
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
                if ((oneShotsLeft[i] -= deltaTime) <= 0f) oneShotsLeft.RemoveAt(i);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void CrossFade(string stateName, float normalizedTransitionDuration) { }
    }

    /// <summary>Moves without colliders.</summary>
    public class CharacterController : Component
    {
        public void Move(Vector3 motion) => transform.position = transform.position + motion;
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class CanvasScaler : Behaviour { }

    public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string requested;

        /// <summary>For the host: the name or index of the last scene loaded, or null.</summary>
        public static string loadedScene { get; internal set; }

        // The load happens at the end of the frame, destroying what DontDestroyOnLoad didn't keep.
        public static void LoadScene(string sceneName) => requested = sceneName;
        public static void LoadScene(int sceneBuildIndex) => requested = sceneBuildIndex.ToString();
    }
}

namespace UnityEngine.InputSystem
{
    // RageAbility imports this namespace but reads the old Input class.
    internal static class Namespace { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
