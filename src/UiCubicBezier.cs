/*
 * Draws an S-shaped cubic Bezier as a strip of constant thickness inside the rect, from
 * bottom-left to top-right. The curve is sampled at evenly spaced points. Each sampled segment
 * adds a vertex pair across its midpoint, between diagonal pairs at the two ends. Consecutive
 * pairs are then joined into quads of two triangles.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UiCubicBezier : MaskableGraphic
{
	public float thickness = 2f;

	public int anchors = 20;

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();

		Rect r = rectTransform.rect;

		var start = new Vector2(-r.width / 2, -r.height / 2);
		var cp1 = new Vector2(-r.width / 6, -r.height / 2);
		var cp2 = new Vector2(r.width / 6, r.height / 2);
		var end = new Vector2(r.width / 2, r.height / 2);

		var bd = new BezierData(start, cp1, cp2, end);

		// t runs from 0 to (anchors-1)/anchors and never reaches 1; with 20 anchors the last
		// sample is t = 0.95, and the end pair closes the gap.
		var allPoints = new Vector2[anchors];
		for (int ii = 0; ii < allPoints.Length; ii++)
		{
			float t = (float)ii / (float)anchors;
			allPoints[ii] = bd.GetPoint(t);
		}

		DrawStartVertexes(vh, start);

		for (int ii = 0; ii < allPoints.Length - 1; ii++)
		{
			DrawVertexes(vh, allPoints[ii], allPoints[ii + 1]);
		}

		DrawEndVertexes(vh, end);

		// Triangles (0,1,2), (2,3,4) and so on, with (1,2,3), (3,4,5) from the next loop, fill the
		// quad between each pair and the next. With 20 anchors, that is 42 vertices and 40
		// triangles.
		for (int ii = 0; ii + 2 < vh.currentVertCount; ii += 2)
		{
			vh.AddTriangle(ii, ii + 1, ii + 2);
		}

		for (int ii = 0; ii + 3 < vh.currentVertCount; ii += 2)
		{
			vh.AddTriangle(ii + 1, ii + 2, ii + 3);
		}
	}

	void DrawStartVertexes(VertexHelper vh, Vector2 start)
	{
		// 0.70710677 is cos 45°, so the start pair sits thickness·√2/2 above and to the right of
		// start, a diagonal cap across the curve's start.
		float cos = thickness * 0.70710677f;

		UIVertex vertex = UIVertex.simpleVert;
		vertex.color = color;
		vertex.position = new Vector2(start.x, start.y + cos);
		vh.AddVert(vertex);

		vertex.position = new Vector2(start.x + cos, start.y);
		vh.AddVert(vertex);
	}

	void DrawEndVertexes(VertexHelper vh, Vector2 end)
	{
		float cos = thickness * 0.70710677f;

		UIVertex vertex = UIVertex.simpleVert;
		vertex.color = color;
		// Mirrors the start cap: one vertex left of the end point, then one below it.
		vertex.position = new Vector2(end.x - cos, end.y);
		vh.AddVert(vertex);

		vertex.position = new Vector2(end.x, end.y - cos);
		vh.AddVert(vertex);
	}

	void DrawVertexes(VertexHelper vh, Vector2 start, Vector2 end)
	{

		var dir = end - start;

		var middle = start + dir / 2;

		var dirNormalized = dir.normalized;

		// Perpendicular turns the direction 90° counterclockwise, so each pair lists the left-side
		// vertex first. That keeps the triangle order consistent along the strip.
		var perpendicular = Vector2.Perpendicular(dirNormalized);

		var vertex = UIVertex.simpleVert;
		vertex.color = color;
		vertex.position = middle + perpendicular * thickness / 2;
		vh.AddVert(vertex);

		vertex.position = middle - perpendicular * thickness / 2;
		vh.AddVert(vertex);
	}

	struct BezierData
	{
		readonly Vector2 start;

		readonly float cx;
		readonly float bx;
		readonly float ax;

		readonly float cy;
		readonly float by;
		readonly float ay;

		/// <summary>
		/// Stores power-basis coefficients so that P(t) = a·t³ + b·t² + c·t + start. With width
		/// 600, x gives c = 600, b = 0 and a = 0, a straight 600t − 300. With height 100, y gives c
		/// = 0, b = 300 and a = −200, so t = 0.5 lands at y = 0, the rect's centre.
		/// </summary>
		public BezierData(Vector2 start, Vector2 cp1, Vector2 cp2, Vector2 end)
		{
			this.start = start;
			cx = 3 * (cp1.x - start.x);
			bx = 3 * (cp2.x - cp1.x) - cx;
			ax = end.x - start.x - cx - bx;

			cy = 3 * (cp1.y - start.y);
			by = 3 * (cp2.y - cp1.y) - cy;
			ay = end.y - start.y - cy - by;
		}

		public Vector2 GetPoint(float t)
		{
			// t = 0 returns start and t = 1 returns end; values in between follow the curve.
			float tt = t * t;
			float ttt = tt * t;

			return new Vector2(ax * ttt + bx * tt + cx * t + start.x,
							 ay * ttt + by * tt + cy * t + start.y);
		}
	}
}
