/*
 * Destroys the whole UI hierarchy this object sits under when clicked.
 */
using UnityEngine;

public class ClosePanelOnClick : MonoBehaviour {
    public void OnClick() {
        Destroy(transform.root.gameObject);
    }
}
