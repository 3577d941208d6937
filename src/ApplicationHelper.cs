/*
 * Restarts the app through the Android plugin with a delay argument of 1000, and throws
 * NotImplementedException on every other platform.
 */
using System;
using UnityEngine;
public static class ApplicationHelper
{
    public static void RestartApp()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidHelper.Instance.RestartApp(1000);
        }
        else
        { 
            throw new NotImplementedException();
        }
    }
}
