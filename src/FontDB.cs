/*
 * Keeps the first FontDB as the static Instane and destroys the game object of any later copy. It
 * then loads the built-in Arial font in Awake.
 */
using UnityEngine;

public class FontDB : MonoBehaviour
{
    public static FontDB Instane;
    public Font SpeedUp;
    public Font Arial;

    void Awake()
    {
        if (Instane == null)
            Instane = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        Arial = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
    }
}
