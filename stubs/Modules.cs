// A plain stand-in for Unity's modules, TextMeshPro and Cinemachine, not the real thing: maths,
// input, camera, 2D physics, animation events, sound, UI and scene loading, with only the members
// that the scripts and the example call. What a player would see or hear is printed as it changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 left => new Vector2(-1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 toTarget = target - current;
            return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
        }

        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Drops z and normalizes in 2D, unlike Unity's Vector3.normalized, which keeps all three
        /// components.
        /// </summary>
        public Vector3 normalized => ((Vector2)this).normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => ((Vector2)this).ToString();
    }

    // A 2D game turns only about z, so the z angle is all it holds.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    // Seeded, so runs repeat.
    public static class Random
    {
        static System.Random random = new System.Random(1);

        /// <summary>
        /// max is never returned here, whereas Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Every frame is one fixed step of 0.02 s of game time, scaled.
    public static class Time
    {
        public static float time;
        public static float timeScale = 1;

        public static float deltaTime => 0.02f * timeScale;
    }

    public enum KeyCode { W, A, S, D, Space, Alpha1, Alpha2, Alpha3, Mouse0, Mouse1 }

    // The example sets what is held each frame.
    public static class Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> last = new HashSet<KeyCode>();
        public static float scroll;
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// Every axis but the scroll wheel reads 0 here, whereas Unity smooths Horizontal and
        /// Vertical from the keys.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0;

        /// <summary>
        /// Any name other than Horizontal reads W and S here, whereas Unity throws for an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);

        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Orthographic, size 5, on a 1920x1080 screen: 108 pixels a unit.
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3((position.x - 960) / 108, (position.y - 540) / 108, position.z);
    }

    public class Rigidbody2D : Component
    {
        internal const float step = 0.02f;
        public Vector2 velocity;

        // A force on a mass of 1 over one physics step.
        public void AddForce(Vector2 force) => velocity += force * step;
    }

    // A circle.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public class Animator : Behaviour
    {
        // The clips' events: a trigger, or "" for the entry state, mapped to the method that runs
        // on this object one frame later.
        public Dictionary<string, string> events = new Dictionary<string, string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        void Start() => Play("");

        public void SetBool(string name, bool value)
        {
            bools.TryGetValue(name, out bool old);
            Engine.Change(ref old, value, gameObject.name + " " + name + " " + value);
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            Engine.Show(gameObject.name + " trigger " + name);
            Play(name);
        }

        void Play(string state)
        {
            if (events.TryGetValue(state, out string method))
            {
                Engine.events.Add((Engine.frame + 1, gameObject, method));
            }
        }
    }

    public class AudioClip(string name) : Object(name);

    public class Sprite(string name) : Object(name);

    public class Texture2D(string name) : Object(name);

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Engine.Show("sound " + clip?.name);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Engine.Show("cursor " + texture?.name + " " + cursorMode);
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Show("quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        static string last;

        /// <summary>
        /// A message equal to the previous one is not printed again, whereas Unity logs every call.
        /// </summary>
        public static void Log(object message) => Engine.Change(ref last, message.ToString(), "log " + message);
    }

    public class HeaderAttribute(string header) : Attribute;

    public class SerializeField : Attribute;

    public struct LayerMask;
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        Sprite shown;

        public Sprite sprite
        {
            get => shown;
            set => Engine.Change(ref shown, value, gameObject.name + " sprite " + value?.name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.scene;

        public static void LoadScene(int sceneBuildIndex) => Engine.next = sceneBuildIndex;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Component
    {
        string shown;

        public string text
        {
            get => shown;
            set => Engine.Change(ref shown, value, gameObject.name + " " + value);
        }
    }
}

namespace Cinemachine
{
    using UnityEngine;

    public class CinemachineVirtualCamera : Component
    {
        /// <summary>
        /// The noise is looked up on this same object here, whereas Cinemachine keeps it on a
        /// hidden child of the virtual camera.
        /// </summary>
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : Component
    {
        float gain;

        public float m_AmplitudeGain
        {
            get => gain;
            set => Engine.Change(ref gain, value, "camera shake " + value);
        }
    }
}
