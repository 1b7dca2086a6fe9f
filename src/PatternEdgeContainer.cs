/*
 * Edits a pattern's left-edge offsets in place and keeps a generated segment mesh in step with
 * them, regenerating after each change; gizmos draw each offset as a sphere. SetPatternEdge must
 * run first, since the edit methods use the segment it creates.
 */
using UnityEngine;

public class PatternEdgeContainer : MonoBehaviour
{
	public PatternEdge m_patternEdge;
	Vector3 _pos;
	Segment _segment;

	public void SetPatternEdge(PatternEdge p_patternEdge, MeshFilter p_segmentPrefab, MeshFilter p_segmentPlanPrefab)
	{
		_pos = new Vector3();
		// The segment is sized to the current offset count, so DeletePoint and DuplicatePoint
		// resize it before regenerating.
		_segment = SegmentGenerator.CreateSegment(p_segmentPrefab, p_segmentPlanPrefab, p_patternEdge.m_offsetsLeft.Count, transform);
		_segment.m_meshFilterBorderLeft.transform.parent = transform;
		m_patternEdge = p_patternEdge;
		UpdateEdges();
	}

	public void UpdateEdges()
	{
		SegmentGenerator.GenerateSegment(m_patternEdge.m_offsetsLeft, 0, ref _segment);
	}

	public void DeletePoint(int p_index)
	{
		m_patternEdge.m_offsetsLeft.RemoveAt(p_index);
		SegmentGenerator.ResizeSegment(ref _segment, m_patternEdge.m_offsetsLeft.Count);
		UpdateEdges();
	}

	public void DuplicatePoint(int p_index)
	{
		// Inserts a copy of the offset at p_index before it, so indices p_index and p_index+1 then
		// share one value; p_index must already be a valid index.
		m_patternEdge.m_offsetsLeft.Insert(p_index, m_patternEdge.m_offsetsLeft[p_index]);

		SegmentGenerator.ResizeSegment(ref _segment, m_patternEdge.m_offsetsLeft.Count);
		UpdateEdges();
	}

	void OnDrawGizmosSelected()
	{
		if (m_patternEdge != null)
		{
			Gizmos.color = Color.yellow;
			for (int i = 0; i < m_patternEdge.m_offsetsLeft.Count; i++)
			{
				_pos.y = m_patternEdge.m_offsetsLeft[i];
				_pos.x = i * Segment.SEGMENT_SIZE;
				_pos.z = 0;

				Gizmos.DrawSphere(transform.position + _pos, 0.1f);
			}
		}
	}
}
