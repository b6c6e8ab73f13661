// Stand-in for Unity's UnityEngine.Material (engine stand-in; see README): no shader runs; it keeps the values set.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private int m_renderQueue = 2000;
		private Texture m_mainTexture;
		private Color m_color = Color.white;

		/// <summary>A blank material (Unity makes one from a shader; there are no shaders here).</summary>
		public Material() {
		}

		public int renderQueue {
			get { return m_renderQueue; }
			set { m_renderQueue = value; }
		}

		public Texture mainTexture {
			get { return m_mainTexture; }
			set { m_mainTexture = value; }
		}

		public Color color {
			get { return m_color; }
			set { m_color = value; }
		}

		public void SetFloat(string name, float value) {
			m_floats[name] = value;
		}
	}
}
