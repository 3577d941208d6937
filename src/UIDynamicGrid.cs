/*
 * Sets the grid's cell width to NormalWidth times the main camera's aspect; for example, 50 at
 * 16:9 gives about 88.9.
 */
using UnityEngine;

public class UIDynamicGrid : UIGrid
{
    [Range(0, 100)]
    public float NormalWidth;

	// Use this for initialization
	void Awake ()
    {
        UpdateWidth();
	}

    [ContextMenu("UpdateWidth")]
    void UpdateWidth()
    {
        cellWidth = NormalWidth * Camera.main.aspect;
    }

}
