using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a polyline into a smooth curve through all its points (a Catmull-Rom spline), sampled
/// as MaxPoint evenly spaced points from the first point to the last.
/// </summary>
public class PathSmooth {
	private int maxPoint = 2;

	public int MaxPoint {
		get { return maxPoint; }
		set { maxPoint = value; }
	}

	/// <summary>
	/// Returns a new list; fewer than two points, or a MaxPoint below two, give a copy of points.
	/// </summary>
	public List<Vector3> SmoothPoint(List<Vector3> points) {
		List<Vector3> result = new List<Vector3>();
		if (points.Count < 2 || maxPoint < 2) {
			result.AddRange(points);
			return result;
		}
		int last = points.Count - 1;
		for (int i = 0; i < maxPoint; i++) {
			float pos = (float)i / (maxPoint - 1) * last;
			int seg = Mathf.Min((int)pos, last - 1);
			float t = pos - seg;
			// The end points are repeated, so the curve starts and ends on them.
			Vector3 p0 = points[Mathf.Max(seg - 1, 0)];
			Vector3 p1 = points[seg];
			Vector3 p2 = points[seg + 1];
			Vector3 p3 = points[Mathf.Min(seg + 2, last)];
			float t2 = t * t;
			float t3 = t2 * t;
			result.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
				+ (3f * p1 - p0 - 3f * p2 + p3) * t3));
		}
		return result;
	}
}
