// Stand-in for Unity's plain components: audio (AudioSource, AudioClip, AudioListener), Camera,
// Light, the renderers, Sprite, the UI (Text, Image with its CanvasRenderer fade, Button) and the
// NavMeshAgent that moves straight to its destination.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays no sound and draws nothing: these components only keep their fields, play timing and
    /// alpha fades, and the agent moves its transform directly.
    /// </summary>
    public class AudioClip : Object
    {
        public float length = 1f;
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake, mute;
        float endsAt = -1;
        /// <summary>How often Play and PlayOneShot were called; what the stand-in "hears".</summary>
        public int playCount;
        public bool isPlaying => enabled && (loop && endsAt >= 0 || Time.time < endsAt);
        public void Play() { playCount++; endsAt = Time.time + (clip != null ? clip.length : 0f); }
        public void PlayOneShot(AudioClip c) { playCount++; endsAt = Math.Max(endsAt, Time.time + (c != null ? c.length : 0f)); }
        /// <summary>
        /// volumeScale is ignored here, unlike Unity, where it scales the one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
        public void Stop() => endsAt = -1;
    }

    public class AudioListener : Behaviour { }
    /// <summary>
    /// Unlike Unity, which returns the first enabled camera tagged MainCamera, this returns any
    /// Camera found.
    /// </summary>
    public class Camera : Behaviour { public float fieldOfView = 60f; public static Camera main => Object.FindObjectOfType<Camera>(); }
    public class Light : Behaviour { public float intensity = 1f; }
    public class Renderer : Component { public bool enabled = true; }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class ParticleSystem : Component { }
    public class Sprite : Object { public static Sprite Create(string name) => new Sprite { name = name }; }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        float alpha = 1f, from, to, start, duration;
        bool fading, unscaled;
        float Now => unscaled ? Time.realtimeSinceStartup : Time.time;
        public void SetAlpha(float a) { alpha = a; fading = false; }
        public float GetAlpha()
        {
            if (!fading) return alpha;
            float t = duration <= 0 ? 1 : Mathf.Clamp01((Now - start) / duration);
            alpha = from + (to - from) * t;
            if (t >= 1) fading = false;
            return alpha;
        }
        internal void Fade(float target, float d, bool ignoreTimeScale)
        {
            from = GetAlpha(); to = target; duration = d; unscaled = ignoreTimeScale; start = Now; fading = true;
        }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        CanvasRenderer cr;
        public CanvasRenderer canvasRenderer => cr ??= new CanvasRenderer();
        internal override void OnCloned() => cr = null;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration, ignoreTimeScale);
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : Events.UnityEvent { }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight towards its destination at speed, stopping within stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// angularSpeed and acceleration are unused: unlike Unity, the agent moves in a straight
        /// line at full speed, ignoring obstacles, and turns at once.
        /// </summary>
        public float speed = 3.5f, stoppingDistance, angularSpeed = 120f, acceleration = 8f;
        public bool isStopped, updateRotation = true;
        Vector3 dest;
        bool hasDest;
        public Vector3 velocity { get; private set; }
        public Vector3 desiredVelocity => velocity;
        public bool hasPath => hasDest;
        public bool pathPending => false;
        public Vector3 destination { get => hasDest ? dest : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasDest ? Vector3.Distance(Flat(transform.position), Flat(dest)) : 0f;
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Engine.Error("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            dest = target; hasDest = true; return true;
        }
        public void ResetPath() => hasDest = false;
        public void Warp(Vector3 p) { transform.position = p; }
        internal void Tick(float dt)
        {
            velocity = Vector3.zero;
            if (!hasDest || isStopped || speed <= 0) return;
            Vector3 d = Flat(dest) - Flat(transform.position);
            float dist = d.magnitude;
            if (dist <= Math.Max(stoppingDistance, 0.01f)) return;
            float step = Math.Min(speed * dt, dist - stoppingDistance);
            if (step <= 0) return;
            velocity = d / dist * speed;
            transform.position += d / dist * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(d);
        }
    }
}
