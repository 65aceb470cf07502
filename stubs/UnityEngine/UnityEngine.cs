// A stand-in for the Unity engine, not the engine: only what src/ calls, plus the few members a host
// needs to drive the scripts (marked "Host:"). No audio output, no animation, no scenes, no editor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>The first component of type T, or null when the object has none.</summary>
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>Calls methodName, private ones too, with the parameters on each enabled Behaviour while the
        /// object is active. Host: sends Awake, Start, Update and OnDestroy; AudioSource: OnAudioFilterRead.</summary>
        public void SendMessage(string methodName, params object[] parameters)
        {
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToList())
            {
                if (activeSelf && behaviour.enabled)
                {
                    behaviour.GetType()
                        .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?.Invoke(behaviour, parameters);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>Seconds since start. Host: the setter moves the clock on.</summary>
        public static float time { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => MathF.Sqrt(f);

        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>A value from min to max, both included.</summary>
        public static float Range(float min, float max) =>
            min + (max - min) * (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1));

        /// <summary>A value from min, included, to max, excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    /// <summary>Mono sound: one sample a frame.</summary>
    public class AudioClip : Object
    {
        internal float[] data;

        public int frequency { get; private set; }

        public int samples => data.Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, data = new float[lengthSamples], frequency = frequency };

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples, data.Length);
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        private float startTime = float.PositiveInfinity;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float pitch { get; set; } = 1f;

        public void PlayDelayed(float delay)
        {
            startTime = Time.time + delay;
        }

        /// <summary>The last samples.Length samples of the clip played up to Time.time, passed through the
        /// OnAudioFilterRead of the object's scripts; zeros where nothing plays.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples);
            if (clip == null || mute || Time.time < startTime)
                return;
            long position = (long)((Time.time - startTime) * clip.frequency);
            for (int i = 0; i < samples.Length; i++)
            {
                long played = position - samples.Length + i;
                if (played >= 0 && (loop || played < clip.samples))
                    samples[i] = clip.data[played % clip.samples];
            }
            gameObject.SendMessage("OnAudioFilterRead", samples, 1);
        }

        /// <summary>There is no speaker: logs what would be heard.</summary>
        public void PlayOneShot(AudioClip clip) => Debug.Log($"{gameObject.name} plays {clip.name}");
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        /// <summary>The named bool, false when never set.</summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        /// <summary>There is no animation: logs the state that would play.</summary>
        public void Play(string stateName) => Debug.Log($"{gameObject.name} plays animation {stateName}");
    }

    public static class Microphone
    {
        /// <summary>One stand-in device at first. Host: a host or test may set it.</summary>
        public static string[] devices { get; set; } = { "Stand-in Microphone" };

        /// <summary>A new clip that stands for what the device records; a host writes the sound that reaches
        /// the microphone into it with SetData.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) =>
            AudioClip.Create(deviceName, lengthSec * frequency, 1, frequency, false);

        public static void End(string deviceName) => Debug.Log($"{deviceName} stopped recording.");
    }
}
