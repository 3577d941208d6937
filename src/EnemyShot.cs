/*
 * Drives an enemy gun turret through three states: Idle, Shooting and Reload. Update runs the
 * handler for the current state each frame, and Switch changes state and raises OnStateChange. The
 * target is set from outside, and InRange, InView and BehindSmoke decide whether the turret may
 * engage it. Each Shot aims at the target's collider centre and spawns a pooled muzzle flash and a
 * trace or projectile. For hitscan guns it also raycasts and damages every qualifying collider
 * along the ray. The three pools are created in Awake and cleared in OnDestroy.
 */
using System;
using UnityEngine;

public class EnemyShot : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds between shots; DoShootingJobs compares it with the time since ShotTime.
    /// </summary>
    public float Delay = 0.5f;
    public float ReloadDelay = 2f;
    public int AmmoPerMagazine = 7;
    /// <summary>
    /// Half-width in degrees of the engagement cone around BaseForwardVector, used by InView and by
    /// LookAtTargetClamped.
    /// </summary>
    public float Angle = 50f;

    public ShootingState state = ShootingState.Idle;
    public float Range = 25f;
    public float RotationSpeed = 10f; // speed this AI turns to face the target
    public float Damage = 5f;
    public System.Action<ShootingState> OnStateChange = (a) => { };
    /// <summary>
    /// Scale of the random offset added to the normalized shot direction in Shot.
    /// </summary>
    public float ErrorRadius = 0.05f;

    private Transform target;
    public Transform Target { get { return target; } set { target = value; } }

    [NonSerialized, HideInInspector]
    public Vector2 BaseForwardVector;

    public GameObject BulletTrace;
    public GameObject Muzzle;
    public Transform BulletTransform;
    public GameObject BulletHitParticle;

    public bool IsProjectile;

    Quaternion StartingRot;

    private CarMove carMove;
    private float ReloadTime, ShotTime;
    private int CurrentAmmo;

    float StartYRot;
    Transform RootTransform;
    string RootTag;

    PoolContainer muzzleContainer;
    PoolContainer traceContainer;
    PoolContainer hitParticleContainer;

    private void OnDestroy()
    {
        if (traceContainer != null)
            traceContainer.Clear();
        if (hitParticleContainer != null)
            hitParticleContainer.Clear();
    }

    private void Awake()
    {
        // Muzzle flashes are parented to BulletTransform so they follow the barrel; traces and hit
        // particles stay unparented.
        if (Muzzle != null)
            muzzleContainer = new PoolContainer(Muzzle, 5, BulletTransform, true);
        if (BulletTrace != null)
            traceContainer = new PoolContainer(BulletTrace, 6, null, false);
        if (BulletHitParticle != null)
            hitParticleContainer = new PoolContainer(BulletHitParticle, 6, null, false);
    }

    void Start()
    {
        BaseForwardVector = new Vector2(this.transform.forward.x, this.transform.forward.z);
        BaseForwardVector.Normalize();

        CurrentAmmo = AmmoPerMagazine;
        carMove = transform.root.gameObject.GetComponent<CarMove>();
        StartingRot = this.transform.rotation;
        StartYRot = this.transform.eulerAngles.y;
        RootTransform = this.transform.root;
        RootTag = RootTransform.tag;
    }

    bool InRange()
    {
        // Projectile weapons also need the target more than 8 units away, so rockets are not fired
        // at point-blank targets.
        if (!IsProjectile)
            return Vector3.Distance(Target.position, this.transform.position) < Range;
        else
        {
            float minDist = 8;
            float dist = Vector3.Distance(Target.position, this.transform.position);
            return dist < Range && dist > minDist;
        }
    }
    bool InView()
    {
        Vector2 targetVec = new Vector2(Target.position.x - this.transform.position.x, Target.position.z - this.transform.position.z);
        targetVec.Normalize();

        // Compares the cosine of the angle between the two unit vectors. With Angle 50, cos is
        // about 0.64, so targets up to 50 degrees either side of the base heading count as in
        // view.
        return Vector2.Dot(targetVec, BaseForwardVector) >= Mathf.Cos(Angle * Mathf.Deg2Rad);
    }

    bool BehindSmoke()
    {
        // Only matters when the turret's root is tagged Enemy and the target is ahead of it in z;
        // then an active smoke item blocks the shot.
        return RootTag == "Enemy" && Target.position.z > RootTransform.position.z ? CareerSmokeItem.IsInUse : false;
    }

    float angleToTarget;

    void LookAtTarget()
    {
        var dirVec = Target.position - this.transform.position;
        dirVec.y = 0;
        dirVec.Normalize();

        // Turns gradually toward the target, and stores the remaining gap in angleToTarget so Shot
        // can tell whether the turret is still turning.
        Quaternion Rotation = Quaternion.LookRotation(Target.position - this.transform.position, Vector3.up);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Rotation, RotationSpeed * Time.deltaTime);
        angleToTarget = Quaternion.Angle(this.transform.rotation, Rotation);

        // Zeroing local pitch and roll after the slerp keeps the turret level, so only yaw follows
        // the target.
        var rot = this.transform.localEulerAngles;
        rot.x = 0;
        rot.z = 0;
        this.transform.localEulerAngles = rot;
    }
    float ClampAngle(float current, float Min, float Max)
    {
        // Wraps the angle into 0–360 before clamping. For example, StartYRot 90 and Angle 50 give
        // the range 40–140, so a heading of 170 is clamped to 140.
        while (current < 0)
            current += 360;
        while (current > 360)
            current -= 360;
        return Mathf.Clamp(current, Min, Max);
    }

    void LookAtTargetClamped()
    {
        // The previous yaw is kept so the clamped yaw can be approached from it at a limited rate,
        // six times RotationSpeed degrees per second.
        var lastRot = this.transform.eulerAngles.y;

        LookAtTarget();

        while (StartYRot < 0)
            StartYRot += 360;
        while (StartYRot > 360)
            StartYRot -= 360;

        var newRot = this.transform.eulerAngles;

        float clampedYRot = ClampAngle(newRot.y, StartYRot - Angle, StartYRot + Angle);
        newRot.y = Mathf.MoveTowardsAngle(lastRot, clampedYRot, RotationSpeed * 6 * Time.deltaTime);

        this.transform.eulerAngles = newRot;
    }

    void ToFirstRotation()
    {
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, StartingRot, RotationSpeed * Time.deltaTime);
    }

    void ShowShotVisuals(RaycastHit hit)
    {
        var trace = Instantiate(BulletTrace, BulletTransform.position, Quaternion.LookRotation(hit.point - this.transform.position)) as GameObject;
        trace.GetComponent<BulletTrace>().Target = hit.point;
    }

    void ShowShotVisuals(Vector3 dir)
    {
        // Every shot draws a trace or projectile from traceContainer, whether or not a muzzle pool
        // exists.
        if (muzzleContainer != null)
            muzzleContainer.Spawn(BulletTransform.position, Quaternion.LookRotation(dir), BulletTransform);

        GameObject bullet_trace = traceContainer.Spawn(BulletTransform.position, Quaternion.LookRotation(dir), null);
        // A hitscan trace is sent toward a point 100 units along the shot direction. A projectile
        // instead takes its owner's root tag, so it can ignore its own side, and it takes this
        // gun's damage.
        if (!IsProjectile)
            bullet_trace.GetComponent<BulletTrace>().SetTarget(BulletTransform.position + dir * 100);
        else
        {
            Projectile pj = bullet_trace.GetComponent<Projectile>();
            pj.BaseTag = this.transform.root.tag;
            pj.Damage = Damage;
        }
    }

    void ShowShotImpact(RaycastHit hit)
    {
        if (hitParticleContainer != null)
            hitParticleContainer.Spawn(hit.point, Quaternion.identity, hit.collider.transform);
    }

    void OnHitTarget(RaycastHit hit)
    {
        // Player colliders take damage through Health; Enemy, SOS, Scort and Copter colliders take
        // it through EnemyHealth. Other tags take no damage.
        if (hit.collider.CompareTag("Player"))
        {
            hit.collider.gameObject.GetComponent<Health>().ModifyHealth(Damage);
        }
        else if (hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("SOS") || hit.collider.CompareTag("Scort"))
        {
            hit.collider.gameObject.GetComponent<EnemyHealth>().ModifyHealth(Damage);
        }
        else if (hit.collider.CompareTag("Copter"))
        {
            hit.collider.gameObject.GetComponent<EnemyHealth>().ModifyHealth(Damage);
        }
    }

    void Shot()
    {
        CurrentAmmo--;

        // Aims at the collider's bounds centre when there is one, so the shot does not go to the
        // model's pivot.
        Collider collider = Target.GetComponent<Collider>();
        var targetPos = collider == null ? Target.position : collider.bounds.center;

        Vector3 dir = targetPos - BulletTransform.position;
        dir.Normalize();
        // While the turret is still more than 10 degrees off target, the shot follows the barrel's
        // horizontal heading and keeps only the vertical aim toward the target.
        if (angleToTarget > 10)
        {
            dir.x = this.transform.forward.x;
            dir.z = this.transform.forward.z;
        }

        float range = Range;

        dir += UnityEngine.Random.insideUnitSphere * ErrorRadius;

        ShowShotVisuals(dir);

        // Projectiles deal their own damage on impact, so no raycast is done for them.
        if (IsProjectile)
            return;

        // The ray starts at the turret's transform rather than BulletTransform and is limited to
        // Range.
        var hits = Physics.RaycastAll(this.transform.position, dir, range);

        if (hits == null)
            return;

        var myPos = this.transform.position;
        // The comparator orders hits by squared distance from the turret, farthest first.
        Array.Sort(hits, (a, b) =>
        {
            var dir1 = b.point - myPos;
            float mag1 = dir1.sqrMagnitude;
            return mag1.CompareTo((a.point - myPos).sqrMagnitude);
        });

        for (int i = 0; i < hits.Length; ++i)
        {
            var hit = hits[i];

            // Skips the owner's root collider, IgnoreRaycast-layer objects and triggers. Every
            // other hit gets an impact effect and damage, not only the first one.
            if (hit.collider == this.transform.root.GetComponent<Collider>())
                continue;

            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("IgnoreRaycast") || hit.collider.isTrigger)
                continue;

            ShowShotImpact(hit);

            OnHitTarget(hit);
        }
    }

    void DoShootingJobs()
    {
        if (Target == null)
        {
            Switch(ShootingState.Idle);
            return;
        }

        LookAtTarget();

        // The shot timer is checked before the range, view and smoke tests, so the turret can fire
        // in the same frame it falls back to Idle. An empty magazine switches to Reload straight
        // away.
        if (Time.time - ShotTime > Delay)
        {
            ShotTime = Time.time;
            Shot();
            if (CurrentAmmo <= 0)
            {
                Switch(ShootingState.Reload);
                return;
            }
        }

        if (!InRange() || !InView() || BehindSmoke())
        {
            Switch(ShootingState.Idle);
            return;
        }
    }

    void Switch(ShootingState NewState)
    {
        state = NewState;

        if (OnStateChange != null)
            OnStateChange(state);

        // Entering Reload stamps ReloadTime, and DoReloadJobs measures ReloadDelay from that
        // moment.
        if (state == ShootingState.Reload)
            ReloadTime = Time.time;
    }

    void DoIdleJobs()
    {
        // While idle the turret keeps easing back to its starting rotation.
        ToFirstRotation();
        if (Target == null)
            return;
        if (InRange() && InView())
        {
            // If a target is in range and view but the magazine is empty, the turret reloads
            // before shooting.
            if (CurrentAmmo > 0)
                Switch(ShootingState.Shooting);
            else
                Switch(ShootingState.Reload);
        }
    }

    void DoReloadJobs()
    {
        LookAtTarget();
        if (Time.time - ReloadTime > ReloadDelay)
        {
            // After ReloadDelay the magazine is refilled, and the turret resumes shooting only if
            // the target is still valid.
            CurrentAmmo = AmmoPerMagazine;

            if (Target != null && InRange() && InView())
                Switch(ShootingState.Shooting);
            else
                Switch(ShootingState.Idle);
        }
    }


    void Update()
    {
        // A disabled CarMove on the root freezes the turret entirely.
        if (carMove != null && !carMove.enabled)
            return;
        if (Target == null)
        {
            // The state is set directly here, so OnStateChange is not raised when the target
            // disappears.
            state = ShootingState.Idle;
        }

        switch (state)
        {
            case ShootingState.Idle:
                DoIdleJobs();
                break;
            case ShootingState.Shooting:
                DoShootingJobs();
                break;
            case ShootingState.Reload:
                DoReloadJobs();
                break;
        }
    }
}
