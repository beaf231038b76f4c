// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// AudioClip (a blank placeholder with a name and a length) and AudioSource (plays on the unscaled clock).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float mLength;
		public AudioClip(string name, float length) { this.name = name; mLength = length; }
		public float length { get { return mLength; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop, playOnAwake = true;
		bool playing;
		double start;

		double Elapsed { get { return Engine.realtime - start; } }
		public bool isPlaying { get { return playing && live && (object)clip != null && (loop || Elapsed < clip.length); } }
		public float time
		{
			get { return isPlaying ? (float)(clip.length > 0 ? Elapsed % clip.length : 0) : 0; }
			set { start = Engine.realtime - value; }
		}
		public void Play() { playing = true; start = Engine.realtime; }
		public void Stop() { playing = false; }

		internal override void Live(bool on)
		{
			if (!on) playing = false;
			else if (playOnAwake && (object)clip != null) Play();
		}
	}
}
