// Stand-in for the Unity engine (UnityEngine), plain: cameras, lights, renderers, materials,
// textures, sprites, render and lightmap settings, the Animator, audio and gizmos. Nothing is drawn
// or heard: each holds the values the game sets, so that they can be read back. Cameras project
// with a real perspective so that screen and world points convert.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityHost;

namespace UnityEngine
{
    /// <summary>
    /// Each class stores what the game sets and hands it back. Renderer, Animator and AudioSource
    /// override Cloned, so that a copy made by Instantiate shares no material instance, parameter
    /// table, trigger list or played list with its original.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main => Engine.cameras.FirstOrDefault(c => c.Running && c.tag == "MainCamera");

        float Tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(v.z) < 1e-5f ? 1e-5f : v.z;
            float nx = v.x / (depth * Tan * Aspect), ny = v.y / (depth * Tan);
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            var v = new Vector3(nx * position.z * Tan * Aspect, ny * position.z * Tan, position.z);
            return transform.position + transform.rotation * v;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material() { }
        public Material(string name) { this.name = name; }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material instance;
        public Material material
        {
            // The instance is a new, empty Material named after the renderer, whereas Unity copies
            // the shared material and names the copy after that material.
            get => instance ?? (instance = new Material(name + " (Instance)"));
            set => instance = value;
        }
        public Material[] materials => new[] { material };
        internal override void Cloned() => instance = null;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Texture2D : Object
    {
        /// <summary>
        /// Width and height are dropped here, unlike Unity's texture, which keeps them.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class LightmapData
    {
        public Texture2D lightmapFar;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor = Color.white;
        public static Color fogColor = Color.white;
        public static float fogDensity = 0.01f;
        public static bool fog = true;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        internal List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        internal override void Cloned()
        {
            floats = new Dictionary<string, float>(floats);
            triggers = new List<string>();
        }
    }

    public class AnimationCurve { }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        float vol = 1f;
        public AudioClip clip;
        public float pitch = 1f;
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }
        /// <summary>Every clip played through PlayOneShot or Play, in order (the host's ears).</summary>
        internal List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null) played.Add(clip);
        }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        internal override void Cloned() => played = new List<AudioClip>();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
