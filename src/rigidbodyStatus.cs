/*
 * Debug readout: two seconds after start it collects every Rigidbody in the scene once, then every
 * five seconds shows awake/total in a GUIText, such as 12/40.
 */
using UnityEngine;
using System.Collections;

public class RigidbodyStatus : MonoBehaviour
{
    public GUIText label;

    private int AliveCount;

	IEnumerator Start ()
    {
        yield return new WaitForSeconds(2);
        // Taken once, so bodies spawned later are not counted.
        Rigidbody[] bodys = FindObjectsOfType<Rigidbody>();

        while (true)
        {
            AliveCount = 0;
            for (int i = 0; i < bodys.Length; i++)
            {
                if (!bodys[i].IsSleeping())
                {
                    AliveCount++;
                }
            }

            label.text = AliveCount + "/" + bodys.Length;


            yield return new WaitForSeconds(5);
        }
	}
}
