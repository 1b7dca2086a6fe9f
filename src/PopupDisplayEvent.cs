/// <summary>
/// Empty marker events published when a popup is shown or hidden.
/// </summary>
public class PopupDisplayEvent
{
	public PopupDisplayEvent()
	{

	}
}

public class PopupHideEvent
{
	public PopupHideEvent()
	{

	}
}
