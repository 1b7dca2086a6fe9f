using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The designer's tools, called as the editor calls them, with no player running.
/// </summary>
public class EditorToolsTests
{
    [Fact]
    public void OpponentListIsRebuiltFromTheNamesFile()
    {
        string project = Path.Combine(Path.GetTempPath(), "bloop-editor-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(project, "Assets", "Settings"));
        File.WriteAllText(Path.Combine(project, "Assets", "Settings", "names.txt"), "Ann\nBob\n#\nCid\n#\n#\nDee\n");
        OpponentData data = ScriptableObject.CreateInstance<OpponentData>();
        data.m_opponents = new List<OpponentSetting> { new OpponentSetting { m_name = "Old" } };

        string working = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(project);
        try
        {
            data.UpdateList();
        }
        finally
        {
            Directory.SetCurrentDirectory(working);
        }

        // Each # starts the next country.
        Assert.Equal(new[] { "Ann:0", "Bob:0", "Cid:1", "Dee:3" }, data.m_opponents.Select(o => o.m_name + ":" + o.m_countryId));
    }

    [Fact]
    public void PatternEdgePointsAreDeletedAndDuplicated()
    {
        GameObject border = new GameObject("Border");
        border.AddComponent<MeshRenderer>();
        border.AddComponent<PolygonCollider2D>();
        GameObject plan = new GameObject("Plan");
        plan.AddComponent<MeshRenderer>();
        PatternEdgeContainer container = new GameObject("Edge").AddComponent<PatternEdgeContainer>();
        container.SetPatternEdge(new PatternEdge { m_offsetsLeft = new List<float> { 0, 1, 2, 1 } }, border.AddComponent<MeshFilter>(), plan.AddComponent<MeshFilter>());
        PolygonCollider2D collider = container.GetComponentsInChildren<PolygonCollider2D>()[0];
        MeshFilter mesh = collider.GetComponent<MeshFilter>();
        Assert.Equal(3 * 11 + 3, collider.points.Length);

        // Columns every 4 units pass through the offsets, and two bottom corners close the outline.
        container.DeletePoint(1);
        Assert.Equal(new List<float> { 0, 2, 1 }, container.m_patternEdge.m_offsetsLeft);
        Vector2[] points = collider.points;
        Assert.Equal(2 * 11 + 3, points.Length);
        Assert.Equal((2 * 11 + 1) * 2, mesh.sharedMesh.vertices.Length);
        Assert.True(points[11] == new Vector2(4, 2));
        Assert.True(points[22] == new Vector2(8, 1));
        Assert.True(points[23] == new Vector2(8, -Segment.PLAN_SIZE));

        container.DuplicatePoint(0);
        Assert.Equal(new List<float> { 0, 0, 2, 1 }, container.m_patternEdge.m_offsetsLeft);
        points = collider.points;
        Assert.Equal(3 * 11 + 3, points.Length);
        Assert.Equal((3 * 11 + 1) * 2, mesh.sharedMesh.vertices.Length);
        Assert.True(points[11] == new Vector2(4, 0));
        Assert.True(points[22] == new Vector2(8, 2));
        Assert.True(points[34] == new Vector2(12, -Segment.PLAN_SIZE));
    }
}
