// Stand-in for Unity's built-in components and assets (nothing is drawn or heard): Sprite, Texture2D,
// SpriteRenderer, Camera, Canvas, RectTransformUtility, ParticleSystem, AudioClip and AudioSource (state only),
// and Animator, which keeps the state, parameters and normalized time that the game sets and, for a clip that the
// scene declares with its length and end event, calls that method when the clip ends.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public class ParticleSystem : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length = 0) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        bool playing;
        float end;
        /// <summary>A looping source plays until stopped; another one until its clip's length has passed.</summary>
        public bool isPlaying => playing && (loop || Time.time < end);
        /// <summary>The last clip played as a one-shot (there is no sound device: this is its only trace).</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() => PlayDelayed(0);
        public void PlayDelayed(float delay) { playing = true; end = Time.time + delay + (clip != null ? clip.length : 0); }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => lastOneShot = clip;
    }

    public class AudioListener : Behaviour { }

    [System.Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, linear between them (Unity's tangents are not kept).</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class Animator : Behaviour
    {
        [System.Serializable]
        public class Clip { public string state; public float length; public string endEvent; }

        /// <summary>Clips declared by the scene: a state, its length in seconds, and the method its end event calls.</summary>
        public List<Clip> clips = new List<Clip>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public string state { get; private set; }
        public float normalizedTime { get; private set; }
        Clip playing;

        /// <summary>The state that plays whenever the Animator is enabled (Unity's default state), if declared.</summary>
        public string defaultState;

        public void DeclareClip(string state, float length, string endEvent = null, bool isDefault = false)
        {
            clips.Add(new Clip { state = state, length = length, endEvent = endEvent });
            if (isDefault) defaultState = state;
        }

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(defaultState)) Play(defaultState);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
            playing = clips.Find(c => c.state == stateName);
        }

        void Update()
        {
            if (playing == null) return;
            normalizedTime += Time.deltaTime * speed / Mathf.Max(playing.length, 0.0001f);
            if (normalizedTime < 1) return;
            var ended = playing;
            playing = null;
            if (!string.IsNullOrEmpty(ended.endEvent)) gameObject.SendMessage(ended.endEvent);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }
}
