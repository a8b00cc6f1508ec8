// Stand-in for Unity's rendering, sound and particles, not Unity: they hold state only; nothing is drawn or heard.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material()
        {
        }

        /// <summary>
        /// Only the name and main texture carry over; Unity's copy constructor copies all of the
        /// source material's properties.
        /// </summary>
        public Material(Material source)
        {
            name = source?.name;
            mainTexture = source?.mainTexture;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        private bool _playing;
        private double _start, _pausedAt = -1;

        /// <summary>
        /// False once a clip that does not loop has played its length.
        /// </summary>
        public bool isPlaying => _playing && clip != null && (loop || Engine.Now - _start < clip.length);

        public void Play()
        {
            _start = Engine.Now - (_pausedAt >= 0 ? _pausedAt : 0);
            _pausedAt = -1;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
            _pausedAt = -1;
        }

        public void Pause()
        {
            if (isPlaying) _pausedAt = Engine.Now - _start;
            _playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        private bool _playing = true, _paused;
        internal Color StartColor = Color.white;
        internal bool Emitting = true;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => _playing;
        public bool isStopped => !_playing && !_paused;
        public bool isPaused => _paused;

        public void Play(bool withChildren = true)
        {
            foreach (var system in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                system._playing = true;
                system._paused = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                system._playing = system._paused = false;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            public MainModule(ParticleSystem system) => _system = system;

            public Color startColor { get => _system.StartColor; set => _system.StartColor = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            public EmissionModule(ParticleSystem system) => _system = system;

            public bool enabled { get => _system.Emitting; set => _system.Emitting = value; }
        }
    }

    public class ParticleSystemRenderer : Component
    {
        public Material sharedMaterial;
        private bool _ownMaterial;

        /// <summary>
        /// This renderer's own copy of the shared material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                // The copy keeps the source's name as it is; Unity appends " (Instance)" to the
                // name of a material copied this way.
                if (!_ownMaterial) sharedMaterial = new Material(sharedMaterial);
                _ownMaterial = true;
                return sharedMaterial;
            }
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        /// <summary>
        /// Linear between the keys, held beyond the first and the last.
        /// </summary>
        public float Evaluate(float time)
        {
            // With no keys this throws on keys[0], unlike Unity, which gives 0 for an empty curve.
            if (time <= keys[0].time) return keys[0].value;
            for (var i = 1; i < keys.Length; i++)
            {
                if (time > keys[i].time) continue;
                var previous = keys[i - 1];
                // Straight-line blend only; Unity follows each key's tangents, which its
                // two-argument Keyframe sets to zero, so Unity eases into and out of each key
                // where this draws a straight segment.
                return previous.value + (keys[i].value - previous.value) * (time - previous.time) / (keys[i].time - previous.time);
            }
            return keys[keys.Length - 1].value;
        }
    }
}
