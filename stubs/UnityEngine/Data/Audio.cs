// Stands in for Unity's audio: AudioSource keeps its state and remembers the last one-shot clip; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return playing; } }
        // not in Unity: the clip of the last PlayOneShot, for tests
        public AudioClip lastOneShot { get; private set; }

        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            lastOneShot = clip;
        }
    }
}
