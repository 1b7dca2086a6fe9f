/// <summary>
/// Empty event type with no data; only its type carries meaning.
/// </summary>
public class OpenShopEvent
{
}
