// Stand-in for NGUI's UIWidget (plug-in stand-in; see README).
using System;
using UnityEngine;

// A drawable rectangle: colour/alpha, size (centred on the object), a material and the draw
// call of the panel that draws it (given once the widget has been live for a frame).
public class UIWidget : UIRect {
	[SerializeField] protected Color m_color = Color.white;
	[SerializeField] protected int m_width = 100;
	[SerializeField] protected int m_height = 100;
	[NonSerialized] protected Material m_material;

	[NonSerialized] public UIDrawCall drawCall;

	public Color color {
		get { return m_color; }
		set { m_color = value; }
	}

	public override float alpha {
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	public int width {
		get { return m_width; }
		set { m_width = value; }
	}

	public int height {
		get { return m_height; }
		set { m_height = value; }
	}

	public virtual Material material {
		get {
			if (m_material == null) {
				m_material = UIDrawCall.NewMaterial(GetType().Name);
			}
			return m_material;
		}
		set { m_material = value; }
	}

	public virtual Texture mainTexture {
		get { return m_material != null ? m_material.mainTexture : null; }
		set { material.mainTexture = value; }
	}

	// (left, bottom, right, top) in the widget's local space; the pivot is the centre.
	public virtual Vector4 drawingDimensions {
		get {
			float halfW = m_width * 0.5f;
			float halfH = m_height * 0.5f;
			return new Vector4(-halfW, -halfH, halfW, halfH);
		}
	}

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}

	// The panel that draws this widget: the nearest one above it (made on the top object if none).
	public UIPanel panel {
		get {
			UIPanel p = GetComponentInParent<UIPanel>();
			if (p == null) {
				Transform top = transform;
				while (top.parent != null) {
					top = top.parent;
				}
				p = top.gameObject.AddComponent<UIPanel>();
			}
			return p;
		}
	}

	// A copy (Instantiate) or a re-enabled widget takes its panel's draw call again.
	protected virtual void OnEnable() {
		drawCall = null;
	}

	protected virtual void LateUpdate() {
		if (drawCall == null) {
			drawCall = panel.drawCall;
		}
	}
}
