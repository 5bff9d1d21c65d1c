// Stand-in for Unity's AudioSource and AudioClip: keeps state, plays no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Makes a blank clip of that name; missing sounds are blank placeholders.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
