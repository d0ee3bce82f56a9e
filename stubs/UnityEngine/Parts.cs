// Stand-in for the Unity engine: renderers, sound, animation and UI parts, with only the members
// that the game's scripts and the example call. Nothing is drawn; a played clip prints its name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public bool enabled = true;
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.GetValueOrDefault(name);
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count)
        {
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float spatialBlend;
        public bool playOnAwake = true;
        public float pitch = 1;
        public float volume = 1;
        private float playedAt = -1;

        /// <summary>
        /// A looping clip plays until Stop; any other until its length has passed.
        /// </summary>
        public bool isPlaying => clip != null && playedAt >= 0 && (loop || Time.time < playedAt + clip.length);

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playedAt = Time.time;
            Console.WriteLine("(sound: " + clip.name + ")");
        }

        public void Stop()
        {
            playedAt = -1;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }
}
