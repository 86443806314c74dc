// Stand-in for the Vectrosity line-drawing library's VectorLine and VectorPoints (1.x API). Nothing
// is drawn: a line keeps its points array (by reference, as the scripts change it in place and draw
// again), colours, widths, texture scale, active flag, and what the last draw used, so tests can read
// them.
using UnityEngine;

public class VectorLine {
	public string name;
	/// <summary>The caller's array itself, not a copy.</summary>
	public Vector2[] points2;
	public Material material;
	public float lineWidth;
	public LineType lineType;
	public Joins joins;
	public bool smoothWidth;
	public bool active = true;
	/// <summary>The colour given last by the constructor or Vector.SetColor.</summary>
	public Color color;
	/// <summary>One colour per segment (per point for VectorPoints), copied at each set.</summary>
	public Color[] colors;
	/// <summary>One width per segment (per point for VectorPoints), copied at each set.</summary>
	public float[] widths;
	public float textureScale = 1f;
	public float textureOffset;
	/// <summary>Transform passed to the last draw (null when drawn without one).</summary>
	public Transform drawTransform;
	/// <summary>Number of Vector.DrawLine / Vector.DrawPoints calls on this line.</summary>
	public int drawCount;
	/// <summary>Copy of points2 taken at the last draw.</summary>
	public Vector2[] drawnPoints;
	public bool isDestroyed;

	public VectorLine(string name, Vector2[] points, Material material, float width)
		: this(name, points, Color.white, material, width, LineType.Continuous, Joins.None) { }
	public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
		: this(name, points, Color.white, material, width, lineType, joins) { }
	public VectorLine(string name, Vector2[] points, Color color, Material material, float width, LineType lineType)
		: this(name, points, color, material, width, lineType, Joins.None) { }

	protected VectorLine(string name, Vector2[] points, Color color, Material material, float width, LineType lineType, Joins joins) {
		this.name = name;
		points2 = points;
		this.material = material;
		lineWidth = width;
		this.lineType = lineType;
		this.joins = joins;
		this.color = color;
		colors = new Color[segmentCount];
		widths = new float[segmentCount];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = color;
			widths[i] = width;
		}
	}

	/// <summary>Segments of a continuous line join neighbouring points; a discrete line takes points
	/// in pairs; VectorPoints counts each point.</summary>
	public int segmentCount {
		get {
			int n = points2 == null ? 0 : points2.Length;
			if (this is VectorPoints) return n;
			if (lineType == LineType.Discrete) return n / 2;
			return n > 1 ? n - 1 : 0;
		}
	}
}

public class VectorPoints : VectorLine {
	public VectorPoints(string name, Vector2[] points, Material material, float width)
		: base(name, points, Color.white, material, width, LineType.Discrete, Joins.None) { }
}
