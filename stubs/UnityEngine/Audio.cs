// Stand-in for the audio of the Unity engine (UnityEngine): clips are named placeholders and an
// AudioSource records what it played instead of sounding it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        [System.NonSerialized] bool playing;

        /// <summary>The names of the clips played, in order, each with the volume it was played at.</summary>
        [System.NonSerialized] public readonly List<string> played = new List<string>();

        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
            if (clip != null)
                played.Add(clip.name);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                played.Add(oneShot.name);
        }
    }
}
