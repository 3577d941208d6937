/*
 * Subscribes a static handler to Unity's log stream at Start; the handler singles out messages
 * logged as exceptions.
 */
using UnityEngine;

public class ExceptionLogger : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Application.logMessageReceived += Application_logMessageReceived;
    }

    static void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
        }
    }
}
