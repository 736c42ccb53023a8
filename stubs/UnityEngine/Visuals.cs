// Stand-in for Unity's LineRenderer, ParticleEmitter and Projector: holders of what callers set. Nothing is drawn.

namespace UnityEngine {
	public class LineRenderer : Renderer {
		readonly Vector3[] m_positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_positions[index]; }
	}

	public class ParticleEmitter : Component {
		public bool emit { get; set; } = true;
	}

	public class Projector : Behaviour {
		public float orthographicSize { get; set; } = 10f;
	}
}
