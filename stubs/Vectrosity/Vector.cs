// Stand-in for the Vectrosity line-drawing library's static Vector class (1.x API). There is no
// renderer: the camera calls pick or make the camera lines would draw with, the Set calls store on the
// line what they are given, draws are counted and recorded on the line, and MakeCircleInLine /
// MakeSplineInLine write real circle and Catmull-Rom spline points into the line's points array.
using System;
using UnityEngine;

public static class Vector {
	static Camera cam;
	static Camera ownCam;

	/// <summary>Uses the stand-in's own vector camera, made on first use (again if destroyed).</summary>
	public static Camera SetCamera() {
		if (ownCam == null) {
			ownCam = new GameObject("VectorCam").AddComponent<Camera>();
			Camera main = Camera.main;
			if (main != null) ownCam.depth = main.depth + 1f;
		}
		cam = ownCam;
		return cam;
	}

	public static void SetCamera(Camera camera) {
		cam = camera;
	}

	public static Camera GetCamera() {
		return cam;
	}

	public static void DrawLine(VectorLine line) {
		Draw(line, null);
	}

	public static void DrawLine(VectorLine line, Transform transform) {
		Draw(line, transform);
	}

	public static void DrawPoints(VectorPoints points, Transform transform) {
		Draw(points, transform);
	}

	static void Draw(VectorLine line, Transform transform) {
		line.drawTransform = transform;
		line.drawCount++;
		Vector2[] p = line.points2;
		if (line.drawnPoints == null || line.drawnPoints.Length != p.Length) line.drawnPoints = new Vector2[p.Length];
		Array.Copy(p, line.drawnPoints, p.Length);
	}

	public static void DestroyLine(ref VectorLine line) {
		if (line != null) line.isDestroyed = true;
		line = null;
	}

	public static void DestroyLine(ref VectorPoints points) {
		if (points != null) points.isDestroyed = true;
		points = null;
	}

	public static void Active(VectorLine line, bool active) {
		line.active = active;
	}

	public static void SetColor(VectorLine line, Color color) {
		line.color = color;
		Color[] c = new Color[line.segmentCount];
		for (int i = 0; i < c.Length; i++) c[i] = color;
		line.colors = c;
	}

	public static void SetColors(VectorLine line, Color[] colors) {
		if (colors.Length != line.segmentCount) {
			Debug.LogError("Vector.SetColors: " + line.name + " needs " + line.segmentCount + " colors, got " + colors.Length);
			return;
		}
		line.colors = (Color[])colors.Clone();
	}

	public static void SetWidths(VectorLine line, float[] widths) {
		if (widths.Length != line.segmentCount) {
			Debug.LogError("Vector.SetWidths: " + line.name + " needs " + line.segmentCount + " widths, got " + widths.Length);
			return;
		}
		line.widths = (float[])widths.Clone();
	}

	public static void SetTextureScale(VectorLine line, float scale, float offset) {
		line.textureScale = scale;
		line.textureOffset = offset;
	}

	/// <summary>Fills the whole points array with a circle, starting on the +x side and going
	/// counter-clockwise. A continuous line's last point repeats its first to close the circle; a
	/// discrete line gets one pair per segment; VectorPoints get evenly spaced points.</summary>
	public static void MakeCircleInLine(VectorLine line, Vector2 origin, float radius) {
		Vector2[] p = line.points2;
		int segments = line.segmentCount;
		if (segments < 1) {
			Debug.LogError("Vector.MakeCircleInLine: " + line.name + " has too few points");
			return;
		}
		float step = 2f * Mathf.PI / segments;
		if (line is VectorPoints || line.lineType == LineType.Continuous) {
			int count = line is VectorPoints ? segments : segments + 1;
			for (int i = 0; i < count; i++) p[i] = CirclePoint(origin, radius, i == segments ? 0f : i * step);
		} else {
			for (int i = 0; i < segments; i++) {
				p[2 * i] = CirclePoint(origin, radius, i * step);
				p[2 * i + 1] = CirclePoint(origin, radius, i + 1 == segments ? 0f : (i + 1) * step);
			}
		}
	}

	static Vector2 CirclePoint(Vector2 origin, float radius, float angle) {
		return new Vector2(origin.x + radius * Mathf.Cos(angle), origin.y + radius * Mathf.Sin(angle));
	}

	/// <summary>Writes a Catmull-Rom spline through the given points into the line, split into
	/// <paramref name="segments"/> equal steps of the curve parameter, starting at point
	/// <paramref name="index"/>: segments + 1 points for a continuous line or VectorPoints, a pair per
	/// segment for a discrete line. With loop the curve returns to the first point, so the last point
	/// written equals the first.</summary>
	public static void MakeSplineInLine(VectorLine line, Vector2[] splinePoints, int segments, int index, bool loop) {
		Vector2[] p = line.points2;
		bool pairs = !(line is VectorPoints) && line.lineType == LineType.Discrete;
		int needed = pairs ? segments * 2 : segments + 1;
		if (splinePoints.Length < 2 || segments < 1 || index < 0 || index + needed > p.Length) {
			Debug.LogError("Vector.MakeSplineInLine: " + line.name + " cannot hold " + segments + " segments from index " + index
				+ " with " + splinePoints.Length + " spline points");
			return;
		}
		for (int i = 0; i < segments; i++) {
			if (pairs) {
				p[index + 2 * i] = SplinePoint(splinePoints, (float)i / segments, loop);
				p[index + 2 * i + 1] = SplinePoint(splinePoints, (float)(i + 1) / segments, loop);
			} else {
				p[index + i] = SplinePoint(splinePoints, (float)i / segments, loop);
			}
		}
		if (!pairs) p[index + segments] = SplinePoint(splinePoints, 1f, loop);
	}

	// Point at u (0..1) along the whole curve: one span between each pair of neighbouring control
	// points, plus the span from the last back to the first when looping.
	static Vector2 SplinePoint(Vector2[] c, float u, bool loop) {
		int n = c.Length;
		int spans = loop ? n : n - 1;
		float t = u * spans;
		int s = Mathf.Min((int)t, spans - 1);
		float f = t - s;
		Vector2 p0 = Control(c, s - 1, loop), p1 = Control(c, s, loop), p2 = Control(c, s + 1, loop), p3 = Control(c, s + 2, loop);
		float f2 = f * f, f3 = f2 * f;
		return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f2 + (3f * p1 - p0 - 3f * p2 + p3) * f3);
	}

	static Vector2 Control(Vector2[] c, int i, bool loop) {
		int n = c.Length;
		if (loop) return c[((i % n) + n) % n];
		return c[Mathf.Clamp(i, 0, n - 1)];
	}
}
