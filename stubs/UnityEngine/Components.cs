// Stand-in for the Unity engine (UnityEngine): cameras, audio, the animator, sprites and RectTransform.
// Nothing is drawn, animated or heard: AudioSource.Play prints "[sound] <clip>" while a listener is on.

namespace UnityEngine
{
	public class Camera : Behaviour { }
	public class AudioListener : Behaviour { }
	public class AudioClip : Object { }
	public class Sprite : Object { }

	public class RectTransform : Component
	{
		public Rect rect;
	}

	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get { return false; } }

		public void Play()
		{
			if (!isActiveAndEnabled) return;
			foreach (var c in Engine.components)
				if (c is AudioListener l && !l.destroyed && l.isActiveAndEnabled)
				{
					System.Console.WriteLine("[sound] " + (clip == null ? "(none)" : clip.name));
					return;
				}
		}
	}
}
