// Stand-in for the engine's rendering, audio and UI types (UnityEngine, UnityEngine.UI, TMPro): state only, since there is no renderer and no sound device.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;
    }

    /// <summary>
    /// Editor-only: draws nothing.
    /// </summary>
    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>A blank named placeholder.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    /// <summary>A blank named placeholder.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class Material
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => properties.TryGetValue(name, out object value) ? (float)value : 0f;
        public void SetVector(string name, Vector4 value) => properties[name] = value;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        private Material instance;

        /// <summary>The first read gives this renderer its own copy.</summary>
        public Material material => instance ??= new Material();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        private void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play() => isPlaying = clip;

        /// <summary>There is no sound device, so a one-shot is not heard.</summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
        public void SetText(string sourceText) => text = sourceText;
    }
}
