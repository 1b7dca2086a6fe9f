using UnityEngine;

public static partial class Popups
{
    // The share button of the results popup, on its preview panel; the share card's own camera
    // renders what screenshot.png holds.
    static void Share(GameObject p_results)
    {
        GameObject card = StandInHost.NewPrefab("ShareCard");
        Build.Add<Camera>(card);
        GameObject share = Build.Child(p_results, "Share");
        ScreenshotController controller = Build.Add<ScreenshotController>(share);
        controller.m_share = card;
        Scenes.Button(share, null, Build.Fill(controller), "ShareScore");
    }
}
