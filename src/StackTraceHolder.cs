/*
 * Holds a stack trace string on a GameObject for other components.
 */
using UnityEngine;

public class StackTraceHolder : MonoBehaviour
{
    public string stackTrace;
}
