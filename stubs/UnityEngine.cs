// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the members that the game's scripts call,
// with a screen and a speaker that print and hold values instead of drawing and sounding.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class SpaceAttribute : Attribute { }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are ignored here; Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            // Here every object gets a RectTransform, where Unity gives a new GameObject a plain
            // Transform.
            transform = AddComponent<RectTransform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // Unity calls Awake inside AddComponent when the object is active; here Awake waits
            // for the next Engine.RunFrame.
            if (component is MonoBehaviour behaviour)
                Engine.Register(behaviour);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(routine);

        public void StopCoroutine(Coroutine routine) => Engine.Stop(routine);
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;

        internal Coroutine(IEnumerator routine) => this.routine = routine;
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Unlike Unity, the previous parent keeps this child in its list, and a null parent throws
        /// instead of moving it to the root.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 offsetMin;
        public Rect rect;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class RectOffset
    {
        public int bottom;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class CanvasRenderer : Component
    {
        // The stand-in draws every element untinted.
        public Color GetColor() => Color.white;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);

        // Equal when the colours differ by no more than rounding
        public static bool operator ==(Color x, Color y)
            => (x.r - y.r) * (x.r - y.r) + (x.g - y.g) * (x.g - y.g) + (x.b - y.b) * (x.b - y.b) + (x.a - y.a) * (x.a - y.a) < 1e-10f;

        public static bool operator !=(Color x, Color y) => !(x == y);

        public static Color Lerp(Color x, Color y, float t)
            => new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));

        public override bool Equals(object other) => other is Color color && this == color;

        /// <summary>
        /// Every colour hashes to 0 here, whereas Unity's hash depends on the channels.
        /// </summary>
        public override int GetHashCode() => 0;

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public static class Mathf
    {
        public static float Clamp01(float t) => Math.Clamp(t, 0f, 1f);

        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);

        public static float Lerp(float from, float to, float t) => from + (to - from) * Clamp01(t);

        public static float InverseLerp(float from, float to, float value) => from == to ? 0f : Clamp01((value - from) / (to - from));

        public static float SmoothStep(float from, float to, float t) => Lerp(from, to, Clamp01(t) * Clamp01(t) * (3f - 2f * Clamp01(t)));

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Abs(float f) => Math.Abs(f);

        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    // The stand-in's display: it offers three resolutions and starts fullscreen at the largest.
    public static class Screen
    {
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };
        public static bool fullScreen { get; set; } = true;
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The size changes at once here; Unity applies a resolution switch only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class AudioClip : Object { }

    // The stand-in's speaker prints each sound that it plays.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;

        // Nothing that the stand-in plays lasts, so there is nothing to stop.
        public void Stop() { }

        public void PlayOneShot(AudioClip clip) => Console.WriteLine(mute ? $"♪ {clip.name} (muted)" : $"♪ {clip.name} at volume {volume:0.##}");
    }
}
