/*
 * Calls the designer's tools the way the editor does, without a running game.
 * OpponentData.UpdateList rebuilds the opponent list from a names file found through a relative
 * path, so the test writes that file under a temporary project folder and switches the working
 * directory to it. PatternEdgeContainer point edits are checked twice: against exact collider
 * points, and against a container built fresh from the edited offsets.
 */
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
        // A GUID keeps each run's temporary project folder separate.
        string project = Path.Combine(Path.GetTempPath(), "bloop-editor-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(project, "Assets", "Settings"));
        // Traced: Ann and Bob get country 0; the first # moves to 1 for Cid; the next two # move
        // to 3 for Dee.
        File.WriteAllText(Path.Combine(project, "Assets", "Settings", "names.txt"), "Ann\nBob\n#\nCid\n#\n#\nDee\n");
        OpponentData data = ScriptableObject.CreateInstance<OpponentData>();
        // The old entry is missing from the expected list, showing that UpdateList replaces the
        // list instead of appending to it.
        data.m_opponents = new List<OpponentSetting> { new OpponentSetting { m_name = "Old" } };

        string working = Directory.GetCurrentDirectory();
        // The working directory is process-wide, so it is restored in finally even when UpdateList
        // throws.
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
        MeshFilter borderPrefab = border.AddComponent<MeshFilter>();
        GameObject plan = new GameObject("Plan");
        plan.AddComponent<MeshRenderer>();
        MeshFilter planPrefab = plan.AddComponent<MeshFilter>();
        PatternEdgeContainer container = new GameObject("Edge").AddComponent<PatternEdgeContainer>();
        container.SetPatternEdge(new PatternEdge { m_offsetsLeft = new List<float> { 0, 1, 2, 1 } }, borderPrefab, planPrefab);
        // This collider is taken once before the edits. The later checks therefore prove that the
        // edits update the existing collider in place.
        PolygonCollider2D collider = container.GetComponentsInChildren<PolygonCollider2D>()[0];

        // An edited edge is drawn as a new edge of its offsets: columns every 4 units pass through
        // them, and two bottom corners close the outline.
        System.Action assertAsNew = () =>
        {
            PatternEdgeContainer fresh = new GameObject("Fresh").AddComponent<PatternEdgeContainer>();
            fresh.SetPatternEdge(new PatternEdge { m_offsetsLeft = new List<float>(container.m_patternEdge.m_offsetsLeft) }, borderPrefab, planPrefab);
            MeshFilter[] expected = fresh.GetComponentsInChildren<MeshFilter>();
            MeshFilter[] edited = container.GetComponentsInChildren<MeshFilter>();
            // Only the first two MeshFilters under each container are compared.
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(expected[i].sharedMesh.vertices, edited[i].sharedMesh.vertices);
                Assert.Equal(expected[i].sharedMesh.triangles, edited[i].sharedMesh.triangles);
                Assert.Equal(expected[i].sharedMesh.uv, edited[i].sharedMesh.uv);
            }
            Assert.Equal(fresh.GetComponentsInChildren<PolygonCollider2D>()[0].points, collider.points);
        };

        // Deleting index 1 turns the offsets 0,1,2,1 into 0,2,1. The offset 2 now sits at index 1,
        // x = 4. The last column is at x = 8 and ends on the bottom corner at -PLAN_SIZE.
        container.DeletePoint(1);
        Assert.Equal(new List<float> { 0, 2, 1 }, container.m_patternEdge.m_offsetsLeft);
        Assert.True(collider.points[11] == new Vector2(4, 2));
        Assert.True(collider.points[23] == new Vector2(8, -Segment.PLAN_SIZE));
        assertAsNew();

        // Duplicating index 0 gives 0,0,2,1, which pushes offset 2 to index 2, x = 8.
        container.DuplicatePoint(0);
        Assert.Equal(new List<float> { 0, 0, 2, 1 }, container.m_patternEdge.m_offsetsLeft);
        Assert.True(collider.points[22] == new Vector2(8, 2));
        assertAsNew();
    }
}
