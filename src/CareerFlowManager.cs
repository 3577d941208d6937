using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a career race's traffic of enemies: each enemy of the wave, parked by GameManagerAgent,
/// joins the road once the player has driven its DistToActive, and backup (SOS) cars join on
/// request. Listeners hear of both through OnEnemySpawn and OnSosSpawn.
/// </summary>
public class CareerFlowManager : MonoBehaviour
{
    public static CareerFlowManager Instance { get; private set; }

    public Action OnEnemySpawn;
    public Action OnSosSpawn;

    /// <summary>
    /// Suspects (police mode) join ahead of the player, police cars (wanted mode) behind, and
    /// backup cars behind.
    /// </summary>
    const float EnemyAheadOffset = 60f;
    const float EnemyBehindOffset = 40f;
    const float SosBehindOffset = 20f;

    Transform player;
    CarMove playerMove;
    EnemyVehichleData[] enemies;
    bool[] activated;

    public static CareerFlowManager GetFlowManager()
    {
        return Instance;
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void Start()
    {
        FindPlayer();
        CareerJobs jobs = FindObjectOfType<CareerJobs>();
        if (jobs != null && jobs.datas != null && GameManager.Instance.CareerModeWaveIndex < jobs.datas.Length)
        {
            enemies = jobs.datas[GameManager.Instance.CareerModeWaveIndex].Enemies;
        }
        if (enemies == null)
            enemies = new EnemyVehichleData[0];
        activated = new bool[enemies.Length];
    }

    void Update()
    {
        if (player == null && !FindPlayer())
            return;

        bool spawned = false;
        for (int i = 0; i < enemies.Length; i++)
        {
            // Copters carry only extraData and no object, so they are not placed here.
            if (activated[i] || enemies[i].Obj == null || player.position.z < enemies[i].DistToActive)
                continue;
            activated[i] = true;
            PlaceOnRoad(enemies[i].Obj, GameManager.Instance.careerGameMode == CareerGameMode.police ? EnemyAheadOffset : -EnemyBehindOffset);
            spawned = true;
        }
        if (spawned && OnEnemySpawn != null)
            OnEnemySpawn();
    }

    public void SpawnSos(GameObject sos)
    {
        PlaceOnRoad(sos, -SosBehindOffset);
        if (OnSosSpawn != null)
            OnSosSpawn();
    }

    public GameObject SpawnMotorSos(GameObject motor)
    {
        SpawnSos(motor);
        return motor;
    }

    /// <summary>
    /// Enemy and escort healths of the cars on the road; parked or stopped cars are left out.
    /// </summary>
    public List<EnemyHealth> GetEnemyHealths()
    {
        List<EnemyHealth> result = new List<EnemyHealth>();
        AddHealths(GameObject.FindGameObjectsWithTag("Enemy"), result);
        AddHealths(GameObject.FindGameObjectsWithTag("Scort"), result);
        return result;
    }

    public Health GetPlayerHealth()
    {
        if (player == null && !FindPlayer())
            return null;
        return player.GetComponent<Health>();
    }

    void AddHealths(GameObject[] cars, List<EnemyHealth> result)
    {
        for (int i = 0; i < cars.Length; i++)
        {
            EnemyHealth health = cars[i].GetComponent<EnemyHealth>();
            CarMove move = cars[i].GetComponent<CarMove>();
            if (health != null && (move == null || move.enabled))
                result.Add(health);
        }
    }

    /// <summary>
    /// Puts the car in the player's lane at the given distance from the player and lets it drive
    /// at the player's speed.
    /// </summary>
    void PlaceOnRoad(GameObject car, float zOffset)
    {
        float x = DozdMoveMentAI.LinesX[NearestLine(player.position.x)];
        car.transform.position = new Vector3(x, car.transform.position.y, player.position.z + zOffset);
        GameManagerAgent.SetEnemyAdtiveState(car, true, playerMove != null ? playerMove.CurrentPercentOfSpeed : 0f);
    }

    static int NearestLine(float x)
    {
        int best = 0;
        for (int i = 1; i < DozdMoveMentAI.LinesX.Length; i++)
        {
            if (Mathf.Abs(DozdMoveMentAI.LinesX[i] - x) < Mathf.Abs(DozdMoveMentAI.LinesX[best] - x))
                best = i;
        }
        return best;
    }

    bool FindPlayer()
    {
        GameObject go = GameObject.FindWithTag("Player");
        if (go == null)
            return false;
        player = go.transform;
        playerMove = go.GetComponent<CarMove>();
        return true;
    }
}
