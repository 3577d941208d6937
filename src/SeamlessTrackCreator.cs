/*
 * Builds an endless road from a pool of track pieces laid end to end along world z. Awake picks
 * the environment, instantiates the pool, lays out numberOfTracksInuse pieces and, outside network
 * mode, fills them with traffic. After that, each NextTrack call, made from SeamlessMover
 * triggers, frees the oldest piece's pool slot and moves a randomly chosen free piece to the
 * front. That piece then gets traffic, or in realtime network mode OnHitTrackMover is raised
 * instead. In network mode the System.Random is reseeded from the shared state, so the same seed
 * yields the same picks. Awake also starts the day/night clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-environment data: its track prefabs and, when UseNewDayNightSystem is set, the agent prefab
/// to spawn.
/// </summary>
[Serializable]
public class EnvironmentTracksData
{
    public string environmentName;
    public DynamicGameObject[] TracksPrefabs;
    public bool UseNewDayNightSystem;
    [Header("Day Night Agent prefab")]
    public DynamicGameObject DayNightAgent;
}
public class SeamlessTrackCreator : MonoBehaviour {
    /// <summary>
    /// Remembers a detached transform and its former parent, so it can be reattached later.
    /// </summary>
    struct IgnoredMesh
    { 
        public Transform selfTransform;
        public Transform originalParent;
    }
    public static SeamlessTrackCreator Instance
    {
        get;
        private set;
    }
    public int currentEnvironmentIndex {
        get;
        private set;
    }
  

    /// <summary>
    /// Pieces live at once; also the smallest pool size.
    /// </summary>
    public int numberOfTracksInuse=5;

    /// <summary>
    /// Number of pieces behind z = 0: piece i sits at (i - MidTrackIndex) * TracksLen, so with 5
    /// pieces and 1 behind they sit at z ≈ -135.9, 0, 135.9, 271.9 and 407.8.
    /// </summary>
    public int MidTrackIndex = 1;
    public EnvironmentTracksData[] Tracks;
    public float TracksLen = 135.938f;
    public float Y_OffsetPosition = - 0.16f;
    public GameObject TrafficRemover;
    private int currentTrackIndex;
    /// <summary>
    /// Every pool index is in exactly one of these two lists; choisedIndexes keeps choice order, so
    /// its first entry is the oldest piece in use.
    /// </summary>
    private List<int> availableIndexes=new List<int>();
    private List<int> choisedIndexes = new List<int>();
    private GameObject[] TracksInuseList;
    private GameObject[] AllPooledTracks;
    private List<IgnoredMesh> ignoredMeshes=new List<IgnoredMesh>();
    private bool lightsActive;
    private System.Random random = new System.Random();
    Plane[] planes;
    private Transform Player;
    private Camera mainCamera;

    /// <summary>
    /// Starts as a no-op, so invoking it with no subscribers does nothing.
    /// </summary>
    public System.Action<int> OnHitTrackMover=new Action<int>((int a) => { return; });
    public DynamicGameObject TracksNetworkAgentPrefab;


    bool initialized = false;
    public void Awake()
    {
        // Makes a repeated Awake call return early.
        if(initialized)
        {
            return;
        }
        else
        {
            initialized = true;
        }
        if(Instance==null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogWarning("There are two or more SeamlessTrackCreator in this scene. plz add only one");
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }

        
        FindCurrentEnvironmentCurrentIndex();


        TracksInuseList = new GameObject[numberOfTracksInuse];
        // The pool holds the larger of the prefab count and the pieces in use; with 3 prefabs and
        // 5 in use, the loop builds prefabs 0, 1, 2, 0, 1, parked at -500 on every axis.
        AllPooledTracks = new GameObject[Mathf.Max(Tracks[currentEnvironmentIndex].TracksPrefabs.Length, numberOfTracksInuse)];

        currentTrackIndex = 0;

        for(int i = 0; i < AllPooledTracks.Length; i++)
        {
            AllPooledTracks[i] = Instantiate<GameObject>(Tracks[currentEnvironmentIndex].TracksPrefabs[i % Tracks[currentEnvironmentIndex].TracksPrefabs.Length], Vector3.one * -500, Quaternion.identity);
            availableIndexes.Add(i);
        }
        if (GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
        {
            PlaceInitialTracks();
        }
        else
        {
            // Reseeding before placement makes the initial picks follow the shared seed.
            SetRandomSeed(GameManager.Instance.RealtimeNetworkState.RandomSeed);
            PlaceInitialTracks();

        }
        // Needs an object tagged Player; without one this line throws.
        Player = GameObject.FindWithTag("Player").transform;
        InitLightningSystem();
    }
    public void NextTrack()
    {
        // Freeing the oldest slot before choosing keeps a free slot available, and the freed piece
        // can be picked again at once; PositionNewTrack reads currentTrackIndex before it is
        // incremented.
        availableIndexes.Add(choisedIndexes[0]);
        choisedIndexes.RemoveAt(0);
        UpdateTrackList();
        PositionNewTrack();
        currentTrackIndex++;


    }
    public void PlaceInitialTracks()
    {
        for (int i = 0; i < TracksInuseList.Length; i++)
        {
            
            TracksInuseList[i] = AllPooledTracks[ChooseTrackNumber()];
        }
        PositionAllTracks();
    }
    public void SetRandomSeed(int seed)
    {
        this.random = new System.Random(seed);
    }
    public void PopulateATrackWithTraffics(int trackIndex)
    {
        // The bound covers z from (trackIndex - 1) to trackIndex pieces, e.g. 135.9 to 271.9 for
        // trackIndex 2, and the remover moves to its far end.
        this.TrafficRemover.transform.position = Vector3.forward * trackIndex * TracksLen + Vector3.up * this.Y_OffsetPosition;
        Bounds b = new Bounds();
        b.SetMinMax(new Vector3(0, 0, (trackIndex - 1) * TracksLen), new Vector3(0, 0, trackIndex * TracksLen));
        TrafficManager.Instance.PlaceCars(b);
    }
    public void PlaceInitialTraffics()
    {
        // Starting at 1 fills the pieces from z = 0 forward, skipping the stretch behind the
        // start.
        for (int i = 1; i < TracksInuseList.Length; i++)
        {
            PopulateATrackWithTraffics(i);
        }
    }
    public void EnableTrafficRemover(int index)
    {
        this.TrafficRemover.transform.position = Vector3.forward * (index + 1) * TracksLen + Vector3.up * this.Y_OffsetPosition;
        this.TrafficRemover.SetActive(true);
    }
    int CurrentTrackIndex = -1;
    /// <summary>
    /// Shared by PutTrafficForAI and PositionNewTrack, so an index raised by either one suppresses
    /// lower or equal indexes from both.
    /// </summary>
    int lastMoverTrackIndex = -1;

    public void PutTrafficForAI(float ZPosition)
    {
        // Example: z = 300 gives ceil(300 / 135.938) = 3, plus 1 = 4, so with 5 pieces in use the
        // event is raised with 9.
        int trackIndex = Mathf.CeilToInt(ZPosition / TracksLen)+MidTrackIndex;
        if (trackIndex > this.lastMoverTrackIndex)
        {
            this.OnHitTrackMover(trackIndex+numberOfTracksInuse);
            lastMoverTrackIndex = trackIndex;
        }   
    }
    private int ChooseTrackNumber()
    {
        // The upper bound of Next is exclusive; the pool is never smaller than the pieces in use,
        // so the list is non-empty whenever a piece is chosen.
        int a= availableIndexes[random.Next(0,availableIndexes.Count)];
        availableIndexes.Remove(a);
        choisedIndexes.Add(a);
        return a;
    }

    private void InitLightningSystem()
    {
        
        ClockController cl = FindObjectOfType<ClockController>();
        if (cl == null)
        {
            Debug.LogError("There is no ClockController in the scene");
            return;
        }
        cl.StartUp();
        DayNightShaderAgent diyAgent = null;
        if (Tracks[currentEnvironmentIndex].UseNewDayNightSystem)
        {
           // The agent is spawned only for the new system; otherwise null goes to Init.
           diyAgent =Instantiate<GameObject>(Tracks[currentEnvironmentIndex].DayNightAgent).GetComponent<DayNightShaderAgent>();
        }
        cl.Init(Tracks[currentEnvironmentIndex].UseNewDayNightSystem,diyAgent);
        
    }
    private void UpdateTrackList()
    {
        // Shifts every piece one slot back, dropping the oldest reference; the freed slot was
        // already returned in NextTrack.
        for (int i = 0; i < TracksInuseList.Length - 1; i++)
        {
            TracksInuseList[i]=TracksInuseList[i+1];
        }
        TracksInuseList[TracksInuseList.Length - 1] = AllPooledTracks[ChooseTrackNumber()];
    }
    private void PositionNewTrack()
    {
        // Example: with currentTrackIndex 0, 5 pieces and MidTrackIndex 1, the new piece goes to z
        // = 4 * 135.938 ≈ 543.8, right after the initial layout.
        TracksInuseList[TracksInuseList.Length - 1].transform.position = Vector3.forward * (currentTrackIndex + numberOfTracksInuse-this.MidTrackIndex) * TracksLen + Vector3.up * this.Y_OffsetPosition;
        //Populate New Track
        if (GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
        {
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(0, 0, TracksInuseList[TracksInuseList.Length - 1].transform.position.z), new Vector3(0, 0, TracksInuseList[TracksInuseList.Length - 1].transform.position.z + TracksLen));
            TrafficManager.Instance.PlaceCars(b);
        }
        else
        {
            
            // In network mode traffic is not placed here; the event is raised once per new index.
            if(currentTrackIndex>this.lastMoverTrackIndex)
            {

                this.OnHitTrackMover(currentTrackIndex + numberOfTracksInuse);
                lastMoverTrackIndex = currentTrackIndex;

            }
        }

        if (GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
        {
            // The remover sits one piece past the new one, e.g. z ≈ 679.7 for the first call.
            this.TrafficRemover.transform.position = Vector3.forward * (currentTrackIndex + numberOfTracksInuse - this.MidTrackIndex + 1) * TracksLen + Vector3.up * this.Y_OffsetPosition;
        }
    }
    private void PositionAllTracks()
    {
        for (int i = 0; i < TracksInuseList.Length; i++)
        {
            TracksInuseList[i].transform.position = Vector3.forward * (i-MidTrackIndex) * TracksLen + Vector3.up * this.Y_OffsetPosition;
            // Piece 0 lies behind the start and gets no traffic.
            if (i > 0 && GameManager.Instance.gameMode!=GameMode.RealtimeNetwork)
            {
                Bounds b = new Bounds();
                b.SetMinMax(new Vector3(0, 0, TracksInuseList[i].transform.position.z), new Vector3(0, 0, TracksInuseList[i].transform.position.z + TracksLen));
                TrafficManager.Instance.PlaceCars(b);
            }
            if(i==TracksInuseList.Length-1 && GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
            {
                this.TrafficRemover.transform.position = Vector3.forward * (i- MidTrackIndex+1) * TracksLen + Vector3.up * this.Y_OffsetPosition;
            }
        }
        this.CurrentTrackIndex = TracksInuseList.Length - 1;
    }
    private void FindCurrentEnvironmentCurrentIndex()
    {
        // A locationIndex of -1 means match by name; if no name matches, the environment index
        // keeps its current value.
        if(GameManager.Instance.locationIndex==-1)
        {
            for (int i = 0; i < Tracks.Length; i++)
            {
                if (Tracks[i].environmentName == GameManager.Instance.LocationName)
                {
                    currentEnvironmentIndex = i;
                    break;
                }
            }
        }
        else
        {
            // The index wraps into range and is then cleared, so it is used only once.
            currentEnvironmentIndex = GameManager.Instance.locationIndex % Tracks.Length;
            GameManager.Instance.locationIndex = -1;
        }
    }
    private void ExcludeAnimatedParts(Transform tr)
    {
        // A tagged transform is detached whole; its children are not searched.
        if (tr.CompareTag("Animated"))
        {
            ignoredMeshes.Add(new IgnoredMesh() { selfTransform = tr, originalParent = tr.parent });
            tr.SetParent(null);
            return;
        }
        else
        {
            // Walking backward keeps the remaining child indexes valid while detached children
            // drop out of the list.
            for (int i = tr.childCount - 1; i >= 0; i--)
            {
                ExcludeAnimatedParts(tr.GetChild(i));
            }
        }
    }
    private void IncludeAnimatedParts()
    {
        for (int i = 0; i < ignoredMeshes.Count; i++)
        {
            ignoredMeshes[i].selfTransform.SetParent(ignoredMeshes[i].originalParent);
        }
        // Clearing keeps a later restore from reattaching the same transforms again.
        ignoredMeshes.Clear();
    }

    void HideTracks()
    {
        for (int i = 0; i < AllPooledTracks.Length; i++)
        {
            MeshFilter[] MFs=AllPooledTracks[i].GetComponentsInChildren<MeshFilter>();
            for (int j = 0; j < MFs.Length; j++)
            {
                MFs[j].GetComponent<Renderer>().enabled = false;
            }
        }
    }
    void ScaleShadowCasterBound()
    {
        for (int i = 0; i < AllPooledTracks.Length; i++)
        {
            MeshFilter[] MFs = AllPooledTracks[i].GetComponentsInChildren<MeshFilter>();
            for (int j = 0; j < MFs.Length; j++)
            {
                if (MFs[j].CompareTag("ShadowCaster"))
                {
                    Mesh m = MFs[j].mesh;
                    // Doubles the mesh bounds around the same centre for pieces tagged
                    // ShadowCaster.
                    m.bounds = new Bounds(m.bounds.center, m.bounds.size * 2);
                    MFs[j].mesh = m;
                }
            }
        }
    }
    
}
