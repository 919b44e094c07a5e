/*
 * Runs road traffic around the player as a window of three bubbles over the never-ending path: one
 * behind, the current one and one ahead. Each bubble holds path points, per-lane arrays of traffic
 * instances, and the obstacles, enemies and collectibles spawned for it. Init reads the config and
 * builds the bubbles. After that, Update turns the player's path position into a bubble index;
 * past the middle of a neighbouring bubble it rebuilds the far bubble further along and shifts the
 * cyclic array. FixedUpdate re-bubbles each registered AI and picks one enemy as the player's
 * target. Pooled vehicles and visuals are lent to instances and taken back on recycling or
 * collision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySteer.Helpers;

[AddComponentMenu("Crazy Cars/Traffic/Traffic Manager")]
public class TrafficManager : MonoBehaviour
{
    /// <summary>
    /// Init overwrites this with the config count scaled by the traffic factor, and CreateInstances
    /// lowers it to the number of instances actually placed.
    /// </summary>
    public int trafficCount = 20;
    public int maxVisibleCount = 13;
    /// <summary>
    /// SetPlayerCar sets this from the player car's roadForwardDot, but Init calls SetPlayerCar
    /// first and then overwrites it with the config value.
    /// </summary>
    public float visibilityWindowBackPercent = 0.2f;

    /// <summary>
    /// Speeds indexed by absolute lane number. The array length minus one is MaxLaneCount, so the
    /// default four entries give three lanes per side, and GetInstanceSpeed can index up to 3.
    /// </summary>
    public float[] laneTrafficSpeed = { 4F, 3.5F, 3F, 2F };

    private float m_fSpeedFactor = 1F;

    /// <summary>
    /// Per-lane speed offsets that only the forward (non-negative) side adds in GetInstanceSpeed.
    /// FixedUpdate eases each one back toward zero.
    /// </summary>
    private float[] m_laneSpeedDelta = new float[4];

    private BonusTruck[] bonusTrucks = new BonusTruck[3];

    #region private definitions
    /// <summary>
    /// Passed to GetWrapperForLevel as the control point count that makes up one bubble's geometry,
    /// while bubble indices are derived by dividing control point indices by 4.
    /// </summary>
    private const int ControlPointPerBubbleCount = 5;
    #endregion
    #region private parameters
    /// <summary>
    /// Index 0 is the bubble behind the player, 1 the current one and Length - 1 the one ahead, as
    /// CreateBubbles fills them in that order (backwards, none, forwards).
    /// </summary>
    private CyclicArray<TrafficBubble> m_trafficBubbles = null;
    /// <summary>
    /// Control point index at the start of the current bubble, kept a multiple of 4.
    /// ComputeControlPointIndex offsets from it, and BubbleEntered and BubbleExited move it by one
    /// bubble.
    /// </summary>
    private int m_nCurrentControlPointIndex = 0;

    private Queue<TrafficVehicleBase> m_availableVehicles = null;
    private Transform m_vehicleRoot = null;

    private GameObject[] m_trafficVisuals = null;
    private RndArray m_trafficVisualPool = null;
    private Transform m_visualPool = null;

    private List<IAI> m_PNJs = new List<IAI>(4);

    private bool m_bIsActive = false;

    private FF_CarGameplay m_playerCar = null;

    private int m_nDifficulty;

    private List<FF_ObstacleBase> m_obstacleList = new List<FF_ObstacleBase>();
    private List<FF_CollectibleBase> m_collectibleList = new List<FF_CollectibleBase>();
    private List<FF_EnemyBase> m_enemyList = new List<FF_EnemyBase>();

    /// <summary>
    /// One candidate for the player's target found during a FixedUpdate pass. Its score is set to
    /// float.MinValue once that enemy refuses to be the target.
    /// </summary>
    private struct EnemyScorePair
    {
        public SteeringAI steeringAI;
        public float fScore;
    }

    /// <summary>
    /// Preallocated with 20 slots in Awake, so target selection allocates nothing per frame.
    /// Enemies beyond the first 20 positive scores are ignored.
    /// </summary>
    private EnemyScorePair[] m_enemyScorePairs;
    #endregion
    #region properties

    /// <summary>
    /// Lanes per road side. Lane arrays in each bubble are twice this, one half per side.
    /// </summary>
    public int MaxLaneCount
    {
        get { return laneTrafficSpeed.Length - 1; }
    }

    private TrafficBubble m_firstTrafficBubble
    {
        get { return m_trafficBubbles[0]; }
        set { m_trafficBubbles[0] = value; }
    }
    private TrafficBubble m_currentTrafficBubble
    {
        get { return m_trafficBubbles[1]; }
    }
    private TrafficBubble m_lastTrafficBubble
    {
        get { return m_trafficBubbles[m_trafficBubbles.Length - 1]; }
        set { m_trafficBubbles[m_trafficBubbles.Length - 1] = value; }
    }
    /// <summary>
    /// Path points per bubble, set in Init to 2^VisualSubdivisionLevel * 4. For example, level 1
    /// gives 8. A global path index divided by this gives the bubble index, and the remainder gives
    /// the position inside it.
    /// </summary>
    public int PathIndexPerBubble
    {
        get; private set;
    }

    public int m_nEnemyCount { get { return m_enemyList.Count; } }

    /// <summary>
    /// Counts enemies still held in m_enemyList whose HP has reached zero. Enemies already removed
    /// by StartEnemyDestruction are no longer counted.
    /// </summary>
    public int GetKilledEnemyCount()
    {
        int nKilledEnemyCount = 0;
        foreach (FF_EnemyBase enemy in m_enemyList)
        {
            if (enemy.m_enemyPreset.m_fHP <= 0)
                nKilledEnemyCount++;
        }

        return nKilledEnemyCount;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Registers an AI once and attaches it to the bubble whose global index matches its path
    /// position. For example, with 8 path points per bubble, a global index of 21.5 gives bubble 2.
    /// When no bubble in the window matches, warnings list the window's indices and the AI keeps
    /// whatever bubble its instance already had. SteeringAI objects are then placed, body and
    /// visual, at the pose computed from their instance.
    /// </summary>
    public void AddPNJ(IAI pnj)
    {
        if (!m_PNJs.Contains(pnj))
            m_PNJs.Add(pnj);

        float fGlobalPathIndex = pnj.GlobalPathIndex;
        int nGlobalBubbleIndex = Mathf.FloorToInt(fGlobalPathIndex / PathIndexPerBubble);

        // An AI without an instance gets a default one on lane 0, centred at lane index 0.5, so
        // the lookups below have something to read.
        if (pnj.Instance == null)
        {
            Debug.LogWarning("Why doesn't this PNJ have any instance?");

            TrafficInstance instance = new TrafficInstance();
            instance.nInitialLaneIndex = 0;
            instance.fLaneIndex = instance.nInitialLaneIndex + 0.5F;
            pnj.Instance = instance;
        }

        bool bFoundInTrafficBubbles = false;
        foreach (TrafficBubble bubble in m_trafficBubbles)
        {
            if (bubble.nGlobalBubbleIndex == nGlobalBubbleIndex)
            {
                // The debug flag is raised only for the duration of SetTrafficBubble, which lets
                // the call made here be told apart from the per-frame one in
                // UpdateAIBubbleAndIndex.
                if (pnj is SteeringAI)
                    ((SteeringAI)pnj).m_bDebugSetTrafficBubble = true;
                pnj.SetTrafficBubble(bubble);
                if (pnj is SteeringAI)
                    ((SteeringAI)pnj).m_bDebugSetTrafficBubble = false;

                bFoundInTrafficBubbles = true;
                break;
            }
        }

        if (!bFoundInTrafficBubbles)
        {
            Debug.LogWarning("PNJ should be in traffic, but no bubble fits its global path index!! " + nGlobalBubbleIndex);

            foreach (TrafficBubble bubble in m_trafficBubbles)
            {
                Debug.LogWarning("m_trafficBubbles index " + bubble.nGlobalBubbleIndex);
            }
        }

        if (pnj is SteeringAI)
        {
            Vector3 start = GetPosition(pnj.Instance);
            Quaternion rot = GetRotation(pnj.Instance);
            SteeringAI steeringAI = (SteeringAI)pnj;
            steeringAI.transform.position = start;
            steeringAI.transform.rotation = rot;
            steeringAI.visual.transform.position = start;
            steeringAI.visual.transform.rotation = rot;
            steeringAI.visual.gameObject.SetActiveRecursively(true);
        }
    }
    /// <summary>
    /// An AI counts as inside if it is registered, or if its truncated global path index lies
    /// strictly between the start of the first bubble and the end of the last. For example, with
    /// bubbles 5 to 7 and 8 points each, it must be above 40 and below 64.
    /// </summary>
    public bool IsInsideTraffic(IAI pnj)
    {
        if (m_PNJs.Contains(pnj))
            return true;

        int nGlobalPathIndex = (int)pnj.GlobalPathIndex;

        return (nGlobalPathIndex > m_firstTrafficBubble.nGlobalBubbleIndex * PathIndexPerBubble) && (nGlobalPathIndex < (m_lastTrafficBubble.nGlobalBubbleIndex + 1) * PathIndexPerBubble);
    }
    public void RemovePNJ(IAI pnj)
    {
        m_PNJs.Remove(pnj);
    }

    /// <summary>
    /// Collects visible RoadObstacle components on tracked obstacles whose center.z, read as a
    /// global path index, lies in the inclusive range. A new list is returned each call.
    /// </summary>
    public IList<ISphericalObstacle> GetObstaclesInRange(float fStartPathIndex, float fEndPathIndex)
    {
        List<ISphericalObstacle> obstacleList = new List<ISphericalObstacle>();

        if (m_obstacleList != null)
        {
            foreach (FF_ObstacleBase instance in m_obstacleList)
            {
                if (instance.m_visualTransform != null)
                {
                    RoadObstacle obs = instance.m_visualTransform.GetComponent<RoadObstacle>();
                    if (obs != null)
                    {
                        float fObstaclePathIndex = obs.center.z;

                        if (fStartPathIndex <= fObstaclePathIndex && fObstaclePathIndex <= fEndPathIndex)
                        {
                            if (obs.isVisible)  // Probably don't want to avoid an invisible object.
                            {
                                obstacleList.Add(obs);
                            }
                        }
                    }
                }
            }
        }
        return obstacleList;
    }

    /// <summary>
    /// Shared result buffer for GetActiveVehicles, created in Awake and dropped in OnDestroy.
    /// </summary>
    List<IVehicle> m_vehicles;
    /// <summary>
    /// Refills and returns the same list on every call, so a caller holding the result sees it
    /// replaced by the next call. Only SteeringAI entries contribute a vehicle.
    /// </summary>
    public IList<IVehicle> GetActiveVehicles()
    {
        m_vehicles.Clear();
        foreach (IAI ai in m_PNJs)
            if (ai is SteeringAI)
                m_vehicles.Add(((SteeringAI)ai).visual.vehicle);

        return m_vehicles;
    }
    /// <summary>
    /// Unlike GetActiveVehicles, this returns a fresh list. Both range ends are inclusive and
    /// compared with each AI's global path index. The detection flag is not read.
    /// </summary>
    public IList<IVehicle> GetVehiclesInRange(float fStartPathIndex, float fEndPathIndex, bool bDetectDisabledVehicles)
    {
        List<IVehicle> vehicleList = new List<IVehicle>();

        foreach (IAI ai in m_PNJs)
        {
            if (ai is SteeringAI && (fStartPathIndex <= ai.GlobalPathIndex && ai.GlobalPathIndex <= fEndPathIndex))
                vehicleList.Add(((SteeringAI)ai).visual.vehicle);
        }

        return vehicleList;
    }

    /// <summary>
    /// Update does nothing while inactive. Enemy steering is switched along with the flag, skipping
    /// list entries that have been destroyed.
    /// </summary>
    public void SetActive(bool bIsActive)
    {
        m_bIsActive = bIsActive;

        foreach (FF_EnemyBase enemy in m_enemyList)
        {
            if (enemy != null)
                enemy.EnableSteering(bIsActive);
        }
    }

    public bool IsActive() { return m_bIsActive; }

    public void SetPlayerCar(FF_CarGameplay playerCar)
    {
        m_playerCar = playerCar;
        if (m_playerCar)
        {
            visibilityWindowBackPercent = m_playerCar.roadForwardDot;
        }

    }

    /// <summary>
    /// Moves every pooled traffic visual to the "Traffic" or "Ghost" layer. Physics layer settings
    /// then decide what those visuals collide with.
    /// </summary>
    public void SetEnableCollision(bool bEnable)
    {
        foreach (GameObject visualHead in m_trafficVisuals)
        { visualHead.layer = LayerMask.NameToLayer(bEnable ? "Traffic" : "Ghost"); }
    }

    #endregion

    #region private methods
    /// <summary>
    /// The component starts disabled, so Unity skips Update and FixedUpdate until Init has built
    /// the bubbles and sets enabled back to true.
    /// </summary>
    private void Awake()
    {
        enabled = false;
        m_enemyScorePairs = new EnemyScorePair[20];

        m_vehicles = new List<IVehicle>();
    }

    /// <summary>
    /// Must run before the manager does anything. Without a path adapter the component removes
    /// itself. Settings are copied before CreateBubbles because bubble building reads
    /// PathIndexPerBubble and MaxLaneCount, which both come from here.
    /// </summary>
    public void Init(FF_CarGameplay playerCar)
    {
        SetPlayerCar(playerCar);

        NeverEndingPath pathAdapter = GameSingleton.Instance.pathAdapter;
        if (!pathAdapter)
        {
            Destroy(this);
            return;
        }

        // assign settings
        GameConfig config = GameSingleton.Instance.config;
        GameState gameState = GameSingleton.Instance.gameState;
        GameContext context = GameSingleton.Instance.context;

        m_nDifficulty = (int)context.m_difficulty;

        float fTrafficFactor = gameState.GetTrafficFactor();

        // Traffic counts scale with the game state's factor and are rounded. For example, a config
        // count of 20 and a factor of 0.75 give 15.
        trafficCount = Mathf.RoundToInt(config.trafficCount * fTrafficFactor);
        maxVisibleCount = Mathf.RoundToInt(config.maxVisibleCount * fTrafficFactor);
        visibilityWindowBackPercent = config.visibilityWindowBackPercent;
        int nLaneCount = config.laneTrafficSpeed.Length;
        laneTrafficSpeed = new float[nLaneCount];
        // The lane speeds are copied into a new array, so later changes here leave the config
        // untouched. The speed delta array is resized to match.
        System.Array.Copy(config.laneTrafficSpeed, laneTrafficSpeed, nLaneCount);
        m_laneSpeedDelta = new float[nLaneCount];
        PathIndexPerBubble = (int)(Mathf.Pow(2, pathAdapter.VisualSubdivisionLevel)) * 4;

        CreateObstacles(pathAdapter);
        CreateBubbles(pathAdapter);

        enabled = true;
    }

    /// <summary>
    /// Builds the three bubbles around the start position, rounded down to a multiple of 4 control
    /// points (start 13 becomes 12). The bubbles are placed one bubble back, at the start, and one
    /// bubble ahead. Each then gets 2 * MaxLaneCount lane arrays, each as long as that bubble's
    /// path point list, so any path point in any lane can hold one instance.
    /// </summary>
    private void CreateBubbles(NeverEndingPath pathAdapter)
    {
        m_trafficBubbles = new TrafficBubble[3];
        for (int i = 0; i < 3; i++)
        {
            m_trafficBubbles[i] = new TrafficBubble();
        }

        int nControlPointIndexMultiple = 4;

        m_nCurrentControlPointIndex = (pathAdapter.startControlPointIndex / nControlPointIndexMultiple) * nControlPointIndexMultiple;    // Starting index.

        int nControlPointIndex = ComputeControlPointIndex(PathDirection.Backwards, 1F);
        ComputeTrafficBubble(m_firstTrafficBubble, nControlPointIndex);
        nControlPointIndex = ComputeControlPointIndex(PathDirection.None, 0F);
        ComputeTrafficBubble(m_currentTrafficBubble, nControlPointIndex);
        nControlPointIndex = ComputeControlPointIndex(PathDirection.Forwards, 1F);
        ComputeTrafficBubble(m_lastTrafficBubble, nControlPointIndex);

        foreach (TrafficBubble bubble in m_trafficBubbles)
        {
            bubble.trafficInstanceArrays = new TrafficInstance[2 * MaxLaneCount][];
            for (int i = 0; i < 2 * MaxLaneCount; i++)
                bubble.trafficInstanceArrays[i] = new TrafficInstance[bubble.pathPoints.Count];
        }
    }

    /// <summary>
    /// Scatters up to trafficCount instances over the three bubbles' combined path range, keyed by
    /// path index. The first two and last two indices of every bubble are excluded. When traffic is
    /// sparse, neighbours of each chosen index are also excluded: the one below when the count is
    /// under two bubbles' worth, and the one above as well when it is under one bubble's worth.
    /// </summary>
    private void CreateInstances(SortedList<int, TrafficInstance> sortedList, int nPathPointIntervalCount)
    {
        //try not to create something then destroy it really close after (spawn points)
        RndArray excludedValuesMask = new RndArray(nPathPointIntervalCount * 3);
        for (int i = 0; i < 3; ++i)
        {
            excludedValuesMask.SetValueAsChoosen(i * nPathPointIntervalCount);
            excludedValuesMask.SetValueAsChoosen(i * nPathPointIntervalCount + 1);
            excludedValuesMask.SetValueAsChoosen((i + 1) * nPathPointIntervalCount - 2);
            excludedValuesMask.SetValueAsChoosen((i + 1) * nPathPointIntervalCount - 1);
        }

        for (int i = 0; excludedValuesMask.GetNbrLeft() > 0 && i < trafficCount; i++)
        {
            TrafficInstance instance = new TrafficInstance();
            instance.state = TrafficInstance.StateFlag.None;

            //find a path index for this instance
            int nPathIndex = excludedValuesMask.ChooseValue();

            if (trafficCount < 2 * nPathPointIntervalCount)
                excludedValuesMask.SetValueAsChoosen(nPathIndex - 1);
            if (trafficCount < nPathPointIntervalCount)
                excludedValuesMask.SetValueAsChoosen(nPathIndex + 1);

            instance.fBubblePathIndex = nPathIndex;

            //random lane
            int nMaxLaneCount = MaxLaneCount * (MaxLaneCount + 1) / 2;
            int nKey = Random.Range(0, nMaxLaneCount);
            int nLaneIndex = 0, nLaneValue = 0;

            for (int j = 0; j < MaxLaneCount; j++)
            {
                nLaneValue += MaxLaneCount - j;
                if (nKey < nLaneValue)
                {
                    nLaneIndex = j;
                    break;
                }
            }

            // The integer Random.Range returns -1 or 0, and Mathf.Sign gives 1 for 0, so each side
            // of the road is picked with equal odds.
            float fLaneSign = Mathf.Sign(Random.Range(-1, 1));  // assign a random position

            instance.nInitialLaneIndex = nLaneIndex;
            // Instances sit at lane centres: lane 1 on the negative side becomes -1.5, and lane 0
            // on the positive side becomes 0.5.
            instance.fLaneIndex = (nLaneIndex + 0.5F) * fLaneSign;

            sortedList.Add(nPathIndex, instance);
        }

        // The loop can stop early when the mask runs out of indices, so the count is brought down
        // to what was actually placed.
        trafficCount = sortedList.Count;
    }
    private void CreateObstacles(NeverEndingPath pathAdapter)
    {
    }

    /// <summary>
    /// Splits each combined path index into a bubble index and a point inside that bubble. For
    /// example, with 10 points per bubble, index 23 lands in bubble 2 at point 3. The instance is
    /// then stored in that bubble's lane array, and its path index becomes local to the bubble.
    /// </summary>
    private void AssignInstances(SortedList<int, TrafficInstance> sortedList, int nPathPointIntervalCount)
    {
        IList<TrafficInstance> instances = sortedList.Values;
        bool bBubbleCounted = false;
        for (int i = 0; i < instances.Count; i++)
        {
            TrafficInstance instance = instances[i];

            if (instance != null)
            {
                // assign to appropriate traffic bubble
                int pathPointIndex;
                int nBubbleIndex = System.Math.DivRem((int)instance.fBubblePathIndex, nPathPointIntervalCount, out pathPointIndex);

                if (!bBubbleCounted && nBubbleIndex == 1)
                {
                    bBubbleCounted = true;
                }

                instance.bubble = m_trafficBubbles[nBubbleIndex];

                int nLaneIndex = GetValidTrafficArrayIndex(instance);
                instance.bubble.trafficInstanceArrays[nLaneIndex][pathPointIndex] = instance;
                instance.fBubblePathIndex = pathPointIndex;
            }
            else
            {
                Debug.LogWarning("instance is null !!!");
            }
        }
    }

    /// <summary>
    /// Cleans up each bubble, then swaps in an empty cyclic array and empties the pools and
    /// tracking lists. References held by other objects are dropped along with them.
    /// </summary>
    private void OnDestroy()
    {
        // Init builds the bubbles; a component destroyed before that has none.
        for (int i = 0; m_trafficBubbles != null && i < m_trafficBubbles.Length; i++)
        {
            m_trafficBubbles[i].Cleanup();
        }
        m_trafficBubbles = new CyclicArray<TrafficBubble>(null, 0);

        if (m_availableVehicles != null)
        {
            m_availableVehicles.Clear();
            m_availableVehicles = null;
        }

        if (m_vehicles != null)
        {
            m_vehicles.Clear();
            m_vehicles = null;
        }

        m_enemyList.Clear();
        m_obstacleList.Clear();
        m_collectibleList.Clear();

        m_trafficVisuals = null;
    }

    private void OnDrawGizmos()
    {
    }
    /// <summary>
    /// Each frame while active, the player's path position is turned into bubble coordinates, which
    /// decide whether the window has to shift.
    /// </summary>
    private void Update()
    {
        if (!IsActive())
            return;

        int nGlobalBubbleIndex;
        float fBubblePathIndex, fControlPointIndex;
        GetIndicesFromPlayer(out nGlobalBubbleIndex, out fBubblePathIndex, out fControlPointIndex);

        DetectBubbleChange(nGlobalBubbleIndex, fBubblePathIndex);
    }

    /// <summary>
    /// After the AIs are updated, each lane's speed offset moves toward zero by a fraction equal to
    /// the frame's delta time, so offsets fade out over roughly a second of steps.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateAllInstances();
        for (int i = 0; i < m_laneSpeedDelta.Length; ++i)
            m_laneSpeedDelta[i] = Mathf.Lerp(m_laneSpeedDelta[i], 0F, Time.deltaTime);
    }

    /// <summary>
    /// The &amp;&amp; terms bind before ||. Moving on is triggered either by passing the midpoint
    /// of the current bubble or by reaching any later bubble. For example, with 8 points, position
    /// 4.5 in the current bubble triggers it. Moving back needs an earlier bubble and a position at
    /// or before its midpoint. BubbleEntered acts only on the Forwards direction, and BubbleExited
    /// only on Backwards.
    /// </summary>
    private void DetectBubbleChange(int nGlobalBubbleIndex, float fBubblePathIndex)
    {
        PathDirection nDirection = GameSingleton.Instance.pathAdapter.currentDirection;
        if (nGlobalBubbleIndex == m_currentTrafficBubble.nGlobalBubbleIndex && fBubblePathIndex > PathIndexPerBubble * 0.5F ||
            nGlobalBubbleIndex > m_currentTrafficBubble.nGlobalBubbleIndex)
        {
            BubbleEntered(nDirection);
        }
        else if (nGlobalBubbleIndex < m_currentTrafficBubble.nGlobalBubbleIndex && fBubblePathIndex <= PathIndexPerBubble * 0.5F)
        {
            BubbleExited(nDirection);
        }
    }

    /// <summary>
    /// Drives one instance's two flags. Usable means it may carry a vehicle, and InsideWindow means
    /// it currently does. An instance that leaves range, or that stopped being usable, loses its
    /// vehicle but stays usable for its next entry. On entry it rolls against fDensity: a pass gets
    /// a visual and pooled vehicle, and a fail marks it unusable. Entry also needs a lane inside
    /// nLaneCount, no bonus truck lane (fBonusTruckLaneIndex negative) and a bubble before the race
    /// end.
    /// </summary>
    private void UpdateVehicle(TrafficBubble bubble, TrafficInstance instance, bool bIsRange, float fDensity, int nLaneCount, float fBonusTruckLaneIndex)
    {
        bool bIsValidLaneIndex = Mathf.Abs(instance.fLaneIndex) < nLaneCount && fBonusTruckLaneIndex < 0;
        bool bCurrentUsable = (bIsRange && instance.HasFlag(TrafficInstance.StateFlag.Usable));
        bool bInsideWindow = (instance.HasFlag(TrafficInstance.StateFlag.InsideWindow));
        bool bIsBubbleBeforeRaceEnd = bubble.bIsBubbleBeforeRaceEnd;

        if (!bCurrentUsable && bInsideWindow)
        {
            RecycleVehicle(instance);
            instance.SetFlag(TrafficInstance.StateFlag.Usable, true);
        }
        if (bCurrentUsable && !bInsideWindow && bIsValidLaneIndex && bIsBubbleBeforeRaceEnd)
        {
            float fValue = Random.Range(0F, 1F);

            if (fValue < fDensity)
            {
                if (instance.visual == null)
                    AssignVisual(instance);

                ChangeVehicle(instance);

            }
            else
            {
                instance.SetFlag(TrafficInstance.StateFlag.Usable, false);
                bCurrentUsable = false;
            }
        }

        // The window flag always matches the final usable-in-range result, including a density
        // roll that just failed.
        instance.SetFlag(TrafficInstance.StateFlag.InsideWindow, bCurrentUsable);

        if (instance.vehicle)
            instance.vehicle.speed = GetInstanceSpeed(instance);
    }

    /// <summary>
    /// A bonus truck is shown only while in range. Leaving range hides it and clears the window
    /// flag, and entering needs the Usable flag already set. Its speed is set only on entry.
    /// </summary>
    private void UpdateBonusTruckVehicle(TrafficVehicleBase bonusTruck, bool bIsInRange)
    {
        TrafficInstance instance = bonusTruck.instance;
        bool bIsValidLaneIndex = true;
        bool bCurrentUsable = (instance.HasFlag(TrafficInstance.StateFlag.Usable));
        bool bInsideWindow = (instance.HasFlag(TrafficInstance.StateFlag.InsideWindow));

        if (bInsideWindow)
        {
            if (!bIsInRange)
            {
                if (instance.vehicle != null)
                {
                    instance.vehicle = null;
                    bonusTruck.SetVisible(false);
                }

                instance.SetFlag(TrafficInstance.StateFlag.InsideWindow, false);
            }
        }
        else if (bIsInRange && bCurrentUsable && bIsValidLaneIndex)
        {
            instance.vehicle = bonusTruck;
            bonusTruck.SetVisible(true);
            bonusTruck.speed = GetInstanceSpeed(instance);
            instance.SetFlag(TrafficInstance.StateFlag.InsideWindow, true);
        }
    }

    /// <summary>
    /// Updates every SteeringAI and gathers positive target scores, then hands the player one
    /// target. If every candidate refuses, or there are none, all player shots and missiles drop
    /// their target. The loop walks a copy of the AI list, so registrations changing during the
    /// pass cannot break the enumeration.
    /// </summary>
    private void UpdateAllInstances()
    {
        if (m_PNJs != null)
        {
            int nPairCount = 0;
            int nScorePairSize = m_enemyScorePairs.Length;

            foreach (IAI pnj in m_PNJs.ToArray())
            {
                if (pnj is SteeringAI)
                {
                    SteeringAI steeringAI = (SteeringAI)pnj;

                    UpdateSteeringAI(steeringAI);

                    float fEnemyScore = steeringAI.m_enemyBase.ComputeTargetScoreForPlayer();
                    // Only the first entries that fit the 20 preallocated pairs are considered.
                    // Pairs past nPairCount keep stale data from earlier frames and are never read.
                    if (fEnemyScore > 0F && nPairCount < nScorePairSize)
                    {
                        m_enemyScorePairs[nPairCount].steeringAI = steeringAI;
                        m_enemyScorePairs[nPairCount].fScore = fEnemyScore;
                        nPairCount++;
                    }
                }
            }

            float fBestScore = float.MinValue;
            int i = 0;
            int nBestPairIndex = 0;
            bool bFound = false;
            // Picks the highest remaining score and asks that enemy to accept being the target. A
            // refusal sets its score to float.MinValue; no score is greater than that, so it is
            // never picked again. At most nPairCount attempts are made.
            for (; !bFound && i < nPairCount; i++)
            {
                fBestScore = float.MinValue;
                nBestPairIndex = -1;
                for (int j = 0; j < nPairCount; j++)
                {
                    float fEnemyScore = m_enemyScorePairs[j].fScore;
                    if (fEnemyScore > fBestScore)
                    {
                        fBestScore = fEnemyScore;
                        nBestPairIndex = j;
                    }
                }

                if (nBestPairIndex >= 0)
                {
                    bFound = m_enemyScorePairs[nBestPairIndex].steeringAI.m_enemyBase.ChooseMeForPlayerTarget();
                    if (!bFound)
                        m_enemyScorePairs[nBestPairIndex].fScore = float.MinValue;
                }
            }

            if (!bFound && m_playerCar != null)
            {
                foreach (FF_ShootsBase shoot in m_playerCar.m_shoots)
                    shoot.ResetTarget();
                m_playerCar.m_missiles.ResetTarget();
            }
        }
    }

    private void UpdateSteeringAI(SteeringAI pnj)
    {
        UpdateAIBubbleAndIndex(pnj);
    }

    /// <summary>
    /// Moves an AI's path index across bubble boundaries. GetValidBubblePathIndex reports overflow
    /// of -1 or +1, which shifts the bubble index within the window. Outside the window the AI
    /// stays in its bubble with its lane reset to the stored initial lane, and its global path
    /// index is recomputed. Inside the window it takes the new local index and bubble.
    /// </summary>
    private void UpdateAIBubbleAndIndex(IAI pnj)
    {
        TrafficInstance instance = pnj.Instance;
        float fBubblePathIndex = instance.fBubblePathIndex;

        int nOverflow;
        float fNewBubblePathIndex = GetValidBubblePathIndex(fBubblePathIndex, out nOverflow);
        int nBubbleCount = m_trafficBubbles.Length; //its a cyclic array
        int nNewBubbleIndex = m_trafficBubbles.IndexOf(instance.bubble) + nOverflow;

        if (nNewBubbleIndex < 0) //the PNJ went outside the allowed traffic area (see DetectBubbleChange)
        {
            // 1.1 keeps the index just past the first valid path point, so GetPosition stays
            // within its allowed range of 1 to Count - 2.
            instance.fBubblePathIndex = 1.1F; //the current one is about to be destroyed
            instance.fLaneIndex = instance.m_fInitLaneIndex;
            pnj.UpdateGlobalPathIndex();
        }
        else if (nNewBubbleIndex >= nBubbleCount) //same
        {
            instance.fBubblePathIndex -= fNewBubblePathIndex + 0.1F;
            instance.fLaneIndex = instance.m_fInitLaneIndex;
            pnj.UpdateGlobalPathIndex();
        }
        else //the PNJ is fine
        {
            instance.fBubblePathIndex = fNewBubblePathIndex;
            pnj.SetTrafficBubble(m_trafficBubbles[nNewBubbleIndex]);
        }
    }

    /// <summary>
    /// Takes the integer part of the local path index as the segment start and the fraction as the
    /// blend. For example, 3.25 lerps 25% from path point 3 to point 4. The result is offset by the
    /// bubble's origin. Indices outside 1 to Count - 2 are logged and clamped. Without a bubble
    /// this returns the origin.
    /// </summary>
    private Vector3 GetPosition(TrafficInstance instance)
    {
        int nPathPointIndex = (int)instance.fBubblePathIndex;
        float fFactor = instance.fBubblePathIndex - nPathPointIndex;

        TrafficBubble bubble = instance.bubble;

        if (bubble != null)
        {
            if (nPathPointIndex < 1 || nPathPointIndex >= bubble.pathPoints.Count - 1)
            {
                Debug.LogWarning("GetPosition: invalid bubble path index. " + nPathPointIndex + "/" + bubble.pathPoints.Count + " " + instance);
                nPathPointIndex = Mathf.Clamp(nPathPointIndex, 1, bubble.pathPoints.Count - 2);
            }
            PathPoint startPoint = bubble.pathPoints[nPathPointIndex];
            PathPoint endPoint = bubble.pathPoints[nPathPointIndex + 1];

            return bubble.v3Position + Vector3.Lerp(ComputePosition(startPoint, instance),
                                                    ComputePosition(endPoint, instance),
                                                    fFactor);
        }
        else
        {
            return Vector3.zero;
        }
    }
    /// <summary>
    /// Faces along the lerped path tangent with the lerped normal as up. Negative lanes flip the
    /// tangent, so traffic on that side of the road faces the opposite way. It uses the same index
    /// clamping as GetPosition and returns identity without a bubble.
    /// </summary>
    private Quaternion GetRotation(TrafficInstance instance)
    {
        int nPathPointIndex = (int)instance.fBubblePathIndex;
        float fFactor = instance.fBubblePathIndex - nPathPointIndex;
        float fVehicleSide = Mathf.Sign(instance.fLaneIndex);

        TrafficBubble bubble = instance.bubble;

        if (bubble != null)
        {
            if (nPathPointIndex < 1 || nPathPointIndex >= bubble.pathPoints.Count - 1)
            {
                Debug.LogWarning("GetRotation: invalid bubble path index. " + nPathPointIndex + "/" + bubble.pathPoints.Count);
                nPathPointIndex = Mathf.Clamp(nPathPointIndex, 1, bubble.pathPoints.Count - 2);
            }
            PathPoint startPathPoint = bubble.pathPoints[nPathPointIndex];
            PathPoint endPathPoint = bubble.pathPoints[nPathPointIndex + 1];

            return Quaternion.LookRotation(Vector3.Lerp(fVehicleSide * startPathPoint.v3Tangent, fVehicleSide * endPathPoint.v3Tangent, fFactor),
                                           Vector3.Lerp(startPathPoint.v3Normal, endPathPoint.v3Normal, fFactor));
        }
        else
        {
            return Quaternion.identity;
        }
    }

    /// <summary>
    /// Any vehicle already attached is returned first. A new one is taken from the queue only when
    /// one is free and the instance already has a visual; otherwise the instance is left without a
    /// vehicle. The visual is reparented under the vehicle root at its origin, and collisions are
    /// hooked.
    /// </summary>
    private void ChangeVehicle(TrafficInstance instance)
    {
        if (instance.vehicle != null)
            RecycleVehicle(instance);

        if (m_availableVehicles.Count > 0 && instance.visual != null)
        {
            TrafficVehicleBase v = m_availableVehicles.Dequeue();
            instance.vehicle = v;
            v.instance = instance;

            Transform vTransform = instance.visual.transform;
            vTransform.parent = m_vehicleRoot;
            vTransform.localPosition = Vector3.zero;
            vTransform.localRotation = Quaternion.identity;

            v.SetVisible(true);

            RegisterToCollisionEvent(instance);
        }
    }
    /// <summary>
    /// Leaves the instance without a visual when every pooled visual is in use. The chosen index is
    /// taken from the random pool, so two instances never get the same visual until it is released.
    /// </summary>
    private void AssignVisual(TrafficInstance instance)
    {
        if (m_trafficVisualPool.GetNbrLeft() == 0)
            return;

        int nVisualIndex = m_trafficVisualPool.ChooseValue();
        GameObject v = m_trafficVisuals[nVisualIndex];

        instance.visual = v;
    }
    /// <summary>
    /// Resets a bonus truck's instance to no flags and drops its vehicle link. Nothing is enqueued,
    /// because bonus trucks are not part of the vehicle pool.
    /// </summary>
    private void RecycleBonusTruck(TrafficVehicleBase bonusTruck)
    {
        TrafficInstance instance = bonusTruck.instance;
        instance.state = TrafficInstance.StateFlag.None;
        instance.vehicle = null;
    }
    /// <summary>
    /// Frees every vehicle and visual in the bubble and sets Usable per side. The first half of the
    /// lane arrays (non-negative lanes) follows fFwDensity, and the second half follows fBwDensity.
    /// With shuffle set, the collected instances are redistributed over new path points. Finally,
    /// AIs attached to the bubble are unregistered, walking a copy because RemovePNJ changes the
    /// list.
    /// </summary>
    private void RecycleBubble(TrafficBubble bubble, float fFwDensity, float fBwDensity, bool shuffle)
    {
        List<TrafficInstance> shuffleInstances = null;
        if (shuffle)
            shuffleInstances = new List<TrafficInstance>(trafficCount / 3);

        //all traffic lanes, regardless of width of segment
        float fIdealNumberCarsPerLane = Mathf.CeilToInt(trafficCount / 3F);
        int actualAmountForwardDensity = Mathf.RoundToInt(fFwDensity * fIdealNumberCarsPerLane);

        for (int nLaneIndex = 0; nLaneIndex < bubble.trafficInstanceArrays.Length / 2; nLaneIndex++)
        {
            foreach (TrafficInstance instance in bubble.trafficInstanceArrays[nLaneIndex])
            {
                if (instance != null)
                {
                    RecycleVehicle(instance);
                    RecycleVisual(instance);

                    if (fFwDensity > 0)
                    {
                        instance.SetFlag(TrafficInstance.StateFlag.Usable, true);
                        actualAmountForwardDensity--;
                    }
                    else
                    {
                        instance.SetFlag(TrafficInstance.StateFlag.Usable, false);
                    }

                    if (shuffle)
                    {
                        shuffleInstances.Add(instance);
                    }
                }
            }
        }

        int actualAmountBackwardDensity =
            Mathf.RoundToInt(fBwDensity * fIdealNumberCarsPerLane);

        for (int nLaneIndex = bubble.trafficInstanceArrays.Length / 2; nLaneIndex < bubble.trafficInstanceArrays.Length; nLaneIndex++)
        {
            foreach (TrafficInstance instance in bubble.trafficInstanceArrays[nLaneIndex])
            {
                if (instance != null)
                {
                    RecycleVehicle(instance);
                    RecycleVisual(instance);

                    if (fBwDensity > 0)
                    {
                        instance.SetFlag(TrafficInstance.StateFlag.Usable, true);
                        actualAmountBackwardDensity--;
                    }
                    else
                    {
                        instance.SetFlag(TrafficInstance.StateFlag.Usable, false);
                    }

                    if (shuffle)
                    {
                        shuffleInstances.Add(instance);
                    }
                }
            }
        }

        if (shuffle)
        {
            ShuffleBubble(bubble, shuffleInstances);
            shuffleInstances.Clear();
            shuffleInstances = null;
        }

        // remove AIs that are in this bubble.
        foreach (IAI pnj in m_PNJs.ToArray())
        {
            if (pnj.Instance.bubble == bubble)
                RemovePNJ(pnj);
        }
    }
    /// <summary>
    /// Hands the vehicle back to the queue, hidden and moved to the pool position. If a visual is
    /// attached, it is unhooked from collision events, parked under the pool and deactivated, and
    /// its TrafficVisual and joint links are cleared. The visual stays assigned to the instance and
    /// is not marked free; RecycleVisual does that.
    /// </summary>
    private void RecycleVehicle(TrafficInstance instance)
    {
        TrafficVehicleBase vehicle = instance.vehicle;

        if (vehicle != null)
        {
            instance.vehicle = null;
            vehicle.instance = null;
            vehicle.SetVisible(false);

            if (instance.visual != null)
            {
                UnregisterToCollisionEvent(instance);

                Transform vTransform = instance.visual.transform;
                vTransform.parent = m_visualPool;
                vTransform.localPosition = Vector3.zero;
                vTransform.localRotation = Quaternion.identity;

                instance.visual.SetActiveRecursively(false);
                TrafficVisual[] trafficVisuals = instance.visual.GetComponents<TrafficVisual>();
                foreach (TrafficVisual trafficVisual in trafficVisuals)
                    trafficVisual.vehicle = null;
                instance.visual.GetComponent<Joint>().connectedBody = null;
            }

            //make the instance invisible
            vehicle.transform.position = m_visualPool.position;
            m_availableVehicles.Enqueue(vehicle);
        }
    }

    /// <summary>
    /// Parks and deactivates the visual, then marks its index free in the random pool so
    /// AssignVisual can hand it out again. Call RecycleVehicle first when a vehicle is still
    /// attached, as RecycleBubble does.
    /// </summary>
    private void RecycleVisual(TrafficInstance instance)
    {
        //recycle the visual instead of giving the c# class a recyclevisual
        if (instance.visual != null)
        {
            Transform vTransform = instance.visual.transform;
            vTransform.parent = m_visualPool;
            vTransform.localPosition = Vector3.zero;
            vTransform.localRotation = Quaternion.identity;

            instance.visual.SetActiveRecursively(false);

            int nVisualIndex = System.Array.IndexOf(m_trafficVisuals, instance.visual);
            m_trafficVisualPool.SetValueAsAvailable(nVisualIndex);

            instance.visual = null;
        }
    }

    /// <summary>
    /// Empties all lane arrays, then gives each instance a random free path point. The first two
    /// and last two points are never used, and neighbouring points of each pick are blocked. For
    /// example, 12 points leave 2 to 9 usable, which is at most four instances. Instances past that
    /// limit are left out of the arrays.
    /// </summary>
    private void ShuffleBubble(TrafficBubble bubble, IList<TrafficInstance> instanceList)
    {
        foreach (TrafficInstance[] trafficInstances in bubble.trafficInstanceArrays)
        {
            System.Array.Clear(trafficInstances, 0, trafficInstances.Length);
        }

        // find new positions
        int nPathPointCount = bubble.pathPoints.Count;
        RndArray excludedValuesMask = new RndArray(nPathPointCount);

        excludedValuesMask.SetValueAsChoosen(0);
        excludedValuesMask.SetValueAsChoosen(1);
        excludedValuesMask.SetValueAsChoosen(nPathPointCount - 2);
        excludedValuesMask.SetValueAsChoosen(nPathPointCount - 1);

        TrafficInstance instance = null;
        for (int i = 0; excludedValuesMask.GetNbrLeft() > 0 && i < instanceList.Count; i++)
        {
            instance = instanceList[i];
            int nPathIndex = excludedValuesMask.ChooseValue();
            excludedValuesMask.SetValueAsChoosen(nPathIndex - 1);
            excludedValuesMask.SetValueAsChoosen(nPathIndex + 1);

            instance.fBubblePathIndex = nPathIndex;

            int nTrafficArrayIndex = GetValidTrafficArrayIndex(instance);

            bubble.trafficInstanceArrays[nTrafficArrayIndex][nPathIndex] = instance;
        }
    }

    // Cleans up all of the enemies in the current traffic (But not bosses)
    public void DestroyEnemies()
    {
        // Destroy them one per frame so that only a few objects are affected at once.
        StartCoroutine(StartEnemyDestruction());
    }

    /// <summary>
    /// Walks a snapshot so the list can shrink while the coroutine is paused. Bosses are kept. Each
    /// destroyed enemy costs one frame, and entries that are null or skipped cost no frame.
    /// </summary>
    IEnumerator StartEnemyDestruction()
    {
        List<FF_EnemyBase> currentEnemyList = new List<FF_EnemyBase>(m_enemyList);
        foreach (FF_EnemyBase enemy in currentEnemyList)
        {
            if (enemy != null && enemy.m_type != FF_EnemyType.BOSS)
            {
                enemy.Destroy();
                m_enemyList.Remove(enemy);
                yield return null;
            }
        }

        currentEnemyList.Clear();
        currentEnemyList = null;
    }

    public void DestroyObstacles(TrafficBubble bubble)
    {
        StartCoroutine(StartObstacleDestruction(bubble));
    }

    /// <summary>
    /// A null bubble destroys every tracked obstacle. Otherwise only those tied to that bubble are
    /// destroyed, one per frame, using a snapshot of the list.
    /// </summary>
    IEnumerator StartObstacleDestruction(TrafficBubble bubble)
    {
        List<FF_ObstacleBase> currentObstacleList = new List<FF_ObstacleBase>(m_obstacleList);
        foreach (FF_ObstacleBase obstacle in currentObstacleList)
        {
            if (obstacle != null && ((bubble == null) || (obstacle.m_bubbleRef == bubble)))
            {
                obstacle.Destroy();
                m_obstacleList.Remove(obstacle);
                yield return null;
            }
        }

        currentObstacleList.Clear();
        currentObstacleList = null;
    }

    public void DestroyCollectibles(TrafficBubble bubble)
    {
        StartCoroutine(StartCollectibleDestruction(bubble));
    }

    /// <summary>
    /// Uses the same pattern as obstacle destruction: a snapshot, an optional bubble filter with
    /// null meaning all, and one destruction per frame.
    /// </summary>
    IEnumerator StartCollectibleDestruction(TrafficBubble bubble)
    {
        List<FF_CollectibleBase> currentCollectibleList = new List<FF_CollectibleBase>(m_collectibleList);
        foreach (FF_CollectibleBase collectible in currentCollectibleList)
        {
            if (collectible != null && ((bubble == null) || (collectible.m_bubbleRef == bubble)))
            {
                collectible.Destroy();
                m_collectibleList.Remove(collectible);
                yield return null;
            }
        }

        currentCollectibleList.Clear();
        currentCollectibleList = null;
    }

    #endregion

    /// <summary>
    /// Moving forwards reuses the bubble behind: its bonus trucks, obstacles and collectibles are
    /// cleared, and it is rebuilt two bubbles ahead of the current control point with both sides
    /// fully usable. MoveNext then advances the cyclic array, and the current control point moves
    /// one bubble forward. The order matters: the rebuild reads m_nCurrentControlPointIndex before
    /// it is advanced.
    /// </summary>
    private void BubbleEntered(PathDirection nDirection)
    {
        switch (nDirection)
        {
            case PathDirection.None:
                break;
            case PathDirection.Forwards:
                {
                    foreach (BonusTruck bonusTruck in bonusTrucks)
                    {
                        if (bonusTruck && bonusTruck.instance.bubble == m_firstTrafficBubble)
                        {
                            RecycleBonusTruck(bonusTruck);
                        }
                    }

                    DestroyObstacles(m_firstTrafficBubble);
                    DestroyCollectibles(m_firstTrafficBubble);

                    int nControlPointIndex = ComputeControlPointIndex(PathDirection.Forwards, 2F);
                    ComputeTrafficBubble(m_firstTrafficBubble, nControlPointIndex);
                    RecycleBubble(m_firstTrafficBubble, 1F, 1F, false);
                    m_trafficBubbles.MoveNext();

                    m_nCurrentControlPointIndex = ComputeControlPointIndex(PathDirection.Forwards, 1F);
                }
                break;
            case PathDirection.Backwards:
                break;
        }
    }

    /// <summary>
    /// Mirrors BubbleEntered for backwards travel. The bubble ahead is cleared and rebuilt two
    /// bubbles back, then MovePrevious shifts the array and the current control point moves one
    /// bubble back.
    /// </summary>
    private void BubbleExited(PathDirection nDirection)
    {
        switch (nDirection)
        {
            case PathDirection.None:
                break;
            case PathDirection.Forwards:
                break;
            case PathDirection.Backwards:
                {
                    foreach (BonusTruck bonusTruck in bonusTrucks)
                    {
                        if (bonusTruck && bonusTruck.instance.bubble == m_lastTrafficBubble)
                        {
                            RecycleBonusTruck(bonusTruck);
                        }
                    }

                    DestroyObstacles(m_lastTrafficBubble);
                    DestroyCollectibles(m_lastTrafficBubble);

                    int nControlPointIndex = ComputeControlPointIndex(PathDirection.Backwards, 2F);
                    ComputeTrafficBubble(m_lastTrafficBubble, nControlPointIndex);
                    RecycleBubble(m_lastTrafficBubble, 1F, 1F, false);
                    m_trafficBubbles.MovePrevious();

                    m_nCurrentControlPointIndex = ComputeControlPointIndex(PathDirection.Backwards, 1F);
                }
                break;
        }
    }

    /// <summary>
    /// Subscribes only when the visual has a TrafficCollider and the instance holds a vehicle. Each
    /// call adds one handler, so it has to be paired with UnregisterToCollisionEvent before the
    /// visual is reused.
    /// </summary>
    private void RegisterToCollisionEvent(TrafficInstance instance)
    {
        TrafficCollider collider = instance.visual.GetComponent<TrafficCollider>();
        if (collider)
        {
            TrafficVehicleBase vehicle = instance.vehicle;
            if (vehicle)
            {
                collider.CollisionEnterEvent += TrafficCollisionEntered;
                collider.vehicle = vehicle;
            }
        }
    }

    private void UnregisterToCollisionEvent(TrafficInstance instance)
    {
        TrafficCollider collider = instance.visual.GetComponent<TrafficCollider>();
        if (collider)
        {
            collider.CollisionEnterEvent -= TrafficCollisionEntered;
            collider.vehicle = null;
        }
    }

    /// <summary>
    /// A hit turns the visual into a RoadObstacle placed at the instance's global path index minus
    /// one, in its lane and with the vehicle's radius, so GetObstaclesInRange can report it. The
    /// visual is detached from the instance and left in the scene until
    /// RecycleVisualWhenBackToManager reclaims it. The vehicle goes back to the queue at once.
    /// </summary>
    private void TrafficCollisionEntered(TrafficVehicleBase vehicle)
    {
        if (vehicle == null)
        {
            return;
        }

        TrafficInstance instance = vehicle.instance;
        if (instance == null || instance.visual == null)
        {
            return;
        }


        RoadObstacle obstacle = instance.visual.AddComponent<RoadObstacle>();
        obstacle.UpdateObstacle(instance.fBubblePathIndex + instance.bubble.nGlobalBubbleIndex * PathIndexPerBubble - 1, instance.fLaneIndex, vehicle.ScaledRadius);

        StartCoroutine(RecycleVisualWhenBackToManager(instance.visual));

        UnregisterToCollisionEvent(instance);

        instance.visual.transform.parent = null;
        instance.visual = null;

        m_availableVehicles.Enqueue(vehicle);

        instance.vehicle = null;
        vehicle.instance = null;
    }
    /// <summary>
    /// Waits frame by frame while the collider is used in a cut scene. It then removes the obstacle
    /// component, restores the "Traffic" layer and physics, parks the visual under the pool and
    /// marks its index free again.
    /// </summary>
    IEnumerator RecycleVisualWhenBackToManager(GameObject visual)
    {
        if (visual == null)
            yield break;

        TrafficCollider tc = visual.GetComponent<TrafficCollider>();
        while (tc.bUsedInCutScene) { yield return null; }

        Component obstacle = visual.GetComponent(typeof(ISphericalObstacle));
        if (obstacle != null)
            Destroy(obstacle);

        visual.layer = LayerMask.NameToLayer("Traffic");
        visual.rigidbody.isKinematic = false;

        Transform previousVisualTransform = visual.transform;
        previousVisualTransform.parent = m_visualPool;
        previousVisualTransform.localPosition = Vector3.zero;
        previousVisualTransform.localRotation = Quaternion.identity;


        visual.SetActiveRecursively(false);

        int nVisualIndex = System.Array.IndexOf(m_trafficVisuals, visual);
        m_trafficVisualPool.SetValueAsAvailable(nVisualIndex);
    }

    /// <summary>
    /// Derives all indices from the adapter's current path point. For example, 21.5 with 8 points
    /// per bubble gives bubble 2, local index 5.5 and control point index 10.75, since there are 4
    /// control points per bubble.
    /// </summary>
    private void GetIndicesFromPlayer(out int nGlobalBubbleIndex, out float fBubblePathIndex, out float fControlPointIndex)
    {
        float fGlobalPathIndex = GameSingleton.Instance.pathAdapter.currentPathPointIndex;
        nGlobalBubbleIndex = Mathf.FloorToInt(fGlobalPathIndex / PathIndexPerBubble);
        fBubblePathIndex = Mathf.Repeat(fGlobalPathIndex, PathIndexPerBubble);
        int nControlPointMultiple = 4;
        fControlPointIndex = fGlobalPathIndex * nControlPointMultiple / PathIndexPerBubble;
    }

    /// <summary>
    /// The lane index is truncated toward zero, so -0.5 reads as lane 0 and takes the forward
    /// branch, including its speed offset. -1.5 reads as -1 and uses laneTrafficSpeed[1] with no
    /// offset.
    /// </summary>
    public float GetInstanceSpeed(TrafficInstance instance)
    {
        int nLaneIndex = (int)instance.fLaneIndex;

        if (nLaneIndex < 0)
            return m_fSpeedFactor * laneTrafficSpeed[-nLaneIndex];
        else
            return m_fSpeedFactor * laneTrafficSpeed[nLaneIndex] + m_laneSpeedDelta[nLaneIndex];
    }

    /// <summary>
    /// Valid local indices run from 1 to PathIndexPerBubble + 1. For example, with 8 points, 0.4
    /// becomes 8.4 in the previous bubble (overflow -1), and 9.5 becomes 1.5 in the next (overflow
    /// +1). A value that overshoots by more than one bubble is shifted only once.
    /// </summary>
    private float GetValidBubblePathIndex(float fBubblePathIndex, out int overflow)
    {
        overflow = 0;
        int nPathIndexPerBubble = PathIndexPerBubble + 1;
        if (fBubblePathIndex < 1F)
        {
            overflow = -1;
            return nPathIndexPerBubble - 1 + fBubblePathIndex;
        }
        else if (fBubblePathIndex > nPathIndexPerBubble)
        {
            overflow = 1;
            return 1 + (fBubblePathIndex - nPathIndexPerBubble);
        }
        else
        {
            return fBubblePathIndex;
        }
    }

    /// <summary>
    /// Maps a signed lane to its array. Non-negative lanes use 0 to MaxLaneCount - 1, and negative
    /// lanes are offset by MaxLaneCount. For example, -1.5 with 3 lanes per side gives 1 + 3 = 4.
    /// The absolute lane index must stay below MaxLaneCount to fit.
    /// </summary>
    private int GetValidTrafficArrayIndex(TrafficInstance instance)
    {
        int nLaneIndex = (int)Mathf.Abs(instance.fLaneIndex);

        return nLaneIndex + (instance.fLaneIndex >= 0 ? 0 : MaxLaneCount);
    }
    /// <summary>
    /// The step is four control points per unit of factor: 0 stays put, 1 moves one bubble and 2
    /// moves two bubbles in the given direction.
    /// </summary>
    private int ComputeControlPointIndex(PathDirection direction, float fFactor)
    {
        return PathService.ComputeIndexInDirection(m_nCurrentControlPointIndex, direction, Mathf.RoundToInt(fFactor * 4));
    }

    /// <summary>
    /// Offsets opposite the path's left vector by lane widths, so positive lane indices lie to the
    /// right of the centre line and negative ones to the left.
    /// </summary>
    private Vector3 ComputePosition(PathPoint pathPoint, TrafficInstance instance)
    {
        float fOffset = GameContext.LANE_WIDTH * instance.fLaneIndex;
        return pathPoint.v3Position - fOffset * pathPoint.v3Left;
    }

    /// <summary>
    /// Spawns only when no cup presence array is given, the difficulty lies past its end, or the
    /// entry for the difficulty is true. The index must leave a following path point, so it must
    /// lie between 0 and Count - 2. Lateral placement uses the lane convention of ComputePosition
    /// and is raised along the normal by the height.
    /// </summary>
    private void ComputeEnemy(TrafficBubble bubble, float fBubblePathIndex, FF_EnemyData enemyData)
    {
        if (enemyData.m_bCupPresenceArray == null || m_nDifficulty >= enemyData.m_bCupPresenceArray.Length || enemyData.m_bCupPresenceArray[m_nDifficulty])
        {
            int nBubblePathIndex = (int)fBubblePathIndex;
            if (nBubblePathIndex < 0 || nBubblePathIndex >= bubble.pathPoints.Count - 1)
            {
                Debug.LogError("ComputeEnemy nBubblePathIndex " + nBubblePathIndex + " / " + bubble.pathPoints.Count);
                return;
            }

            PathPoint pathPoint = bubble.pathPoints[nBubblePathIndex];
            Vector3 position = bubble.v3Position + pathPoint.v3Position;
            position -= pathPoint.v3Left * (enemyData.m_fRoadPos * GameContext.LANE_WIDTH);
            position += pathPoint.v3Normal * enemyData.m_fHeightPos;

            Quaternion rotation = Quaternion.LookRotation(pathPoint.v3Tangent, pathPoint.v3Normal);

            // Id - usefull for debug
            string strEnemyId = "Enemy_" + bubble.nGlobalBubbleIndex + "_" + nBubblePathIndex;
            float fGlobalPathIndex = bubble.nGlobalBubbleIndex * PathIndexPerBubble + fBubblePathIndex;

            // Create the enemy.
            FF_EnemyBase enemy = FF_EnemyFactory.CreateEnemy(enemyData, m_playerCar, transform, fGlobalPathIndex, position, rotation, strEnemyId);

            // Add it in the list for later updates.
            m_enemyList.Add(enemy);
        }
    }
    /// <summary>
    /// Rebuilds a bubble's geometry and flags from the control point, with its index being that
    /// point divided by 4. Nothing is spawned at the end of the race. Otherwise, within the segment
    /// range, it spawns obstacles, enemies (only while live enemies are under the cap) and
    /// collectibles. When selectedRace is below -1, content is random; otherwise coroutines spread
    /// the segment's data over frames. The boss is spawned once, in the first bubble starting past
    /// the race length.
    /// </summary>
    private void ComputeTrafficBubble(TrafficBubble bubble, int nControlPointIndex)
    {
        GameState gameState = GameSingleton.Instance.gameState;

        NeverEndingPath pathAdapter = GameSingleton.Instance.pathAdapter;
        int nSegCount = pathAdapter.GetSegmentDataCount();

        float fGlobalBubbleStartPathIndex = 0F;

        Vector3 v3BubblePosition;
        Transform transform;
        IList<PathPoint> pathPoints = pathAdapter.GetWrapperForLevel(nControlPointIndex, ControlPointPerBubbleCount, pathAdapter.VisualSubdivisionLevel, out v3BubblePosition, out transform);
        v3BubblePosition += transform.position;
        SegmentData segmentData = pathAdapter.GetSegmentData(nControlPointIndex);

        bubble.nAvailableLaneCount = ComputeLaneCount(segmentData.minWidth);
        bubble.bIsTunnel = segmentData.generateTunnel;
        bubble.pathPoints = pathPoints;
        bubble.v3Position = v3BubblePosition;
        bubble.nGlobalBubbleIndex = nControlPointIndex / 4;
        bubble.nBonusTruckLaneIndex = -1;
        bubble.bIsBubbleBeforeRaceEnd = (nControlPointIndex < pathAdapter.endControlPointIndex);

        if (gameState.phase == GameState.Phase.EndOfRace)
            return;

        // create new possible spawn area (obstacle only now)
        if (bubble.nGlobalBubbleIndex >= 0 && bubble.nGlobalBubbleIndex < nSegCount)
        {
            if (GameSingleton.Instance.context.selectedRace < -1)
            {
                FF_ObstacleData obstacleData = new FF_ObstacleData();
                // The integer Random.Range excludes its upper bound, so the type is one of 0 to 7.
                // The collectible type below is likewise 0 to 3.
                obstacleData.m_type = (FF_ObstacleType)Random.Range(0, 8);
                obstacleData.m_fSegmentPos = Random.Range(0.1F, 0.9F);
                obstacleData.m_fRoadPos = Random.Range(-1.5F, 1.5F);
                obstacleData.m_fWidthInLane = Random.Range(1.0F, 4F);
                FF_ObstacleBase[] obstacleArray = FF_ObstacleFactory.CreateObstacles(obstacleData, m_nDifficulty, bubble, this.transform);

                if (obstacleArray != null)
                {
                    foreach (FF_ObstacleBase obstacle in obstacleArray)
                    {
                        obstacle.m_bubbleRef = bubble;
                        m_obstacleList.Add(obstacle);
                    }
                }
            }
            else
            {
                StartCoroutine(StartObstacleCreation(segmentData.obstacleDataArray, bubble));
            }
        }

        // Limit the number of live enemies at any time.
        int nAvailableEnemy = 0;
        foreach (FF_EnemyBase enemy in m_enemyList)
        {
            // Only enemies with a preset and positive HP count toward maxEnemyInstances, so
            // destroyed or killed ones free their slots.
            if (enemy != null && enemy.m_enemyPreset != null && enemy.m_enemyPreset.m_fHP > 0F)
                nAvailableEnemy++;
        }
        if (nAvailableEnemy < GameSingleton.Instance.config.maxEnemyInstances)
        {
            if (bubble.nGlobalBubbleIndex >= 0 && bubble.nGlobalBubbleIndex < nSegCount)
            {
                if (GameSingleton.Instance.context.selectedRace < -1)
                {
                    FF_EnemyData enemyData = new FF_EnemyData();
                    enemyData.m_type = FF_EnemyType.KAMIKAZE;
                    enemyData.m_fSegmentPos = Random.Range(0.2F, 0.3F);
                    enemyData.m_fRoadPos = Random.Range(-1F, -1F);
                    enemyData.m_fHeightPos = Random.Range(4F, 5F);
                    // Segment positions from 0 to 1 map linearly onto local path indices from 1 to
                    // PathIndexPerBubble + 1. For example, 0.25 with 8 points gives 3, and the
                    // boss's 0.1 gives 1.8.
                    float fPathIndex = Mathf.Lerp(1F, PathIndexPerBubble + 1, enemyData.m_fSegmentPos);
                    ComputeEnemy(bubble, fPathIndex, enemyData);
                }
                else
                {
                    StartCoroutine(StartEnemyCreation(segmentData.enemyDataArray, bubble));
                }
            }
        }

        fGlobalBubbleStartPathIndex = bubble.nGlobalBubbleIndex * PathIndexPerBubble;
        if (!GameSingleton.Instance.gameState.m_bBossSpawned && fGlobalBubbleStartPathIndex > GameSingleton.Instance.gameState.RaceLength)
        {
            FF_EnemyData enemyData = new FF_EnemyData();
            enemyData.m_type = FF_EnemyType.BOSS;
            enemyData.m_fSegmentPos = 0.1F;
            enemyData.m_fRoadPos = 0F;
            enemyData.m_fHeightPos = 5F;
            float fPathIndex = Mathf.Lerp(1F, PathIndexPerBubble + 1, enemyData.m_fSegmentPos);
            ComputeEnemy(bubble, fPathIndex, enemyData);

            GameSingleton.Instance.gameState.m_bBossSpawned = true;        // One Boss
        }

        // create new possible spawn area (collectile only now)
        if (bubble.nGlobalBubbleIndex >= 0 && bubble.nGlobalBubbleIndex < nSegCount)
        {
            if (GameSingleton.Instance.context.selectedRace < -1)
            {
                FF_CollectibleData collectibleData = new FF_CollectibleData();
                collectibleData.m_type = (FF_CollectibleType)Random.Range(0, 4);
                collectibleData.m_fSegmentPos = Random.Range(0.1F, 0.9F);
                collectibleData.m_fRoadPos = Random.Range(-1F, -1F);
                collectibleData.m_fHeightPos = Random.Range(1F, 1F);
                FF_CollectibleBase[] collectibleArray = FF_CollectibleFactory.CreateCollectibles(collectibleData, m_nDifficulty, bubble, this.transform);

                if (collectibleArray != null)
                {
                    foreach (FF_CollectibleBase collectible in collectibleArray)
                    {
                        collectible.m_bubbleRef = bubble;
                        m_collectibleList.Add(collectible);
                    }
                }
            }
            else
            {
                StartCoroutine(StartCollectibleCreation(segmentData.collectibleDataArray, bubble));
            }
        }
    }

    /// <summary>
    /// Adds each non-null created obstacle to the bubble and the tracking list, yielding one frame
    /// per obstacle so large segments spread their cost.
    /// </summary>
    IEnumerator StartObstacleCreation(FF_ObstacleData[] dataArray, TrafficBubble bubble)
    {
        if (dataArray != null)
        {
            FF_ObstacleBase[] obstacleArray = null;
            foreach (FF_ObstacleData obstacleData in dataArray)
            {
                obstacleArray = FF_ObstacleFactory.CreateObstacles(obstacleData, m_nDifficulty, bubble, transform);
                if (obstacleArray != null)
                {
                    foreach (FF_ObstacleBase obstacle in obstacleArray)
                    {
                        if (obstacle != null)
                        {
                            obstacle.m_bubbleRef = bubble;
                            m_obstacleList.Add(obstacle);
                            yield return null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates one enemy per frame. The live-enemy cap was checked once before this started, so a
    /// long data array can push past it.
    /// </summary>
    IEnumerator StartEnemyCreation(FF_EnemyData[] dataArray, TrafficBubble bubble)
    {
        if (dataArray != null)
        {
            float fPathIndex = 0F;
            foreach (FF_EnemyData enemyData in dataArray)
            {
                fPathIndex = Mathf.Lerp(1F, PathIndexPerBubble + 1, enemyData.m_fSegmentPos);
                ComputeEnemy(bubble, fPathIndex, enemyData);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Follows the obstacle creation pattern: each non-null collectible is tied to the bubble and
    /// tracked, one per frame.
    /// </summary>
    IEnumerator StartCollectibleCreation(FF_CollectibleData[] dataArray, TrafficBubble bubble)
    {
        if (dataArray != null)
        {
            FF_CollectibleBase[] collectibleArray = null;
            foreach (FF_CollectibleData collectibleData in dataArray)
            {
                collectibleArray = FF_CollectibleFactory.CreateCollectibles(collectibleData, m_nDifficulty, bubble, transform);
                if (collectibleArray != null)
                {
                    foreach (FF_CollectibleBase collectible in collectibleArray)
                    {
                        if (collectible != null)
                        {
                            collectible.m_bubbleRef = bubble;
                            m_collectibleList.Add(collectible);
                            yield return null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives half the road width in lane widths plus a quarter. For example, a road 5.5 lane widths
    /// wide gives 2.75 + 0.25 = 3.
    /// </summary>
    private float ComputeRoadWidthInLane(float fRoadWidth)
    {
        return fRoadWidth / (2F * (GameContext.LANE_WIDTH)) + 0.25F;
    }
    /// <summary>
    /// Flooring after the quarter bias rounds up only at 0.75 of a lane or more. A road 5.4 lane
    /// widths wide gives floor(2.95) = 2 lanes per side.
    /// </summary>
    private int ComputeLaneCount(float fRoadWidth)
    {
        return Mathf.FloorToInt(ComputeRoadWidthInLane(fRoadWidth));
    }
}
