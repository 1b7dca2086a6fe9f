// Stand-in for the local push notification service: logs each registration.
using UnityEngine;

public static class LocalNotificationSystem
{
    public static void RegisterPush()
    {
        Debug.Log("RegisterPush");
    }
}
