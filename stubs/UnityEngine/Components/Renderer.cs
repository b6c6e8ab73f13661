// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and LineRenderer (engine stand-in; see README): nothing is drawn; they keep their material and the values set.
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		[SerializeField] private bool m_enabled = true;
		[SerializeField] private Material m_material;

		public bool enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>This renderer's own material (a blank one is made on first use, as Unity instantiates it).</summary>
		public Material material {
			get {
				if (m_material == null) {
					m_material = new Material();
					m_material.name = gameObject.name + " (Instance)";
				}
				return m_material;
			}
			set { m_material = value; }
		}

		/// <summary>World bounds of a unit mesh at the object's position and scale.</summary>
		public Bounds bounds {
			get { return new Bounds(transform.position, transform.localScale); }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class LineRenderer : Renderer {
		[SerializeField] private List<Vector3> m_positions = new List<Vector3>();
		[SerializeField] private Color m_startColor = Color.white;
		[SerializeField] private Color m_endColor = Color.white;
		[SerializeField] private float m_startWidth = 1f;
		[SerializeField] private float m_endWidth = 1f;

		public void SetColors(Color start, Color end) {
			m_startColor = start;
			m_endColor = end;
		}

		public void SetWidth(float start, float end) {
			m_startWidth = start;
			m_endWidth = end;
		}

		public void SetVertexCount(int count) {
			if (count < 0) {
				count = 0;
			}
			while (m_positions.Count > count) {
				m_positions.RemoveAt(m_positions.Count - 1);
			}
			while (m_positions.Count < count) {
				m_positions.Add(Vector3.zero);
			}
		}

		public void SetPosition(int index, Vector3 position) {
			if (index < 0 || index >= m_positions.Count) {
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_positions[index] = position;
		}
	}
}
