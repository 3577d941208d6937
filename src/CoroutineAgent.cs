/*
 * Lazy singleton: the first Instance access with none set creates a GameObject named
 * CoroutineAgent that carries this component, and later accesses return that same component.
 */
using UnityEngine;

public class CoroutineAgent : MonoBehaviour
{
    static CoroutineAgent m_instance;

    public static CoroutineAgent Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new GameObject("CoroutineAgent").AddComponent<CoroutineAgent>();

            return m_instance;
        }
    }
}
