using System;
using UnityEngine;

/// <summary>
/// On the CareerDutiesManager prefab that GameManagerAgent puts in a career level: follows the
/// wave's duties (CareerData goals, -1 for none) while the race runs, loses the race when the player
/// car is wrecked or, in police mode, when the suspects get away, and on either end fills
/// CareerModeStats (stars 0 task, 1 time or no crash, 2 health) and shows the result menu.
/// </summary>
public class CareerDutiesManager : MonoBehaviour
{
    /// <summary>
    /// Police mode: the losing gauge fills while a suspect is farther than this.
    /// </summary>
    public float MaxAllowedDistance = 150f;
    public float MinHealthForStar = 50f;
    public string ResultMenuName = "CareerResultUI";

    const float UpdateRate = 0.1f;

    CareerData data;
    EnemyVehichleData[] enemies;
    EnemyHealth[] healths;
    float[] startHealths;
    Transform player;
    CarMove playerMove;
    Health playerHealth;
    float startPlayerHealth;
    DistanceLoseBase loseLogic;
    float timer;
    float updateFillUp;
    bool ended;

    void Start()
    {
        CareerModeStats.Instance.Reset();
        data = FindObjectOfType<CareerJobs>().datas[GameManager.Instance.CareerModeWaveIndex];
        enemies = data.Enemies != null ? data.Enemies : new EnemyVehichleData[0];
        healths = new EnemyHealth[enemies.Length];
        startHealths = new float[enemies.Length];
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].Obj == null)
                continue;
            healths[i] = enemies[i].Obj.GetComponent<EnemyHealth>();
            if (healths[i] != null)
                startHealths[i] = healths[i].GetHealth();
        }

        GameObject car = GameObject.FindWithTag("Player");
        player = car.transform;
        playerMove = car.GetComponent<CarMove>();
        playerHealth = car.GetComponent<Health>();
        startPlayerHealth = playerHealth.GetHealth();
        playerHealth.RegisterOnGameOver(delegate { Finish(false, CareerModeStats.LoseReason.None); });

        if (GameManager.Instance.careerGameMode == CareerGameMode.police)
            loseLogic = new LosingSuspectLogic(MaxAllowedDistance);
    }

    void Update()
    {
        if (ended || !GameManager.Instance.GameStarted || GameManager.Instance.Paused)
            return;
        timer += Time.deltaTime;
        updateFillUp += Time.deltaTime;
        if (updateFillUp < UpdateRate)
            return;
        float rate = updateFillUp;
        updateFillUp = 0;

        if (DutiesDone())
            Finish(true, CareerModeStats.LoseReason.None);
        else if (loseLogic != null)
            UpdateLoseLogic(rate);
    }

    bool DutiesDone()
    {
        CurrentClassicStat stat = ScoreManager.Instance.currentClassicStat;
        // DistanceAmount is in km, Dist in metres.
        return Reached(data.Dist, stat.DistanceAmount * 1000f)
            && Reached(data.CloseTakes, stat.OverTakeAmount)
            && Reached(data.ZicZacs, stat.ZicZacAmount)
            && Reached(data.WholeDamage, DamageDealt())
            && Reached(data.Cars, Destroyed(EnemyVehichleData.Type.Car))
            && Reached(data.HeliCopters, Destroyed(EnemyVehichleData.Type.Copter))
            && Reached(data.Motors, Destroyed(EnemyVehichleData.Type.Motor));
    }

    static bool Reached(float goal, float value)
    {
        return goal == -1 || value >= goal;
    }

    /// <summary>
    /// Health taken from every enemy of the wave, escorts included; a destroyed car gave all it had.
    /// </summary>
    float DamageDealt()
    {
        float damage = 0;
        for (int i = 0; i < healths.Length; i++)
        {
            if (ReferenceEquals(healths[i], null))
                continue;
            damage += healths[i] == null ? startHealths[i] : startHealths[i] - Mathf.Max(healths[i].GetHealth(), 0);
        }
        return damage;
    }

    /// <summary>
    /// Targets (not escorts) of the type that were wrecked or destroyed.
    /// </summary>
    int Destroyed(EnemyVehichleData.Type type)
    {
        int count = 0;
        for (int i = 0; i < healths.Length; i++)
        {
            if (enemies[i].type == type && !enemies[i].IsScort && !ReferenceEquals(healths[i], null) && (healths[i] == null || healths[i].GetHealth() <= 0))
                count++;
        }
        return count;
    }

    /// <summary>
    /// Feeds the gauge the nearest and farthest suspect on the road; parked and wrecked ones are
    /// left out, and with none on the road the gauge waits.
    /// </summary>
    void UpdateLoseLogic(float rate)
    {
        float minDist = Mathf.Infinity;
        float maxDist = 0;
        bool any = false;
        for (int i = 0; i < healths.Length; i++)
        {
            if (enemies[i].IsScort || healths[i] == null || healths[i].GetHealth() <= 0)
                continue;
            CarMove move = healths[i].GetComponent<CarMove>();
            if (move == null || !move.enabled)
                continue;
            float dist = Vector3.Distance(player.position, healths[i].transform.position);
            minDist = Mathf.Min(minDist, dist);
            maxDist = Mathf.Max(maxDist, dist);
            any = true;
        }
        if (!any)
            return;

        loseLogic.Update(minDist, maxDist, playerMove.CurrentPercentOfSpeed, rate);
        InGameUIController ui = InGameUIController.Instance;
        if (ui != null)
        {
            ui.BustingObj.SetActive(loseLogic.gameOverValue > 0);
            loseLogic.UpdateUI(ui.BustingProgress, ui.BustingLocalize);
        }
        if (loseLogic.gameOverValue >= 1)
            Finish(false, loseLogic.ReasonForLost);
    }

    void Finish(bool won, CareerModeStats.LoseReason reason)
    {
        if (ended)
            return;
        ended = true;
        CareerModeStats stats = CareerModeStats.Instance;
        stats.SetTimer(TimeSpan.FromSeconds(timer));
        if (won)
        {
            stats.SetCheck(0);
            // DesiredTime is in minutes; hostage levels give this star for taking no hit instead.
            if (GameManager.Instance.careerState.HostageLevel ? playerHealth.GetHealth() >= startPlayerHealth : timer <= data.DesiredTime * 60f)
                stats.SetCheck(1);
            if (playerHealth.GetHealth() >= MinHealthForStar)
                stats.SetCheck(2);
        }
        else
        {
            stats.Reason = reason;
        }
        GameManager.Instance.EndGame();
        GameManager.Instance.Pause();
        MenuManager.Instance.Show(ResultMenuName);
    }
}
