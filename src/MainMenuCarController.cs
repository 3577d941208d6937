/*
 * Drives the menu car slowly for 5.5 s at a minimum speed set for 4 km/h. It then brakes, lowering
 * that speed percent to zero over about one second of scaled time, and disables the CarMove.
 */
using System.Collections;
using UnityEngine;

public class MainMenuCarController : MonoBehaviour
{

    const float speedKMH = 4;
    CarMove car;

    void Awake()
    {
        car = GetComponent<CarMove>();
    }
    // Use this for initialization
    IEnumerator Start()
    {
        // 0.2778 converts km/h to m/s, so 4 km/h becomes about 1.11 m/s, and the search is bounded
        // by the car's maximum speed in m/s.
        car.percentOfMinSpeed = MathHelper.CurveBinarySearchForTime(car.speedCurve, speedKMH * 0.2778f, 100, 0.1F, car.maxSpeed * 0.2778f);
        car.enabled = true;

        yield return new WaitForSeconds(5.5f);

        float w = 0;

        float first = car.percentOfMinSpeed;

        car.braking = true;

        while (w < 1f)
        {
            car.percentOfMinSpeed = Mathf.Lerp(first, 0, w);
            w += Time.deltaTime;
            yield return null;
        }

        car.percentOfMinSpeed = 0;
        car.braking = false;
        car.enabled = false;
    }
}
