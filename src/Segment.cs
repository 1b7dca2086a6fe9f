/*
 * Holds the border and fill meshes, the collider and the vertex arrays for one terrain stretch
 * that SegmentGenerator allocates and fills. The static values give the world width per span, the
 * fill depth below zero and the border thickness.
 */
using UnityEngine;

public struct Segment
{
	public MeshFilter m_meshFilterBorderLeft { get; set; }
	public MeshFilter m_meshFilterPlanLeft { get; set; }
	public MeshRenderer m_meshRendererBorderLeft { get; set; }

	public MeshRenderer m_meshRendererPlanLeft { get; set; }
	public PolygonCollider2D m_colliderLeft { get; set; }

	public Vector3[] m_VertexBorderArray;
    public Vector3[] m_VertexPlanArray;
    public Vector2[] m_VertexArrayCollider;
    public int m_nbPoints;

    public static float SEGMENT_SIZE = 4.0f;
    public static float PLAN_SIZE = 5.0f;
    public static float BORDER_OFFSET = 1.0f;
}
