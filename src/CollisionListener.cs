/*
 * Fans a Unity collision-enter event out to any number of registered handlers, so other components
 * can react to this object's collisions without their own callback.
 */
using UnityEngine;

public class CollisionListener : MonoBehaviour
{
    CollisionFunc callbacks;

    public void Register(CollisionFunc func)
    {
        if (callbacks != null)
            callbacks += func;
        else
            callbacks = func;
    }
    public void UnRegister(CollisionFunc func)
    {
        if (callbacks != null)
            callbacks -= func;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (callbacks != null)
            callbacks(collision);
    }
}
