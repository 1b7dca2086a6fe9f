// Stand-in for the leaderboard service: logs each report.
using UnityEngine;

public static class SocialGameSystem
{
    public static void ReportScore(int p_score, string p_name)
    {
        Debug.Log("ReportScore " + p_score + " " + p_name);
    }
}
