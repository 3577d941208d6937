/*
 * Scrolls this renderer's texture offset at x and y units per second, wrapping each into one tile;
 * at 0.1, one full cycle takes 10 seconds.
 */
using UnityEngine;

public class TileAnimation : MonoBehaviour
{
    private Material myMat;

    private Vector2 offset;

    public float x = 0.1f;

    public float y = 0.1f;

    private void Start()
    {
        myMat = GetComponent<Renderer>().material;
    }

    private void Update()
    {
        offset.x = (offset.x + Time.deltaTime * x) % 1f;
        offset.y = (offset.y + Time.deltaTime * y) % 1f;
        myMat.mainTextureOffset = offset;
    }
}
