using UnityEngine;

/// <summary>
/// Tutorial popup. Closing it starts the race countdown, through TutoEndEvent.
/// </summary>
public class Tuto : MonoBehaviour
{
    public void Close()
    {
        Popup.ClosePopup(transform);
        NotificationSystem.Publish(new TutoEndEvent());
    }
}
