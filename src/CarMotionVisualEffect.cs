using UnityEngine;

/// <summary>
/// Fakes body motion on the visual "Body" child: roll from lateral movement, yaw of the whole car,
/// pitch from acceleration and gear shifts, and ride height from a suspension percent.
/// </summary>
public class CarMotionVisualEffect : MonoBehaviour
{
    /// <summary>
    /// The minimum suspension distance, Ratio.
    /// </summary>
    public float minSuspensionDistance;

    /// <summary>
    /// The maximum suspension distance, Ratio.
    /// </summary>
    public float maxSuspensionDistance;

    /// <summary>
    /// The Transform that i am using to illusion body of my car.
    /// </summary>
    private Transform body;

    /// <summary>
    /// The Transform i am using.
    /// <remarks>That transform will have update with each physic clock.</remarks>
    /// </summary>
    private Transform myTransform;

    /// <summary>
    /// The CarMove module, i got this to get my car speed & currentGear.
    /// </summary>
    private CarMove car;

    /// <summary>
    /// Amount of each physic clock that will update it.
    /// </summary>
    private Vector3 newRotation;

    /// <summary>
    /// Amount of each physic clock that transform will updated.
    /// </summary>
    private float DeltaSteer;

    /// <summary>
    /// The last position that transform had in last physic clock.
    /// </summary>
    private float lastSteerValue;

    /// <summary>
    /// The Car acceleration.
    /// </summary>
    private float Acceleration;

    /// <summary>
    /// The SpeedInKM in last Physics clock, to calculate acceleration.
    /// </summary>
    private float lastSpeed;

    /// <summary>
    /// Contain amount of rotation that we want to set on y axis of body of car on each physic clock.
    /// </summary>
    private Vector3 RotationY = Vector3.zero;

    /// <summary>
    /// CurrentSuspentionPercent contain current suspention that i used in last physics time.
    /// </summary>
    private float CurrentSuspentionPercent = 0.5f;

    /// <summary>
    /// Max rotation that we could have on z axis of body of car.
    /// <remarks>Parameter is Constant</remarks>
    /// </summary>
    private const float MaxZRot = 10;

    /// <summary>
    /// Positive acceleration give amplifier.
    /// use it in Inspector
    /// </summary>
    public float PositiveAccelerationMultiplier = 1f;

    /// <summary>
    /// The positive acceleration multiplier speed, we will lerp in it on each physics step.
    /// Use it in Inspector.
    /// </summary>
    public float PositiveAccelerationMultiplierSpeed = 1f;

    /// <summary>
    /// The negative acceleration multiplier to get push a little for .
    /// use it in Inspector
    /// </summary>
    public float NegativeAccelerationMultiplier = 1f;

    /// <summary>
    /// The negative acceleration multiplier speed, we will lerp in it on each physics step.
    /// Use it in Inspector.
    /// </summary>
    public float NegativeAccelerationMultiplierSpeed = 1f;

    /// <summary>
    /// The minimum rotation we could have on X axis, (Minimum suspention)
    /// Use it in Inspector.
    /// </summary>
    public float MinRotationX = -30f;

    /// <summary>
    /// The maximum rotation we could have on X axis, (Maximum suspention)
    /// Use it in Inspector.
    /// </summary>
    public float MaxRotationX = 30f;

    /// <summary>
    /// The DirectionMultiplier is factor responsible for body turning on direction changing.
    /// Use it in Inspector.
    /// </summary>
    public float SteerMultiplier = 600f;

    /// <summary>
    /// The DirecterMultiplier is Speed of turning speed, we will lerp in DirecterMultiplierSpeed on physic step.
    /// Use it in Inspector.
    /// </summary>
    public float SteerMultiplierSpeed = 1f;

    /// <summary>
    /// The SteerRotationExtremum is rotation on y-axis on direction changing.
    /// </summary>
    public float SteerRotationExtremum = 280f;

    /// <summary>
    /// Speed of rotation on z-axis in steering changing moments. Yshift will lerp in this amount.
    /// </summary>
    public float SteerRotationSpeed = 1f;

    /// <summary>
    /// The Am, we are shocking in each Gear changing.
    /// <remarks>IF YOU CHANGE THIS. YOU SHOULD TEST WITH CAR GEARS. NOTE THAT CARS GEARS MAY BE CHANGED IN THEIR .CS FILE</remarks>
    /// </summary>
    public float GearChangingShockVolume = 0.03f;

    /// <summary>
    /// The GearChange Rotation Speed, that we are going to shift on X axis size in their body to imitate gear changing shocking.
    /// </summary>
    public float GearChangeEffectSpeed = 45;

    /// <summary>
    /// X-Axis rotation in gear shocks to illusion gear changes.
    /// </summary>
    public float GearXRotation = 4;

