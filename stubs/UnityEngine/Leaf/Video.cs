// Stand-in for Unity's UnityEngine.Video VideoPlayer and VideoSource: a data holder; no video is played.
namespace UnityEngine.Video
{
	public enum VideoSource
	{
		VideoClip = 0,
		Url = 1,
	}

	public sealed class VideoPlayer : Behaviour
	{
		public VideoSource source { get; set; }
		public string url { get; set; }

		public void Play()
		{
		}
	}
}
