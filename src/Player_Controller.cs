/*
 * Drives the falling ball. Each frame it caps fall speed and raycasts down; when the surface will
 * be reached this frame, it starts a bounce coroutine. Collision callbacks catch contacts the
 * raycast missed, and touching an enemy without a streak ends the run. The bounceRoutine field
 * works as a lock: while it is non-null, Update only handles pausing, and every path that starts a
 * bounce either checks it or overwrites it. GameOver leaves the body kinematic, gravity-free and
 * unconstrained, so ResetPlayer must run before the next run.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Player_Controller : MonoBehaviour
{
    [SerializeField]
    private GameObject mesh;
    [SerializeField]
    public Paint_Management paint;
    [SerializeField]
    private Rigidbody thisRigidbody;
    /// <summary>
    /// Compared with the manager's LevelScore to detect the last floor, where smashing is off and
    /// collisions are ignored; ResetPlayer sets it back to 1.
    /// </summary>
    public int CurrentFloor;
    private const float MAX_FALL_VELOCITY = -12f;
    private const float BOUNCE_FORCE = 9.55f;
    public int cheeseCombo;
    private Vector3 initialPosition;
    private Coroutine bounceRoutine;

    /// <summary>
    /// Extra downward speed allowed by the streak, capped at cheeseCombo 8: a combo of 4 gives 0.5
    /// * -8 = -4, so the fall cap becomes -16; 8 or more gives -20.
    /// </summary>
    private float fallIncrease => Mathf.Min(cheeseCombo / 8f, 1f) * -8f;
    private RaycastHit hit;
    /// <summary>
    /// Fraction of the level descended, e.g. floor 5 of a level of 20 gives 0.25.
    /// </summary>
    public float percentDone => (float)CurrentFloor / Singleton<DDGameManager>.Instance.Level.GetDecryptedInt;

    public ParticleSystem Distortion1;
    public ParticleSystem Distortion2;
    public ParticleSystem Distortion3;
    /// <summary>
    /// Parallel lists: one character index selects an entry from each of the three.
    /// </summary>
    public System.Collections.Generic.List<Color> PrimaryColors;
    public System.Collections.Generic.List<Color> SecondaryColors;
    public System.Collections.Generic.List<Material> CharacterMaterials;

    /// <summary>
    /// startScale is the baseline that every squash in BounceRoutine is computed from and returns
    /// to.
    /// </summary>
    private void Start()
    {
        this.initialPosition = transform.position;
        this.startScale = this.mesh.transform.localScale;
    }

    /// <summary>
    /// The index must be valid in all three lists; Distortion1 keeps its own color.
    /// </summary>
    public void UpdateCharacter(int index)
    {
        this.mesh.GetComponent<MeshRenderer>().material = CharacterMaterials[index];
        this.Distortion2.startColor = PrimaryColors[index];
        this.Distortion3.startColor = SecondaryColors[index];
    }

    public bool Dead;
    private Vector3 startScale;

    private void Update()
    {
        if (Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.GameOver || Dead)
        {
            return;
        }

        if (Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.Playing)
        {
            // While Playing, pausing makes the body kinematic, so the ball freezes mid-air instead
            // of falling.
            this.thisRigidbody.isKinematic = Singleton<DDGameManager>.Instance.Paused;
        }

        if (Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.Playing)
        {
            if (Singleton<DDGameManager>.Instance.Paused || bounceRoutine != null)
            {
                return;
            }
        }

        if (Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.Prepare)
        {
            if (bounceRoutine != null)
            {
                return;
            }
        }

        // Vertical velocity is negative when falling, so this caps downward speed; during a bounce
        // the early returns skip it.
        if (thisRigidbody.velocity.y < MAX_FALL_VELOCITY + fallIncrease)
        {
            thisRigidbody.velocity = new Vector3(0f, MAX_FALL_VELOCITY + fallIncrease, 0f);
        }

        // A streak of 2 starts the distortion particles; every landing and the game-over and reset
        // paths stop them.
        if (cheeseCombo >= 2 && !Distortion2.isPlaying)
        {
            Distortion2.Play();
            Distortion3.Play();
            Distortion1.Play();
        }

        if (Physics.Raycast(transform.position, -transform.up, out hit))
        {
            // Debris of an exploded platform is ignored so the ball keeps falling through it.
            if (hit.collider.transform.GetComponentInParent<Cheese_Behavior>().DidExplode)
            {
                return;
            }

            // Gap to the surface plus one frame of downward travel, using the faster of gravity
            // and current velocity. Example: gap 0.6, speed -12 at dt 0.02 gives 0.36; if half the
            // scaled height is 0.25, no bounce yet.
            if (transform.position.y - hit.point.y +
                Mathf.Min(Physics.gravity.y, thisRigidbody.velocity.y) * Time.deltaTime >
                transform.localScale.y * mesh.transform.localScale.y * 0.5f)
            {
                return;
            }

            if (hit.transform.tag == "Cheese")
            {
                // A streak of 3 or more smashes the platform unless this is the last floor.
                if (cheeseCombo >= 3 && CurrentFloor != Singleton<DDGameManager>.Instance.LevelScore)
                {
                    cheeseCombo++;
                    paint.SmallExplode();
                }

                // Size 2 with explode for a smash, otherwise size 1 without.
                bounceRoutine = StartCoroutine(BounceRoutine(hit.point, hit.transform,
                    cheeseCombo >= 3 && CurrentFloor != Singleton<DDGameManager>.Instance.LevelScore ? 2 : 1,
                    cheeseCombo >= 3 && CurrentFloor != Singleton<DDGameManager>.Instance.LevelScore));
                // Reset only after the smash work, so SmallExplode runs while the incremented
                // value is still set.
                cheeseCombo = 0;
            }
            else if (hit.transform.tag == "Enemy" && cheeseCombo >= 3)
            {
                cheeseCombo++;
                paint.SmallExplode();
                bounceRoutine = StartCoroutine(BounceRoutine(hit.point, hit.transform, 2, true));
                cheeseCombo = 0;
            }
        }
    }

    /// <summary>
    /// Fallback for contacts the raycast did not turn into a bounce.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        // Platforms already exploded or scheduled to explode by BounceRoutine, the last floor and
        // a dead ball are all ignored.
        if (collision.transform.GetComponentInParent<Cheese_Behavior>().DidExplode || collision.transform.GetComponentInParent<Cheese_Behavior>().WillExplode || CurrentFloor == Singleton<DDGameManager>.Instance.LevelScore || Dead)
        {
            return;
        }

        if (collision.transform.tag == "Cheese")
        {
            // Deferred to end of frame so a bounce started by Update in this frame claims
            // bounceRoutine first. The landing point keeps the contact's x and z but takes y from
            // the current floor plus 0.35 of the ball's height.
            StartCoroutine(EndOfFrameCheck(collision.transform.GetComponentInParent<Cheese_Behavior>(),
                new Vector3(collision.contacts[0].point.x,
                    Singleton<DDGameManager>.Instance.cheeseSpawner.CurrentFloor.transform.position.y +
                    transform.localScale.y * this.mesh.transform.localScale.y * 0.35f,
                    collision.contacts[0].point
                        .z), collision.transform));
        }
        else if (collision.transform.tag == "Enemy")
        {
            // With a streak the enemy is smashed like a platform; without one the run ends.
            if (cheeseCombo >= 3)
            {
                cheeseCombo++;
                paint.SmallExplode();
                bounceRoutine = StartCoroutine(BounceRoutine(new Vector3(collision.contacts[0].point.x,
                        Singleton<DDGameManager>.Instance.cheeseSpawner.CurrentFloor.transform.position.y +
                        transform.localScale.y * this.mesh.transform.localScale.y * 0.35f,
                        collision.contacts[0]
                            .point.z),
                    collision.transform, 2, true));
                cheeseCombo = 0;
            }
            else
            {
                AudioManager.Play("SFX/Ball_Bounce", SoundType.SFX);
                paint.BigExplode();
                paint.Bounce(collision.transform.InverseTransformPoint(new Vector3(collision.contacts[0].point.x,
                        Singleton<DDGameManager>.Instance.cheeseSpawner.CurrentFloor.transform.position.y +
                        transform.localScale.y * this.mesh.transform.localScale.y * 0.35f,
                        collision.contacts[0]
                            .point.z)),
                    collision.transform, 3);
                GameOver();
            }
        }
    }

    /// <summary>
    /// Bounces and explodes the platform only if nothing else started a bounce, the platform
    /// survived, play continues and the ball is alive.
    /// </summary>
    private IEnumerator EndOfFrameCheck(Cheese_Behavior floor, Vector3 pos, Transform t)
    {
        yield return new WaitForEndOfFrame();
        if (bounceRoutine == null && !floor.DidExplode &&
            Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.Playing && !Dead)
        {
            cheeseCombo++;
            bounceRoutine = StartCoroutine(BounceRoutine(pos,t,1,true));
            cheeseCombo = 0;
        }
    }
    
    /// <summary>
    /// Plays the pickup sound and destroys the ticket.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Ticket")
        {
            Destroy(other.gameObject);
            AudioManager.Play("SFX/Diamond", SoundType.SFX);
        }
    }

    public void GameOver()
    {
        StartCoroutine(GameOverRoutine());
    }

    /// <summary>
    /// Stops any bounce first, so that no coroutine resets the mesh scale or velocity after death.
    /// </summary>
    private IEnumerator GameOverRoutine()
    {
        if (bounceRoutine != null)
        {
            StopCoroutine(this.bounceRoutine);
            this.bounceRoutine = null;
            this.mesh.transform.localScale = startScale;
        }

        paint.trailRenderer.Clear();
        this.mesh.SetActive(false);
        this.Dead = true;
        if (this.Distortion1.isPlaying)
        {
            Distortion1.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (this.Distortion2.isPlaying)
        {
            Distortion2.Stop();
        }

        if (this.Distortion3.isPlaying)
        {
            Distortion3.Stop();
        }

        this.thisRigidbody.velocity = Vector3.zero;
        this.thisRigidbody.useGravity = false;
        // Constraints are freed and gravity is off. The body stays non-kinematic for two physics
        // steps before being frozen, and the manager is told 1.5 seconds later.
        this.thisRigidbody.constraints = RigidbodyConstraints.None;
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        this.thisRigidbody.isKinematic = true;
        yield return new WaitForSeconds(1.5f);
        Singleton<DDGameManager>.Instance.GameOver(false);
    }

    /// <summary>
    /// Waits until the ball reaches the hit point, then marks it, explodes it if asked, launches
    /// upward and plays a three-phase squash-and-stretch. It clears bounceRoutine only at the very
    /// end.
    /// </summary>
    private IEnumerator BounceRoutine(Vector3 hitPoint, Transform hitTransform, int size, bool explode)
    {
        // Kept in the hit object's local space, so the paint mark lands on the right spot even if
        // that object has moved by the time the ball arrives.
        Vector3 localHitPoint = hitTransform.InverseTransformPoint(hitPoint);

        if (explode)
        {
            // Set right away so OnCollisionEnter ignores this platform while the ball is still
            // closing in.
            hitTransform.GetComponentInParent<Cheese_Behavior>().WillExplode = true;
        }
        //Loop so things that are raycasted actually hit right
        while (this.transform.position.y - hitPoint.y >= this.transform.localScale.y * this.mesh.transform.localScale.y * 0.45f)
        {
            yield return null;
        }

        // Snaps the ball's center to 0.35 of its height above the hit point, so every bounce
        // starts from the same height.
        transform.position = new Vector3(transform.position.x,
            hitPoint.y + transform.localScale.y * this.mesh.transform.localScale.y * 0.35f, transform.position.z);

        if (this.Distortion1.isPlaying)
        {
            Distortion1.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (this.Distortion2.isPlaying)
        {
            Distortion2.Stop();
        }

        if (this.Distortion3.isPlaying)
        {
            Distortion3.Stop();
        }

        // A negative size skips the paint mark.
        if (size > -1)
        {
            paint.Bounce(localHitPoint, hitTransform, size);
        }

        if (explode)
        {
            hitTransform.GetComponentInParent<Cheese_Behavior>().Explode();
        }
        
        // Squash is 15% wider and 30% flatter; stretch is 15% narrower and 30% taller, both
        // relative to startScale.
        Vector3 horizontalSquish = new Vector3(startScale.x * 1.15f, startScale.y * 0.7f, startScale.z * 1.15f);
        Vector3 vertialSquish = new Vector3(startScale.x * 0.85f, startScale.y * 1.3f, startScale.z * 0.85f);
        
        thisRigidbody.velocity = Vector3.up * BOUNCE_FORCE;
        AudioManager.Play("SFX/Ball_Bounce", SoundType.SFX);

        // Time to the top of the bounce; with gravity -9.81 it is 9.55 / 9.81 ≈ 0.97 s.
        float predictedDuration = BOUNCE_FORCE / Mathf.Abs(Physics.gravity.y);

        float percent = 0f;
        float startTime = Time.time;
        // Phase one goes from squash to stretch over 60% of that time; Mathf.Min keeps the last
        // step at exactly 1.
        while (percent < 1f)
        {
            // y = mx
            percent = Mathf.Min(1f, (Time.time - startTime) / (predictedDuration * 0.6f));

            this.mesh.transform.localScale = Vector3.Lerp(horizontalSquish, vertialSquish, percent);

            yield return null;
        }

        // Holds the stretch for 20% of the time.
        yield return new WaitForSeconds(predictedDuration * 0.2f);

        percent = 0f;
        startTime = Time.time;
        while (percent < 1f)
        {
            // y = mx
            percent = Mathf.Min(1f, (Time.time - startTime) / (predictedDuration * 0.175f));

            // Phase two, over 17.5% of the time, moves only 80% of the way back toward squash.
            this.mesh.transform.localScale = Vector3.Lerp(vertialSquish, horizontalSquish, percent * 0.8f);

            yield return null;
        }
        yield return null;
        percent = 0f;
        startTime = Time.time;
        // Phase three eases from wherever phase two stopped back to startScale over 10%. The whole
        // animation is about 1.075 times the ascent time, so Update stays locked until just past
        // the top of the bounce.
        Vector3 current = this.mesh.transform.localScale;
        while (percent < 1f)
        {
            // y = mx
            percent = Mathf.Min(1f, (Time.time - startTime) / (predictedDuration * 0.1f));

            this.mesh.transform.localScale = Vector3.Lerp(current, startScale, percent);

            yield return null;
        }


        bounceRoutine = null;
    }

    /// <summary>
    /// Undoes both GameOver and any bounce in progress and starts a new run at floor 1.
    /// </summary>
    public void ResetPlayer()
    {
        transform.position = initialPosition;
        paint.trailRenderer.Clear();

        if (bounceRoutine != null)
        {
            StopCoroutine(bounceRoutine);
            bounceRoutine = null;
            this.mesh.transform.localScale = startScale;
        }

        if (this.Distortion1.isPlaying)
        {
            Distortion1.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (this.Distortion2.isPlaying)
        {
            Distortion2.Stop();
        }

        if (this.Distortion3.isPlaying)
        {
            Distortion3.Stop();
        }

        // Freezes X, Z and rotation so the ball only falls straight down; GameOverRoutine clears
        // this.
        thisRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        thisRigidbody.isKinematic = false;
        thisRigidbody.useGravity = true;
        CurrentFloor = 1;
        cheeseCombo = 0;
        this.mesh.SetActive(true);
        UpdateCharacter(Singleton<DDGameManager>.Instance.CurrentCharacterIndex);
        this.Dead = false;
    }
}
