/// <summary>
/// Empty message that ScreenshotController publishes on its first score share.
/// </summary>
public class ShareScoreEvent
{
}
