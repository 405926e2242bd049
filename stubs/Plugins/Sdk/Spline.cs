// Stand-in for the spline add-on (Spline and SplineNode components), with the members gamemanager and
// Player call. The curve is a Hermite spline through the nodes (tangents from the neighbours, scaled to
// each segment's length for UseNormalizedTangents), measured by arc length. The parameter of
// GetPositionOnSpline is the share of the length, clamped to 0..1, and runs from the newest node
// (0) back to the first one added (1): the order Player.moveprocess_iocp reads it in, which gives the
// sample at 0 the last waypoint's action and facing.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    public enum TangentMode
    {
        UseNormalizedTangents,
        UseTangents
    }

    private const int Steps = 16;

    public TangentMode tangentMode = TangentMode.UseNormalizedTangents;

    /// <summary>The nodes in the order they were added.</summary>
    public List<SplineNode> splineNodesArray = new List<SplineNode>();

    private readonly List<Vector3> m_Samples = new List<Vector3>();
    private readonly List<float> m_Distances = new List<float>();
    private float m_Length;

    /// <summary>The arc length, as of the last UpdateSpline.</summary>
    public float Length { get { return m_Length; } }

    /// <summary>Adds a node of its own (a child object at the given node's position) and returns its object.</summary>
    public GameObject AddSplineNode(SplineNode node)
    {
        var go = new GameObject("SplineNode" + splineNodesArray.Count);
        go.transform.parent = transform;
        var own = go.AddComponent<SplineNode>();
        own.Position = node != null ? node.Position : transform.position;
        splineNodesArray.Add(own);
        return go;
    }

    /// <summary>Rebuilds the curve from the nodes' current positions.</summary>
    public void UpdateSpline()
    {
        m_Samples.Clear();
        m_Distances.Clear();
        m_Length = 0f;
        var pts = new List<Vector3>();
        foreach (var n in splineNodesArray) if (n != null) pts.Add(n.Position);
        if (pts.Count == 0) return;
        m_Samples.Add(pts[0]);
        m_Distances.Add(0f);
        for (int i = 0; i + 1 < pts.Count; i++)
        {
            Vector3 p0 = pts[i], p1 = pts[i + 1];
            Vector3 m0 = Tangent(pts, i), m1 = Tangent(pts, i + 1);
            for (int s = 1; s <= Steps; s++)
            {
                float t = s / (float)Steps;
                float t2 = t * t, t3 = t2 * t;
                Vector3 p = p0 * (2 * t3 - 3 * t2 + 1) + m0 * (t3 - 2 * t2 + t) + p1 * (-2 * t3 + 3 * t2) + m1 * (t3 - t2);
                m_Length += Vector3.Distance(m_Samples[m_Samples.Count - 1], p);
                m_Samples.Add(p);
                m_Distances.Add(m_Length);
            }
        }
    }

    // The tangent at node i for the segment that starts or ends there.
    private Vector3 Tangent(List<Vector3> pts, int i)
    {
        Vector3 prev = pts[Mathf.Max(0, i - 1)], next = pts[Mathf.Min(pts.Count - 1, i + 1)];
        Vector3 m = (next - prev) * 0.5f;
        if (tangentMode == TangentMode.UseNormalizedTangents)
        {
            float seg = Vector3.Distance(pts[Mathf.Max(0, i - 1)], pts[i]) + Vector3.Distance(pts[i], pts[Mathf.Min(pts.Count - 1, i + 1)]);
            int n = (i > 0 ? 1 : 0) + (i + 1 < pts.Count ? 1 : 0);
            float mag = m.magnitude;
            m = mag > 1e-6f && n > 0 ? m * (seg / n / mag) : Vector3.zero;
        }
        return m;
    }

    /// <summary>The point at this share of the length: 0 is the newest node, 1 the first one added.</summary>
    public Vector3 GetPositionOnSpline(float param)
    {
        if (m_Samples.Count == 0) return transform.position;
        if (m_Samples.Count == 1 || m_Length <= 0f) return m_Samples[0];
        float d = (1f - Mathf.Clamp01(param)) * m_Length;
        int hi = m_Distances.BinarySearch(d);
        if (hi >= 0) return m_Samples[hi];
        hi = ~hi;
        if (hi >= m_Samples.Count) return m_Samples[m_Samples.Count - 1];
        int lo = hi - 1;
        float span = m_Distances[hi] - m_Distances[lo];
        float f = span > 0f ? (d - m_Distances[lo]) / span : 0f;
        return m_Samples[lo] + (m_Samples[hi] - m_Samples[lo]) * f;
    }
}

public class SplineNode : MonoBehaviour
{
    /// <summary>The node's world position (its object's).</summary>
    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
}
