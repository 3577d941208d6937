/*
 * Shows tire marks and tire smoke when the CarMove is above 98 km/h and is either steering hard or
 * braking. Awake spawns one smoke system at each wheel anchor, and Update then switches each
 * side's trail and smoke together every frame. Emitting reports only the steering case, not
 * braking.
 */
using UnityEngine;

public class TireMarkController : MonoBehaviour
{
    public TrailRenderer left;

    public TrailRenderer right;
    public ParticleSystem smokeParticlePrefab;

    public Transform leftTr;

    public Transform rightTr;

    private ParticleSystem leftSmoke;
    private ParticleSystem rightSmoke;

    public bool Emitting { get; private set; }

    private CarMove carMove;

    private float DeltaSteer;

    private float accelerometerCurrntX;

    private void Awake()
    {
        // Each side gets its own instance of the prefab, parented to its anchor at zero offset, so
        // the setters and Update can toggle each side on its own.
        leftSmoke = GameObject.Instantiate(smokeParticlePrefab);
        leftSmoke.transform.SetParent(leftTr);
        leftSmoke.transform.localPosition = Vector3.zero;
        rightSmoke = GameObject.Instantiate(smokeParticlePrefab);
        rightSmoke.transform.SetParent(rightTr);
        rightSmoke.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Setting this turns the side's trail and its smoke on or off together.
    /// </summary>
    public bool LeftEnabled
    {
        get
        {
            return left.enabled;
        }
        set
        {
            left.enabled = value;
            leftSmoke.enableEmission = value;
        }
    }

    public bool RightEnabled
    {
        get
        {
            return right.enabled;
        }
        set
        {
            right.enabled = value;
            rightSmoke.enableEmission = value;
        }
    }

    public void Start()
    {
        carMove = GetComponent<CarMove>();
        leftSmoke.enableEmission = false;
        rightSmoke.enableEmission = false;
    }

    private void Update()
    {
        Emitting = false;
        // With accelerometerCurrntX at its default 0, a Steer of 0.6 gives a DeltaSteer of -0.6.
        // That passes the 0.45 threshold and marks the left side, while a Steer of -0.6 marks the
        // right.
        DeltaSteer = Mathf.Clamp(accelerometerCurrntX - carMove.Steer, -1f, 1f);
        if (carMove.FakeSpeedInKm > 98f)
        {
            if (Mathf.Abs(DeltaSteer) > 0.45f)
            {
                if (DeltaSteer < 0f)
                {
                    left.enabled = true;
                    right.enabled = false;
                    Emitting = true;
                    leftSmoke.enableEmission = true;
                    rightSmoke.enableEmission = false;
                }
                else
                {
                    left.enabled = false;
                    right.enabled = true;
                    Emitting = true;
                    leftSmoke.enableEmission = false;
                    rightSmoke.enableEmission = true;
                }
            }
            else
            {
                left.enabled = false;
                right.enabled = false;
                leftSmoke.enableEmission = false;
                rightSmoke.enableEmission = false;
            }
            // Braking overrides the steering choice and turns on both sides, but it leaves
            // Emitting as it was.
            if (carMove.braking)
            {
                left.enabled = true;
                right.enabled = true;
                leftSmoke.enableEmission = true;
                rightSmoke.enableEmission = true;
            }
        }
        else
        {
            // Below the speed threshold everything is off, braking included.
            left.enabled = false;
            right.enabled = false;
            leftSmoke.enableEmission = false;
            rightSmoke.enableEmission = false;
        }
    }
}
