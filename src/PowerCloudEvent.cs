/// <summary>
/// Carries no data; PowerSystem publishes it after Thunder and the six-second powers.
/// </summary>
public class PowerCloudEvent
{

}
