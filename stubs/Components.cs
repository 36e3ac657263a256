// Stand-in for the Unity engine (not the engine): the built-in components, scenes, UI, text and input values.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Component
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Starts at 1 here, while Unity derives a camera's aspect from the screen unless it is
        /// set.
        /// </summary>
        public float aspect = 1f;

        public static Camera main
        {
            get { return Host.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - 0.5f) * 2f * orthographicSize * aspect, center.y + (position.y - 0.5f) * 2f * orthographicSize, center.z + position.z);
        }
    }

    // Blank placeholder art: a sprite is only its name.
    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class Material
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class SpriteRenderer : Component
    {
        private Material ownMaterial;
        public Sprite sprite;

        public Material material
        {
            get { return ownMaterial ??= new Material(); }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>
    /// Unity's Collider2D is abstract and has no size; here it acts as the box collider itself.
    /// </summary>
    public sealed class Collider2D : Component
    {
        public bool enabled = true;
        // The box that the overlap test uses, scaled by the object's localScale.
        public Vector2 size = new Vector2(1, 1);
    }

    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        internal double playedAt = -1;

        public void Play()
        {
            playedAt = Host.time;
        }

        /// <summary>
        /// volumeScale is ignored here; the clip is only recorded by name.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Host.sounds.Add(clip.name);
        }
    }

    public sealed class ParticleSystem : Component
    {
        public MainModule main;

        public struct MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }

    // Host: the layer collision matrix.
    public static class Physics2D
    {
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // Passing false does nothing here, while Unity then lets the two layers collide again.
            if (ignore)
            {
                Host.ignored.Add((layer1, layer2));
                Host.ignored.Add((layer2, layer1));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.scene };
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class Image : Component
    {
        public Sprite sprite;
    }

    public sealed class Slider : Component
    {
        private float current;
        public float maxValue = 1f;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, 0f, maxValue); }
        }
    }
}

namespace TMPro
{
    public sealed class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    public sealed class InputValue
    {
        private readonly object value;

        // Host: the value an action sends, a Vector2 for Move and 1 or 0 for Fire.
        public InputValue(object value)
        {
            this.value = value;
        }

        public bool isPressed
        {
            get { return value is float f && f >= 0.5f; }
        }

        public T Get<T>()
        {
            return (T)value;
        }
    }
}
