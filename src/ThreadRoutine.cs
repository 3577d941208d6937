/*
 * Declares a generic void callback type that takes one state argument of type T.
 */
using UnityEngine;

public delegate void ThreadRoutine<T> (T state);
