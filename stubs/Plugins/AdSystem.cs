// Stand-in for the video ad service: no ad is ever loaded, so no video is ready.
public static class AdSystem
{
    public static bool IsReadySkippableVideo()
    {
        return false;
    }
}
