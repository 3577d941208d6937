/*
 * Turns the garage platform about the vertical axis from one-finger touch drags or held-mouse
 * drags. Each frame it eases the shown angle toward a target angle, and MoveToZero eases it back
 * to 0 over time.
 */
using UnityEngine;
using System.Collections;

public class GaragePlatform : MonoBehaviour
{
    public float Speed = 1;
    float teta;
    float targetTeta;

    float moveDamper = 1;
    Transform myTransform;

    void Awake()
    {
        myTransform = transform;
    }

    void Update()
    {
        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Moved)
        {
            // Dragging right lowers the angle, and adding 360 before % 360 wraps it, e.g. 10 − 30
            // + 360 = 340.
            targetTeta = Mathf.Abs(targetTeta + -1 * Input.touches[0].deltaPosition.x * Time.deltaTime * Speed + 360) % 360;
        }
        else if (Input.GetMouseButton(0) && (Input.GetAxis("Mouse X") != 0))
        {
            targetTeta = Mathf.Abs(targetTeta + -1 * Input.GetAxis("Mouse X") * Time.deltaTime * Speed + 360) % 360;
        }
        teta = Mathf.LerpAngle(teta, targetTeta, Time.deltaTime * moveDamper) % 360;
        myTransform.rotation = Quaternion.Euler(0, teta, 0);
    }

    public void MoveToZero(float Time)
    {
        StartCoroutine(GoZero(Time));
    }

    IEnumerator GoZero(float time)
    {
        float cnt = 0;
        while (cnt < 1)
        {
            // Setting teta and targetTeta together stops Update from pulling the platform back
            // toward the old target.
            targetTeta = teta = Mathf.LerpAngle(teta, 0, cnt) % 360;
            // A higher time finishes sooner: cnt reaches 1 after about 1/time seconds.
            cnt += Time.deltaTime * time;
            yield return null;
        }
    }
}
