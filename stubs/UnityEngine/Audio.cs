// Stand-in for the game engine's audio API: nothing is heard; what was played is kept for the host to check.
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		public AudioClip() { }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool playOnAwake = true, loop;
		[NonSerialized] bool m_Playing;
		[NonSerialized] AudioClip m_LastClip;
		[NonSerialized] float m_LastVolume;

		public bool isPlaying { get { return m_Playing; } }
		/// <summary>The clip and volume scale of the last PlayOneShot on this source.</summary>
		public AudioClip lastPlayedClip { get { return m_LastClip; } }
		public float lastPlayedVolume { get { return m_LastVolume; } }
		/// <summary>The clip, position and volume of the last PlayClipAtPoint.</summary>
		public static AudioClip lastClipAtPoint { get; private set; }
		public static Vector3 lastClipAtPointPosition { get; private set; }
		public static float lastClipAtPointVolume { get; private set; }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { m_LastClip = clip; m_LastVolume = volumeScale; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) {
			lastClipAtPoint = clip; lastClipAtPointPosition = position; lastClipAtPointVolume = volume;
		}

		internal static void ResetStatics() { lastClipAtPoint = null; lastClipAtPointPosition = Vector3.zero; lastClipAtPointVolume = 0f; }
	}
}
