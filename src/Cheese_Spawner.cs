/*
 * Builds the vertical stack of floors the player falls through and lets horizontal mouse drags
 * rotate the whole stack. Start instantiates every floor prefab as a child and calls Free on each.
 * Update keeps up to six unexploded floors active while the spawn index has not passed LevelScore,
 * spawning one floor per frame below the previous one. Indices up to seven draw from cheesePool,
 * chosen by tier and player progress. The index equal to LevelScore places lastFloor. Every other
 * index picks a random enemy whose tier is weighted by level and progress. ResetCheeses rewinds
 * the index and spawn height and frees all active floors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Cheese_Spawner : MonoBehaviour
{
    /// <summary>
    /// Vertical gap between consecutive floors. Each spawn moves the next position down by this
    /// amount.
    /// </summary>
    private const float DISTANCE_BETWEEN_CHEESES = 3.45f;
    /// <summary>
    /// Spawning continues while fewer than this many active floors are unexploded.
    /// </summary>
    private const int INITIAL_CHEESES = 6;
    /// <summary>
    /// Spawn indices 1 through 7 use cheesePool while it still has entries.
    /// </summary>
    private const int SPAWN_ENEMIES_AT = 7;
    /// <summary>
    /// Degrees of rotation per pixel of horizontal drag.
    /// </summary>
    private const float ANGLE_MODIFIER = 0.6f;

    [SerializeField] private Cheese_Behavior firstFloor;
    [SerializeField] public Cheese_Behavior lastFloor;
    [SerializeField] private GameObject ticketPrefab;

    public List<Cheese_Behavior> cheesePool, enemyPool, activePool;

    private Vector3 pressedPos, actualPos;
    private int currentSpawnIndex;
    private float currentSpawnPos;

    [SerializeField] public GameObject cylinder;
    private Vector3 cylinderLocalStartPos;

    public int CurrentSpawnIndex { get { return currentSpawnIndex; } }

    private Vector3 intialPos;

    public Cheese_Behavior CurrentFloor
    {
        // The highest unexploded active floor. First throws if every active floor has exploded.
        get { return activePool.Where(c => !c.DidExplode).OrderByDescending(c => c.transform.position.y).First(); }
    }

    private void Start()
    {
        intialPos = transform.position;
        cylinderLocalStartPos = cylinder.transform.localPosition;
        cheesePool = new List<Cheese_Behavior>();
        enemyPool = new List<Cheese_Behavior>();
        activePool = new List<Cheese_Behavior>();

        pressedPos = actualPos = Vector3.zero;

        // Loads the prefabs Cheese0–Cheese7 plus 21 prefabs for each of the three enemy sets, all
        // parented under this spawner.
        for (int i = 0; i <= 7; i++)
        {
            Instantiate(Resources.Load("Cheese/Cheese" + i), transform);
        }

        for (int i = 0; i <= 20; i++)
        {
            Instantiate(Resources.Load("Enemy/Enemy1." + i), transform);
        }
        for (int i = 0; i <= 20; i++)
        {
            Instantiate(Resources.Load("Enemy/Enemy2." + i), transform);
        }
        for (int i = 0; i <= 20; i++)
        {
            Instantiate(Resources.Load("Enemy/Enemy3." + i), transform);
        }

        List<Cheese_Behavior> allFloors = GetComponentsInChildren<Cheese_Behavior>(true).ToList();
        // The true argument includes inactive children, so every instantiated floor gets Free
        // called.
        allFloors.ForEach(c => c.Free());
    }

    private void Update()
    {
        // Once the index is one past LevelScore, meaning lastFloor has been placed, the cylinder
        // is held 12 units above lastFloor.
        if (currentSpawnIndex == Singleton<DDGameManager>.Instance.LevelScore + 1)
        {
            cylinder.transform.position = lastFloor.transform.position + new Vector3(0, 12, 0);
        }
        // During a tutorial pause or camera transition, both positions track the mouse. A drag
        // that spans the pause therefore produces no jump when input resumes.
        if (Singleton<DDGameManager>.Instance.TutorialPause || Singleton<DDGameManager>.Instance.cameraBehaviour.IsTransitioning)
        {
            pressedPos = Input.mousePosition;
            actualPos = Input.mousePosition;
        }

        // && binds tighter than ||. The method returns if the state is neither Playing nor
        // Prepare, or the tutorial is paused, or the player is dead.
        if (Singleton<DDGameManager>.Instance.GameState != DDGameManager.GameStates.Playing
         && Singleton<DDGameManager>.Instance.GameState != DDGameManager.GameStates.Prepare
         || Singleton<DDGameManager>.Instance.TutorialPause
         || Singleton<DDGameManager>.Instance.playerController.Dead)
        {
            return;
        }

        int activeCheeseCount = activePool.Where(c => !c.DidExplode).ToList().Count();
        // For example, with LevelScore 20 and the index reset to 1, floors spawn for indices 1
        // through 20 and then stop.
        if (activeCheeseCount < INITIAL_CHEESES && (currentSpawnIndex <= Singleton<DDGameManager>.Instance.LevelScore))
        {
            SpawnCheese();
        }

        if (!Singleton<DDGameManager>.Instance.Paused && Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.Playing && !Singleton<DDGameManager>.Instance.cameraBehaviour.IsTransitioning)
        {
            ControlRotation();
        }
    }

    public void ResetCheeses()
    {
        // Index 1 makes the next spawn place firstFloor. The spawn height restarts at the
        // spawner's own y.
        currentSpawnIndex = 1;
        transform.localEulerAngles = Vector3.zero;
        currentSpawnPos = transform.position.y;

        // The loop runs over a copy, so it is unaffected if activePool changes while Free runs.
        List<Cheese_Behavior> activeList = new List<Cheese_Behavior>(activePool);
        foreach (Cheese_Behavior c in activeList)
        {
            c.Free();
        }
        UpdateColours();
    }

    public void UpdateColours()
    {
        List<Cheese_Behavior> allFloors = GetComponentsInChildren<Cheese_Behavior>(true).ToList();
        foreach (Cheese_Behavior c in allFloors)
        {
            c.UpdateColors();
        }

        // The color index is (Level − 1) modulo the palette size. With four colors, level 6 uses
        // index 1.
        cylinder.GetComponent<MeshRenderer>().material.color = Singleton<DDGameManager>.Instance.cylinderColors[(Singleton<DDGameManager>.Instance.Level.GetDecryptedInt - 1) % Singleton<DDGameManager>.Instance.cylinderColors.Count];
        cylinder.transform.localPosition = cylinderLocalStartPos;
    }

    /// <summary>
    /// Rotation is incremental. Each held frame rotates by the drag since the previous frame and
    /// then rebases pressedPos. A 10 px move to the right turns the stack −6° about Y.
    /// </summary>
    private void ControlRotation()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressedPos = Input.mousePosition;
            actualPos = pressedPos;
        }
        else if (Input.GetMouseButton(0))
        {
            actualPos = Input.mousePosition;
            float deltaX = actualPos.x - pressedPos.x;
            deltaX *= ANGLE_MODIFIER;
            transform.Rotate(new Vector3(0, -deltaX, 0));
            pressedPos = actualPos;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            pressedPos = actualPos;
        }
    }

    private void SpawnCheese()
    {
        float rndAngle = Random.Range(0f, 360f);
        Cheese_Behavior floor;
        if (currentSpawnIndex <= SPAWN_ENEMIES_AT && cheesePool.Count > 0)
        {
            // The first floor always uses firstFloor, at a fixed 30° yaw.
            if (currentSpawnIndex == 1)
            {
                floor = firstFloor;
                floor.transform.position = new Vector3(0, currentSpawnPos, 0);
                floor.transform.localEulerAngles = new Vector3(0, 30, 0);
            }
            else
            {
                // Cheeses are sorted by Tier, and progress picks the index. With 6 left and the
                // player on floor 5 of 20, the result is 0.25 × 6, index 1.
                List<Cheese_Behavior> pool = cheesePool.OrderBy(c => c.Tier).ToList();
                float percentToLevel = (float)Singleton<DDGameManager>.Instance.playerController.CurrentFloor / Singleton<DDGameManager>.Instance.LevelScore;
                int cheeseIndex = (int)(pool.Count * percentToLevel);
                floor = pool[cheeseIndex];
                floor.transform.position = new Vector3(0, currentSpawnPos, 0);
                floor.transform.localEulerAngles = new Vector3(0, rndAngle, 0);
            }
            cheesePool.Remove(floor);
        }
        else if (currentSpawnIndex == Singleton<DDGameManager>.Instance.LevelScore)
        {
            // Reached only once the index is past 7 or cheesePool is empty. lastFloor keeps its
            // existing rotation.
            floor = lastFloor;
            floor.transform.position = new Vector3(0, currentSpawnPos, 0);
        }
        else
        {
            int currentLevel = Singleton<DDGameManager>.Instance.Level.GetDecryptedInt;
            float percentToLevel = (float)Singleton<DDGameManager>.Instance.playerController.CurrentFloor / Singleton<DDGameManager>.Instance.LevelScore;
            float tier1 = 0, tier2 = 0, tier3 = 0;

            // The thresholds are cumulative: rnd below tier1 picks tier 1, below tier2 picks tier
            // 2, otherwise tier 3. Below level 5, tier2 is 1, so tier 3 is never chosen. At level
            // 10 at the start, tier1 is 0.3 and tier2 is 0.7, giving 30/40/30 %.
            if (currentLevel < 5)
            {
                tier1 = Mathf.Lerp(0.7f - currentLevel * 0.1f, 0.4f, percentToLevel);
                tier2 = 1;
                tier3 = 1;
            }
            else
            {
                tier1 = Mathf.Lerp(0.3f, 0.1f, percentToLevel);
                tier2 = Mathf.Lerp(0.8f - currentLevel * 0.01f, Mathf.Max(0.2f, 0.5f - currentLevel * 0.01f), percentToLevel);
                tier3 = 1;
            }

            float rnd = Random.value;
            List<Cheese_Behavior> pool;
            if (rnd < tier1)
            {
                pool = enemyPool.Where(c => c.Tier == 1).ToList();
            }
            else if (rnd < tier2)
            {
                pool = enemyPool.Where(c => c.Tier == 2).ToList();
            }
            else
            {
                pool = enemyPool.Where(c => c.Tier == 3).ToList();
            }

            // The integer Random.Range excludes its maximum, so any index in the filtered pool can
            // be chosen.
            int rndEnemy = Random.Range(0, pool.Count);
            floor = pool[rndEnemy];
            floor.transform.position = new Vector3(0, currentSpawnPos, 0);
            floor.transform.localEulerAngles = new Vector3(0, rndAngle, 0);
            enemyPool.Remove(floor);

            // With 15 % chance, the ticket is placed 1.75 units out horizontally from the floor
            // center, toward its current position, and raised 0.75 in local space.
            if (floor.Ticket != null && Random.value < 0.15f)
            {
                Vector3 offset = (floor.transform.position + (new Vector3(floor.Ticket.transform.position.x, 0, floor.Ticket.transform.position.z) - new Vector3(floor.transform.position.x, 0, floor.transform.position.z)).normalized * 1.75f) - floor.transform.position;
                floor.Ticket.transform.position = floor.transform.position + offset;
                floor.Ticket.transform.localPosition += new Vector3(0, 0.75f, 0);
                floor.Ticket.gameObject.SetActive(true);
            }
        }

        activePool.Add(floor);
        floor.gameObject.SetActive(true);

        // The next floor spawns lower and with the next index.
        currentSpawnPos -= DISTANCE_BETWEEN_CHEESES;
        currentSpawnIndex++;
    }
}
