/*
 * One shared center, created on first use, maps each notification name to its observer components.
 * Posting a name sends it as a Unity message to each live observer, so an observer needs a method
 * with exactly that name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named notifications: posting one calls the method of that name on each of its observers.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter defaultCenter;
    private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                defaultCenter = new NotificationCenter();
            }
            return defaultCenter;
        }
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers[name] = new List<Component>();
        }
        // An observer added twice under one name is kept once, so it gets one message per post.
        if (!observers[name].Contains(observer))
        {
            observers[name].Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        if (observers.ContainsKey(name))
        {
            observers[name].Remove(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        // Posting a name nobody observes does nothing.
        if (!observers.ContainsKey(name))
        {
            return;
        }
        // Observers destroyed without removing themselves are dropped.
        observers[name].RemoveAll(observer => observer == null);
        // Loops over a copy, so an observer that adds or removes itself while handling the message
        // does not disturb the loop.
        foreach (Component observer in observers[name].ToArray())
        {
            observer.SendMessage(name);
        }
    }
}
