// Stand-in for the game engine's particle system: only whether it is playing.
using System;

namespace UnityEngine {
	public class ParticleSystem : Component {
		[NonSerialized] bool m_Playing;
		public bool isPlaying { get { return m_Playing; } }
		public void Play(bool withChildren = true) { m_Playing = true; }
		public void Stop(bool withChildren = true) { m_Playing = false; }
	}
}
