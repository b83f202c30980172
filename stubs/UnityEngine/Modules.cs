// Stands in for Unity's modules (not Unity): rendering, sound, physics 2D, UI, scenes, settings and the Android ad bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    public class AudioClip : Object
    {
    }

    // There is no sound device: Play and Stop write a line naming the clip.
    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            Console.WriteLine("sound stopped: " + clip.name);
        }
    }

    // Stands in for the Android bridge and the ad plug-in behind it: it shows no ad and writes a line naming the call.
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("ad plug-in: " + className + "." + methodName);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public bool simulated = true;
        public float gravityScale = 1;
        internal float angularVelocity;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = (Vector3)velocity + force;
        }

        // Taken as an impulse of radians per second.
        public void AddTorque(float torque)
        {
            angularVelocity += torque * 180 / MathF.PI;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    // An axis-aligned box around its object's position.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return MathF.Abs(a.x - b.x) * 2 < size.x + other.size.x && MathF.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes' builders, registered by the start; a load runs one at the end of the frame.
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }
    }
}
