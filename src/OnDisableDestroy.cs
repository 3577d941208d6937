/*
 * Destroys its own GameObject whenever this component is disabled, including when the object is
 * deactivated.
 */
using UnityEngine;

public class OnDisableDestroy : MonoBehaviour {

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
