using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Event bus: Publish calls the public HandleEvent(T) of every subscriber that has one, T being the
/// event's runtime type. Inactive subscribers are called too; destroyed ones are dropped, since
/// nothing unsubscribes.
/// </summary>
public static class NotificationSystem
{
    private static List<object> _subscribers = new List<object>();
    private static Dictionary<(Type, Type), MethodInfo> _handlers = new Dictionary<(Type, Type), MethodInfo>();

    public static void Subscribe(object p_subscriber)
    {
        if (!_subscribers.Contains(p_subscriber))
        {
            _subscribers.Add(p_subscriber);
        }
    }

    public static void Publish(object p_event)
    {
        _subscribers.RemoveAll(s => s is UnityEngine.Object o && o == null);

        // A copy, because handlers publish and subscribe in turn.
        foreach (var subscriber in _subscribers.ToArray())
        {
            var key = (subscriber.GetType(), p_event.GetType());
            MethodInfo handler;
            if (!_handlers.TryGetValue(key, out handler))
            {
                handler = key.Item1.GetMethod("HandleEvent", BindingFlags.Public | BindingFlags.Instance, null, new[] { key.Item2 }, null);
                _handlers[key] = handler;
            }

            if (handler != null)
            {
                handler.Invoke(subscriber, BindingFlags.DoNotWrapExceptions, null, new[] { p_event }, null);
            }
        }
    }
}
