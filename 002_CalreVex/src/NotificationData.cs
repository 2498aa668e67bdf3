/*
 * Holds notification entries, each with an id, a name, a title and a message, in one asset list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Notification
{
    public int Id;
    public string Name;
    public string title;
    public string message;
}

public class NotificationData : ScriptableObject
{
    public List<Notification> notifications = new List<Notification>();
}
