/*
 * Builds terrain strips from lists of height offsets. CreateSegment instantiates the border and
 * fill mesh objects, then ResizeSegment allocates arrays and meshes for a point count.
 * GenerateSegment samples a Catmull-Rom curve through the offsets span by span. It fills the
 * border, fill and collider vertices and pushes them to the meshes and the PolygonCollider2D.
 * GenerateDecorator reads the finished border mesh, so it needs GenerateSegment to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SegmentGenerator
{
    /// <summary>
    /// Samples per span, counting both ends. Adjacent spans share an end sample, so each span adds
    /// 11 new samples.
    /// </summary>
    public static int m_segmentResolution = 12;
    
    /// <summary>
    /// Separate z values keep the layers apart: border at 2, fill at 3, decorators at 5.
    /// </summary>
    private static float _zOrderPlan = 3;
    private static float _zOrderBorder = 2;
    private static float _zOrderDecorator = 5;

    /// <summary>
    /// Vertices come in pairs along the strip, and each pair-to-pair quad gets two triangles. For
    /// example, p_size 4 makes one quad with triangles (2,1,0) and (2,3,1).
    /// </summary>
    private static int[] Triangles(int p_size)
    {
        int[] array = new int[((p_size / 2) - 1) * 2 * 3];
        
        
        // nb is the quad count, p_size/2 - 1.
        var nb = array.Length / 2 / 3;
        for (int i = 0; i < nb; i++)
        {
            var offsetArray = i * 6;
            var offsetTriangle = i * 2;

            array[offsetArray] = 2 + offsetTriangle;
            array[offsetArray + 1] = 1 + offsetTriangle;
            array[offsetArray + 2] = 0 + offsetTriangle;

            array[offsetArray + 3] = 2 + offsetTriangle;
            array[offsetArray + 4] = 3 + offsetTriangle;
            array[offsetArray + 5] = 1 + offsetTriangle;
        }
        
        return array;
    }

    public static Segment CreateSegment(MeshFilter p_segmentBorderPrefab, MeshFilter p_segmentPlanPrefab, int p_size, Transform p_parent = null)
    {
        Segment segment = new Segment();
        
        // mesh
        segment.m_meshFilterBorderLeft = Object.Instantiate(p_segmentBorderPrefab, p_parent);
        segment.m_meshFilterPlanLeft = Object.Instantiate(p_segmentPlanPrefab, p_parent);
        
        segment.m_meshRendererBorderLeft = segment.m_meshFilterBorderLeft.GetComponent<MeshRenderer>();
        segment.m_meshRendererPlanLeft = segment.m_meshFilterPlanLeft.GetComponent<MeshRenderer>();
        
        // Positions are set in world space; p_parent only sets the hierarchy.
        segment.m_meshFilterBorderLeft.transform.position = Vector3.forward * _zOrderBorder;
        segment.m_meshFilterPlanLeft.transform.position = Vector3.forward * _zOrderPlan;
        
        // ResizeSegment needs the mesh filters assigned above.
        ResizeSegment(ref segment, p_size);
        
        // collider
        segment.m_colliderLeft = segment.m_meshFilterBorderLeft.GetComponent<PolygonCollider2D>();

        return segment;
    }

    /// <summary>
    /// Gives the segment arrays and new meshes for p_size points; the pattern editor calls it again
    /// when it adds or removes a point.
    /// </summary>
    public static void ResizeSegment(ref Segment p_segment, int p_size)
    {
        p_segment.m_nbPoints = p_size;

        // Each curve sample owns two vertices. For example, p_size 3 gives (11*2+1)*2 = 46.
        int size = ((m_segmentResolution - 1) * (p_size - 1) + 1) * 2;
        
        p_segment.m_VertexBorderArray = new Vector3[size];
        p_segment.m_VertexPlanArray = new Vector3[size];
        // The collider gets one point per curve sample plus two bottom corners. For p_size 3 that
        // is 23 + 2 = 25 points, with the corners at indices 23 and 24.
        p_segment.m_VertexArrayCollider = new Vector2[(m_segmentResolution - 1) * (p_size - 1) + 3];

        var uvArray = new Vector2[size];
        
        // Each resize replaces both meshes with new ones.
        p_segment.m_meshFilterBorderLeft.sharedMesh = new Mesh();
        p_segment.m_meshFilterPlanLeft.sharedMesh = new Mesh();
        
        // The zeroed vertices are assigned before triangles, so the triangle indices refer to
        // existing vertices.
        p_segment.m_meshFilterBorderLeft.sharedMesh.vertices = p_segment.m_VertexBorderArray;
        p_segment.m_meshFilterPlanLeft.sharedMesh.vertices = p_segment.m_VertexPlanArray;
        
        p_segment.m_meshFilterBorderLeft.sharedMesh.triangles = Triangles(size);
        p_segment.m_meshFilterPlanLeft.sharedMesh.triangles = Triangles(size);

        for (int i = 0; i < uvArray.Length; i++)
        {
            // Even vertices, on the curve, get u 1 and odd vertices, offset from it, get u 0. v
            // grows by 1 per span; for example, sample 11 has v 1.
            var u = (i % 2) == 0 ? 1 : 0;
            var index = i / 2;
            uvArray[i] = new Vector2(u, (float)index / (m_segmentResolution - 1));
        }
        
        // Only the border mesh receives UVs.
        p_segment.m_meshFilterBorderLeft.sharedMesh.uv = uvArray;
    }

    public static void GenerateSegment(List<float> p_offsetLeft, int p_indexSegment, ref Segment p_segment)
    {
        // Runs one span per adjacent pair of offsets. The offset count must not exceed m_nbPoints,
        // or the indices run past the arrays sized by ResizeSegment.
        for (int i = 0; i < p_offsetLeft.Count - 1; i++)
        {
            GenerateEdge(p_segment, i, p_indexSegment, p_offsetLeft);
        }

        // These corners close the collider polygon below the curve, right end first, at y
        // -PLAN_SIZE. For example, segment index 2 with 3 offsets spans x 8 to 16.
        p_segment.m_VertexArrayCollider[(m_segmentResolution - 1) * (p_segment.m_nbPoints - 1) + 1] = new Vector3(Segment.SEGMENT_SIZE * (p_indexSegment + (p_offsetLeft.Count - 1)), -Segment.PLAN_SIZE, 0);
        p_segment.m_VertexArrayCollider[(m_segmentResolution - 1) * (p_segment.m_nbPoints - 1) + 2] = new Vector3(Segment.SEGMENT_SIZE * (p_indexSegment), -Segment.PLAN_SIZE, 0);

        // Mesh vertices are copied on assignment, so the filled arrays must be assigned again.
        // RecalculateBounds then updates the extents used for culling.
        p_segment.m_meshFilterBorderLeft.sharedMesh.vertices = p_segment.m_VertexBorderArray;
        p_segment.m_meshFilterPlanLeft.sharedMesh.vertices = p_segment.m_VertexPlanArray;
        
        p_segment.m_meshFilterBorderLeft.sharedMesh.RecalculateBounds();
        p_segment.m_meshFilterPlanLeft.sharedMesh.RecalculateBounds();

        p_segment.m_colliderLeft.points = p_segment.m_VertexArrayCollider;
        p_segment.m_colliderLeft.name = "Bot";
    }

    private static void GenerateEdge(Segment p_segment, int p_indexCurrent, int p_indexSegment, List<float> p_offsets)
    {
        // t runs from 0 to 1 inclusive in steps of 1/11.
        float step = 1.0f / (m_segmentResolution - 1);
        for (int i = 0; i < m_segmentResolution; i++)
        {
            var t = i * step;
            // Each span is SEGMENT_SIZE wide, offset by p_indexSegment. For example, span 1 of a
            // segment at index 3 with t 0.5 gives x = 4*4.5 = 18.
            var x = Segment.SEGMENT_SIZE * (t + p_indexCurrent + p_indexSegment);
            // Neighbour indices are clamped, so the first and last spans reuse an endpoint as the
            // outer control point.
            var y = Curve.CatmullRom(
                p_offsets[Mathf.Clamp(p_indexCurrent - 1, 0, p_offsets.Count - 1)],
                p_offsets[p_indexCurrent],
                p_offsets[Mathf.Clamp(p_indexCurrent + 1, 0, p_offsets.Count - 1)],
                p_offsets[Mathf.Clamp(p_indexCurrent + 2, 0, p_offsets.Count - 1)],
                t);

            // The last sample of one span and the first sample of the next share an index, so the
            // later span writes last.
            var indexArray = (p_indexCurrent * (m_segmentResolution - 1) + i) * 2;
            
            p_segment.m_VertexBorderArray[indexArray] = new Vector3(x, y, 0);
            
            // Fill odd vertices sit at the bottom depth; the even ones are copied from the curve
            // in the loop below.
            p_segment.m_VertexPlanArray[indexArray + 1] = new Vector3(x, -Segment.PLAN_SIZE, 0);

            p_segment.m_VertexArrayCollider[indexArray/2] = new Vector2(x, y);
        }
        
        // normals
        for (int i = 0; i < m_segmentResolution; i++)
        {
            var indexArray = (p_indexCurrent * (m_segmentResolution - 1) + i) * 2;
            // Neighbours are clamped to the strip ends, so end samples use a one-sided difference.
            var indexArrayPrev = Mathf.Clamp((p_indexCurrent * (m_segmentResolution - 1) + i  - 1), 0, (m_segmentResolution - 1) * (p_segment.m_nbPoints - 1)) * 2;
            var indexArrayNext = Mathf.Clamp((p_indexCurrent * (m_segmentResolution - 1) + i + 1), 0, (m_segmentResolution - 1) * (p_segment.m_nbPoints - 1)) * 2;

            var posPrev = p_segment.m_VertexBorderArray[indexArrayPrev];
            var posNext = p_segment.m_VertexBorderArray[indexArrayNext];

            // The tangent crossed with forward is perpendicular in the xy plane. A rightward
            // tangent (1,0,0) gives (0,-1,0), so the border edge goes below the curve.
            Vector3 normal = Vector3.Cross((posNext - posPrev), Vector3.forward).normalized;
            
            var posCurrent = p_segment.m_VertexBorderArray[indexArray];
            // The offset vertex sits at the odd index, BORDER_OFFSET away from the curve.
            p_segment.m_VertexBorderArray[indexArray + 1] = posCurrent + normal.normalized * Segment.BORDER_OFFSET;

            // The top edge of the fill copies the curve point.
            p_segment.m_VertexPlanArray[indexArray] = posCurrent;
        }
    }

    public static void GenerateDecorator(ref Segment p_segment)
    {
        var decorators = EnvironmentController.SelectedEnvironmentData.m_decorators;
        if (decorators.Count > 0)
        {
            Vector3[] vertexArray = p_segment.m_meshFilterBorderLeft.mesh.vertices;
            
            // Random.Range(1, 3) returns 1 or 2, so decorators land on every span or every other
            // span.
            for (int j = 0; j < p_segment.m_nbPoints - 1; j = j + Random.Range(1, 3))
            {
                var decorator = decorators[Random.Range(0, decorators.Count)];

                // Picks a random sample within the span, 0 to 11.
                int i = Random.Range(0, m_segmentResolution);
                    
                // With flip 0 the indices stay even, so they pick curve vertices.
                int flip = 0;

                var indexArray = (j * (m_segmentResolution - 1) + i) * 2;
                var indexArrayPrev = Mathf.Clamp((j * (m_segmentResolution - 1) + i - 1), 0, (m_segmentResolution - 1) * (p_segment.m_nbPoints - 1)) * 2 + flip;
                var indexArrayNext = Mathf.Clamp((j * (m_segmentResolution - 1) + i + 1), 0, (m_segmentResolution - 1) * (p_segment.m_nbPoints - 1)) * 2 + flip;

                var posPrev = vertexArray[indexArrayPrev];
                var posNext = vertexArray[indexArrayNext];

                var normal = Vector3.Cross((posNext - posPrev), Vector3.forward).normalized;
                // The normal is flipped, so a rightward slope gives (0,1,0) and the decorator's up
                // points away from the fill.
                normal = normal * -1;

                var positionReal = vertexArray[indexArray + flip];
                positionReal.z = _zOrderDecorator;
                // Decorators are created without a parent.
                Object.Instantiate(decorator, positionReal, Quaternion.FromToRotation(Vector3.up, normal));
            }
        }
    }
}
