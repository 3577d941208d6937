/*
 * One frame after start, spaces the Middles transforms evenly in height between Base and Top. If
 * Base is not assigned, it looks up a child named Base.
 */
using System.Collections;
using UnityEngine;

public class SuspensionEffect : MonoBehaviour
{
    public Transform[] Middles;
    public Transform Top;
    public Transform Base;


    IEnumerator Start ()
    {
        yield return null;
        if (Base == null)
            Base = transform.Find("Base");

        ArrangePositions ();
    }

    public void ArrangePositions ()
    {
        float distance = Top.position.y - Base.position.y;
        // With Base at y 0, Top at y 3 and two middles, the step is 1, which places them at 1 and
        // 2; x and z stay unchanged.
        distance = distance / (Middles.Length + 1);

        for (int i = 0; i < Middles.Length; i++)
        {
            var pos = Middles[i].position;
            pos.y = (Base.position.y + ((i+1) * distance))  ;
            Middles[i].position = pos;
        }
    }
}
