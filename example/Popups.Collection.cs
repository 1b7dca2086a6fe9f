/*
 * Builds the Collection popup, with one cell per entry of Bloop.Game.Data.m_skins as it stands
 * when registration runs.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Popups
{
    // The collection: a cell for each skin, in the data's order, and the "Currency" that
    // MenuController.Play hides once the popup is shown.
    static void Collection()
    {
        GameObject root = Closable("Collection");
        Build.Add<CollectionSetup>(root);
        Build.Child(root, "Currency");
        GameObject content = Build.Child(root, "Cells");
        for (int i = 0; i < Bloop.Game.Data.m_skins.Count; i++)
        {
            // The two-digit id names each cell's parts; for example, m_id 3 gives Cell03, Select03
            // and LeagueLock03.
            string id = Bloop.Game.Data.m_skins[i].m_id.ToString("00");
            CollectionCell cell = Build.Add<CollectionCell>(Build.Child(content, "Cell" + id));
            // Cell i sits at x = i with a cell width of 1, so neighbouring cells are exactly one
            // width apart.
            cell.transform.localPosition = new Vector3(i, 0, 0);
            cell.m_index = i;
            cell.m_cellWidth = 1;
            cell.m_maxScaleDown = 0.8f;
            cell.m_background = Build.Add<Image>(cell.gameObject);
            cell.m_select = Scenes.Button(cell.gameObject, "Select" + id, cell, "Select");
            cell.m_lockLeague = Build.Child(cell.gameObject, "LeagueLock" + id);
            cell.m_leaguePoint = Build.Add<Text>(Build.Child(cell.m_lockLeague, "m_leaguePoint"));
            // Fill runs last, so it only fills the fields the lines above left empty.
            Build.Fill(cell);
        }
    }
}
