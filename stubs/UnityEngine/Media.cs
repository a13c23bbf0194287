// Stand-in for Unity's engine: rendering, animation, sound and timelines are not rebuilt. A renderer
// holds its sprite and colour, an Animator records the parameters it is given, an AudioSource records
// what it plays and for how long, and a PlayableDirector plays for its duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) => parameters[name] = true;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Playing until the clip's length has passed, unless it loops; sound plays in real time.
        public bool isPlaying => playing && clip != null && (loop || Engine.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                playing = true;
                startedAt = Engine.unscaledTime;
            }
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        internal override void OnEngineDisable() => playing = false;
    }
}

namespace UnityEngine.Playables
{
    public sealed class PlayableDirector : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public double duration { get; set; }

        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            playing = true;
            startedAt = Engine.time;
        }

        internal override void Tick()
        {
            if (playing && Engine.time - startedAt >= duration)
            {
                playing = false;
                stopped?.Invoke(this);
            }
        }
    }
}
