/*
 * Runs the OnNotification delegate for each received notification and ignores the message text;
 * Start and OnDestroy are empty.
 */
using UnityEngine;

public class NotificationListener : MonoBehaviour
{
    public EventDelegate OnNotification = new EventDelegate();

    public void OnDestroy()
    {
        
    }

    public void Start()
    {
        
    }

    public void OnNotificationRecieved(string message)
    {
        OnNotification.Execute();
    }

}