    /// <summary>
    /// Is AccelerationEffect allowed?
    /// </summary>
    [HideInInspector]
    public bool AcclerationEffect = true;


    void Awake()
    {
        myTransform = transform;

        // Requires a child named "Body"; without it this throws and no other method here works.
        body = transform.Find("Body").transform;

        car = GetComponent<CarMove>();

        lastSpeed = car.FakeSpeedInKm;
    }

    void OnLevelWasLoaded(int lvl)
    {
        ResetToDefault();
    }

    /// <summary>
    /// Reset all moving parameter in game.
    /// </summary>
    public void ResetToDefault()
    {
        DeltaSteer = 0;

        // Seeding with the current x keeps the first FixedUpdate after a reset from seeing a jump
        // in lateral position and snapping the body into a full roll.
        lastSteerValue = transform.position.x;

        lastSpeed = 0;

        Acceleration = 0;

        newRotation = Vector3.zero;
        body.localRotation = Quaternion.identity;
    }

    void FixedUpdate()
    {

        // Positive when the car moved toward negative x since the last physics step; used as the
        // steering signal.
        DeltaSteer = lastSteerValue - myTransform.position.x;



        // Roll is always kept within ±MaxZRot degrees. A larger SteerMultiplierSpeed makes the
        // lerp slower, not faster, because its reciprocal is used.
        newRotation.z = Mathf.Clamp(Mathf.Lerp(newRotation.z, -DeltaSteer * SteerMultiplier,
            Time.fixedDeltaTime * (1f / SteerMultiplierSpeed)), -MaxZRot, MaxZRot);

        // Yaw is frozen after a crash, so the crash physics is not fought by the steering
        // illusion.
        if (!car.Crashed)
        {
            RotationY.y = Mathf.Lerp(RotationY.y, -SteerRotationExtremum * DeltaSteer, Time.fixedDeltaTime * SteerRotationSpeed);

            myTransform.localEulerAngles = RotationY;
        }


        //////////// acceleration effect /////////////

        if (AcclerationEffect)
        {
            if (car.IsChangingGear)
            {
                float targetXRotaion = GearXRotation;

                // Uses Time.deltaTime inside FixedUpdate, which Unity reports as the fixed step
                // here; with GearChangeEffectSpeed 45 and a 0.02 s step the lerp factor is 0.9, so
                // the pitch nearly snaps to GearXRotation.
                newRotation.x = Mathf.Lerp(newRotation.x, targetXRotaion, GearChangeEffectSpeed * Time.deltaTime);

            }
            else
            {
                // Acceleration is computed as last minus current speed, so it is negative while
                // speeding up and positive while slowing down.
                if (Acceleration < 0)
                {

                    newRotation.x = Mathf.Clamp(Mathf.Lerp(newRotation.x, Acceleration * NegativeAccelerationMultiplier, Time.fixedDeltaTime * (1 / NegativeAccelerationMultiplierSpeed)), MinRotationX, MaxRotationX);
                }
                else
                {

                    // As with roll, a larger *Speed value slows the lerp; the result is always
                    // within MinRotationX..MaxRotationX.
                    newRotation.x = Mathf.Clamp(Mathf.Lerp(newRotation.x, Acceleration * PositiveAccelerationMultiplier, Time.fixedDeltaTime * (1 / PositiveAccelerationMultiplierSpeed)), MinRotationX, MaxRotationX);
                }


            }
        }
        else
        {
            newRotation.x = 0;
        }

        //////////////////////////////////////////////
        lastSteerValue = myTransform.position.x;

        body.localEulerAngles = newRotation;

        // Skipped while paused: with no speed change the next unpaused step would otherwise
        // compare against a stale speed and spike the pitch.
        if (Time.timeScale > 0)
        {
            // Speed in km/h per second; for example, dropping from 100 to 99 over a 0.02 s step
            // gives 50.
            Acceleration = (lastSpeed - car.FakeSpeedInKm) / Time.fixedDeltaTime;

            lastSpeed = car.FakeSpeedInKm;
        }
    }

    /// <summary>
    /// Gets or sets the suspension distance percent.
    /// </summary>
    /// <value>The suspension distance persent.</value>
    public float SuspensionDistancePersent
    {
        get
        {
            return CurrentSuspentionPercent;
        }
        set
        {
            // Lets the suspension be set before Awake has run, for example from another
            // component's initialisation.
            if (body == null)
            {
                Awake();
            }
            CurrentSuspentionPercent = Mathf.Clamp01(value);

            Vector3 v = body.localPosition;

            // With min 0.1, max 0.3 and 50 percent, the body sits at y = 0.2.
            v.y = Mathf.Lerp(minSuspensionDistance, maxSuspensionDistance, CurrentSuspentionPercent);

            body.localPosition = v;
        }
    }
}
