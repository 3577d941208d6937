/*
 * Feeds the player's forward travel into ScoreManager each physics step: total distance along z
 * from a base point, plus the part driven faster than 70 km/h.
 */
using UnityEngine;
public class DistanceScoreController : MonoBehaviour
{
    private Transform myTransform;
    private CarMove myCar;

    private float previousZ;
    private float BaseZ;//to sync between client
    
    void Awake()
    {
        myTransform = transform;
        myCar = GetComponent<CarMove>();

        previousZ = myTransform.position.z;
        CalculateBaseZ();
        LevelChange.OnLevelWasLoaded += CalculateBaseZ;
    }

    void OnDestroy()
    {
        LevelChange.OnLevelWasLoaded -= CalculateBaseZ;
    }

    void FixedUpdate()
    {
        if (!myCar.Crashed && GameManager.Instance.GameStarted)
        {
            ScoreManager.Instance.SetDistanceAmount(myTransform.transform.position.z - BaseZ);
            if (!GameManager.Instance.Paused)
            {
                float deltaDistanceInMeter = myTransform.position.z - previousZ;
                // Metres per step divided by the step time gives m/s, and times 3.6 gives km/h;
                // for example, 0.5 m in 0.02 s is 90 km/h, which counts.
                float deltaDistanceInKm = deltaDistanceInMeter / Time.deltaTime * 3.6f;
                if (deltaDistanceInKm > 70)
                    ScoreManager.Instance.IncremeantHighSpeedDistanceAmount(deltaDistanceInMeter);
            }
            // previousZ also moves while crashed, not started or paused, so no stored gap is later
            // credited as one huge step.
            previousZ = myTransform.position.z;
        }
        else
            previousZ = myTransform.position.z;
    }

    void CalculateBaseZ()
    {
        BaseZ = 0;
        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
        {
            BaseZ = -160;
        }
    }
}
