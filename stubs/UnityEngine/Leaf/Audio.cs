// Stand-in for Unity's AudioClip, AudioSource and AudioListener: plain data holders, no sound is played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A blank clip lasts one second (the sound files are not available).
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;

		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void Stop()
		{
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}
