/*
 * One floor of the tower, made of Cheese_Child pieces (tagged "Cheese", or "Enemy" for the deadly
 * ones). When the ball falls below it, the floor counts as passed: the streak grows, the score is
 * added, the floor bursts and, once its pieces have faded, goes back to the spawner's pools. The
 * last floor instead ends the level when the ball bounces on it (or gets past it).
 */
using System.Linq;
using UnityEngine;

public class Cheese_Behavior : MonoBehaviour
{
    private const float FREE_DELAY = 1f;

    /// <summary>
    /// Sort key of the cheese floors; 1-3 picks the enemy floor's difficulty pool.
    /// </summary>
    public int Tier;

    public bool DidExplode { get; private set; }
    public bool WillExplode { get; set; }
    public Ticket Ticket { get; private set; }

    private Cheese_Child[] children;
    private bool isEnemy;
    private bool passed;
    private float freeTime;

    private void Awake()
    {
        children = GetComponentsInChildren<Cheese_Child>(true);
        isEnemy = children.Any(c => c.tag == "Enemy");
        Ticket = GetComponentInChildren<Ticket>(true);
    }

    private void Update()
    {
        DDGameManager manager = Singleton<DDGameManager>.Instance;
        Player_Controller player = manager.playerController;
        if (passed)
        {
            if (Time.time >= freeTime)
            {
                Free();
            }
            return;
        }

        if (manager.GameState != DDGameManager.GameStates.Playing || player.Dead)
        {
            return;
        }

        if (this == manager.cheeseSpawner.lastFloor)
        {
            // Over the last floor, the ball rises again only once it has bounced on it.
            if (player.CurrentFloor == manager.LevelScore
                && (player.GetComponent<Rigidbody>().velocity.y > 0 || player.transform.position.y < transform.position.y))
            {
                manager.GameOver(true);
            }
        }
        else if (player.transform.position.y < transform.position.y)
        {
            passed = true;
            freeTime = Time.time + FREE_DELAY;
            player.CurrentFloor++;
            player.cheeseCombo++;
            manager.AddScore();
            if (!DidExplode)
            {
                Explode();
            }
        }
    }

    public void Explode()
    {
        DidExplode = true;
        foreach (Cheese_Child c in children)
        {
            c.Explode();
        }
    }

    /// <summary>
    /// Resets the pieces, hides the floor and returns it to its pool; the last floor has none.
    /// </summary>
    public void Free()
    {
        DidExplode = WillExplode = passed = false;
        foreach (Cheese_Child c in children)
        {
            c.Reset();
        }

        if (Ticket != null)
        {
            Ticket.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);

        Cheese_Spawner spawner = Singleton<DDGameManager>.Instance.cheeseSpawner;
        spawner.activePool.Remove(this);
        if (this != spawner.lastFloor)
        {
            (isEnemy ? spawner.enemyPool : spawner.cheesePool).Add(this);
        }
    }

    public void UpdateColors()
    {
        DDGameManager manager = Singleton<DDGameManager>.Instance;
        int level = manager.Level.GetDecryptedInt - 1;
        foreach (Cheese_Child c in children)
        {
            c.SetColor(c.tag == "Enemy"
                ? manager.enemyColors[level % manager.enemyColors.Count]
                : manager.cheeseColors[level % manager.cheeseColors.Count]);
        }
    }
}
