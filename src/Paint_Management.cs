/*
 * Leaves paint splats and particle bursts where the player's ball lands, and sprays many splats
 * around the player when it explodes. Splat objects move between two lists: decalPool holds idle
 * ones, and usedPool holds placed ones in placement order. When the idle list is empty, the oldest
 * placed splat is taken back and moved to the end of usedPool. Bounce places one splat through
 * SpawnPaint and plays a pair of particle systems; BigExplode and SmallExplode start coroutines
 * that raycast from the player, place splats and now and then wait a frame. Every placement goes
 * through SetSplashMaterial, then gets a per-character texture and the next sortingOrder, and
 * Reset returns all placed splats and stops running explosions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class Paint_Management : MonoBehaviour
{
   
    public GameObject paintSplashPrefab;
    /// <summary>
    /// The systems are used in pairs: the first of a pair takes the current character's primary
    /// colour and the second its secondary colour, and Bounce sets both before each play.
    /// </summary>
    public ParticleSystem psBounce1, psBounce2, psSmall1, psSmall2, psBig1, psBig2;
    public TrailRenderer trailRenderer;

    [SerializeField]
    private MeshRenderer mesh;

    /// <summary>
    /// Idle splats. Start leaves this list as it is, so it has to hold splats before the first
    /// placement, and Reset puts used ones back into it. If both lists are empty, the First() call
    /// in a placement throws.
    /// </summary>
    public List<Decal> decalPool;
    /// <summary>
    /// Placed splats, oldest first. The first entry is the one reused when decalPool is empty, and
    /// a reused splat is moved to the end.
    /// </summary>
    public List<Decal> usedPool;

    /// <summary>
    /// Handles are kept so Reset can stop an explosion that is still placing splats over several
    /// frames. Each routine sets its own handle back to null when it finishes.
    /// </summary>
    private Coroutine bigExplodeRoutine;
    private Coroutine smallExplodeRoutine;

    /// <summary>
    /// Render order for the next splat, raised by one after each use so a newer splat draws over
    /// older ones where they overlap. It starts at 0, and Reset sets it to 1.
    /// </summary>
    private int sortingOrder = 0;
    // Start is called before the first frame update
    void Start()
    {
        // Any entries this list held before the first frame stop being tracked here.
        usedPool = new List<Decal>();
    }

    /// <summary>
    /// Each placed splat is moved back under decalsRoot so it no longer follows the object it was
    /// stuck to, then hidden and appended to decalPool. The list is replaced after the loop rather
    /// than changed inside it.
    /// </summary>
    public void Reset()
    {
        sortingOrder = 1;
        foreach (var item in usedPool)
        {
            item.gameObject.transform.SetParent(DDGameManager.Instance.decalsRoot);
            item.gameObject.SetActive(false);
            decalPool.Add(item);
        }
        usedPool = new List<Decal>();
        // Stopping the routines keeps splats from being placed after the reset. The null checks
        // skip routines that have already ended.
        if(bigExplodeRoutine != null)
        {
            StopCoroutine(bigExplodeRoutine);
            bigExplodeRoutine = null;
           
        }
        if (smallExplodeRoutine != null)
        {
            StopCoroutine(smallExplodeRoutine);
            smallExplodeRoutine = null;
        }
    }

    /// <summary>
    /// localPos is in t's local space and becomes one world point, used for both the splat and the
    /// particles. size picks the burst: 1 is the bounce pair, 2 the small pair, and any other
    /// value, including 0 or negatives, the big pair.
    /// </summary>
    public void Bounce(Vector3 localPos, Transform t, int size)
    {
        var worldPos = t.TransformPoint(localPos);
        SpawnPaint(worldPos, t);
        // The trail takes the character's secondary colour, the same colour as the second system
        // of each pair.
        trailRenderer.startColor = DDGameManager.Instance.playerController.SecondaryColors[DDGameManager.Instance.CurrentCharacterIndex];
        if (size == 1)
        {
            psBounce1.transform.position = worldPos;
            psBounce2.transform.position = worldPos;
            psBounce1.startColor = DDGameManager.Instance.playerController.PrimaryColors[DDGameManager.Instance.CurrentCharacterIndex];
            psBounce2.startColor = DDGameManager.Instance.playerController.SecondaryColors[DDGameManager.Instance.CurrentCharacterIndex];
            psBounce1.Play();
            psBounce2.Play();
        }
        else if (size == 2)
        {
            psSmall1.transform.position = worldPos;
            psSmall2.transform.position = worldPos;
            psSmall1.startColor = DDGameManager.Instance.playerController.PrimaryColors[DDGameManager.Instance.CurrentCharacterIndex];
            psSmall2.startColor = DDGameManager.Instance.playerController.SecondaryColors[DDGameManager.Instance.CurrentCharacterIndex];
            psSmall1.Play();
            psSmall2.Play();
        }
        else
        {
            psBig1.transform.position = worldPos;
            psBig2.transform.position = worldPos;
            psBig1.startColor = DDGameManager.Instance.playerController.PrimaryColors[DDGameManager.Instance.CurrentCharacterIndex];
            psBig2.startColor = DDGameManager.Instance.playerController.SecondaryColors[DDGameManager.Instance.CurrentCharacterIndex];
            psBig1.Play();
            psBig2.Play();
        }
    }

    /// <summary>
    /// The splat's pitch is 45° ±5. Its yaw is -90° ±10 when the reference x is negative and +90°
    /// ±10 otherwise, with a random roll. The reference x is the world x of a Cheese_Child's
    /// localCentre when t has one, else pos.x, so every splat on one piece faces the same side. For
    /// example, a centre at x = -0.3 gives yaw near -90 even if the hit point has x = 0.1.
    /// </summary>
    private void SpawnPaint(Vector3 pos, Transform t)
    {
       
        Decal decal;
        // With no idle splat, the oldest placed one is reused. Moving it to the end makes the next
        // reuse take the following oldest, and detaching it to decalsRoot stops it following its
        // old object before it is moved.
        if (decalPool.Count == 0)
        {
            decal = usedPool.First();
            usedPool.Remove(decal);
            usedPool.Add(decal);
            decal.transform.SetParent(DDGameManager.Instance.decalsRoot);
        }
        else
        {
            decal = decalPool.First();
            decalPool.Remove(decal);
            usedPool.Add(decal);
        } 
        decal.transform.position = pos;
        var tiltJitter = Random.Range(-5f, 5f);
        var yawJitter = Random.Range(-10f, 10f);
        var scale = Random.Range(0.95f, 1.05f);

        var hitChild = t.GetComponent<Cheese_Child>();
        var xVal = hitChild != null ? t.TransformPoint(hitChild.localCentre).x : pos.x;
        if (xVal < 0)
        {
            decal.transform.eulerAngles = new Vector3(45f + tiltJitter, -90f + yawJitter, Random.Range(0f, 360f));
        }
        else
        {
            decal.transform.eulerAngles = new Vector3(45f + tiltJitter, 90f + yawJitter, Random.Range(0f, 360f));
        }

        var charIndex = DDGameManager.Instance.CurrentCharacterIndex;
        // The integer Random.Range excludes its maximum, so randIndex is 0, 1 or 2. The sprite
        // lookup treats SplashSprites as rows of 11 per shape: randIndex 2 with charIndex 4 reads
        // entry 26.
        var randIndex = Random.Range(0, 3);
        // The shared material has to be assigned before .material is read below. Reading .material
        // gives the renderer its own copy, so the texture and colour set next change only this
        // splat.
        SetSplashMaterial(decal.GetComponent<Renderer>());
        decal.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("splash_" + randIndex + "/" + charIndex);
        decal.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.9f);
        decal.GetComponent<Renderer>().sortingOrder = sortingOrder;
        sortingOrder++;
        decal.sprite = DDGameManager.Instance.SplashSprites[randIndex * 11 + charIndex];
        decal.pushDistance = 0.001f;
        decal.transform.localScale = new Vector3(scale, scale, 2f);
        // Passing true keeps the world position and rotation just set, while the splat follows t
        // from now on.
        decal.transform.SetParent(t, true);
        decal.BuildDecal(decal, false, true);

        decal.gameObject.SetActive(true);
     
    }

    // Gives a splat the splash material; the copy that a reused splat made before is destroyed.
    private void SetSplashMaterial(Renderer renderer)
    {
        // The check keeps the shared splash material itself from being destroyed when a renderer
        // already uses it.
        if (renderer.sharedMaterial != DDGameManager.Instance.SplashMaterial)
        {
            Destroy(renderer.sharedMaterial);
        }
        renderer.material = DDGameManager.Instance.SplashMaterial;
    }

    /// <summary>
    /// Starts the two-phase burst and stores its handle for Reset.
    /// </summary>
    public void BigExplode()
    {
        bigExplodeRoutine = StartCoroutine(BigExplodeRoutine());
    }

    /// <summary>
    /// Phase one casts 10 rays down from 2 units above the player, tilted at random, up to 4 units
    /// against Cheese and Enemy, and splats the hits. Phase two casts 15 rays forward up to 8
    /// units, Cylinder included. startPos is read once, so later frames still aim from where the
    /// player was when the burst began.
    /// </summary>
    IEnumerator BigExplodeRoutine()
    {
        var startPos = DDGameManager.Instance.playerController.transform.position;
        List<Vector3> hitPositions = new List<Vector3>();
        List<Transform> hitTransforms = new List<Transform>();
        // Misses are dropped, so hitPositions and hitTransforms stay index-aligned and may hold
        // fewer than 10 entries.
        for (int j=0; j<10; j++)
        {
            if(Physics.Raycast(startPos + new Vector3(0,2,0), Vector3.down +
                new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range( -0.2f, 0.25f)), out var hit, 4f, LayerMask.GetMask( "Cheese", "Enemy")))
            {
                hitPositions.Add(hit.point);
                hitTransforms.Add(hit.transform);
            }
        }

        for(int i=0; i<hitPositions.Count; i++)
        {
            // Pieces whose DidExplode is set get no splat. Objects without Cheese_Child are
            // painted.
            if (hitTransforms[i].GetComponent<Cheese_Child>())
            {
                if (hitTransforms[i].GetComponent<Cheese_Child>().DidExplode)
                {
                    continue;
                }
            }

            Decal newSplat;
            if (decalPool.Count == 0)
            {
                newSplat = usedPool.First();
                usedPool.Remove(newSplat);
                usedPool.Add(newSplat);
                newSplat.transform.SetParent(DDGameManager.Instance.decalsRoot);
            }
            else
            {
                newSplat = decalPool.First();
                decalPool.Remove(newSplat);
                usedPool.Add(newSplat);
            }

            newSplat.transform.position = hitPositions[i];
          
            var tiltJitter = Random.Range(-5f, 5f);
            var yawJitter = Random.Range(-5f, 5f);
            var scale = Random.Range(0.95f, 1.05f);

            var hitChild = hitTransforms[i].GetComponent<Cheese_Child>();
            var xVal = hitChild != null ? hitTransforms[i].TransformPoint(hitChild.localCentre).x : hitPositions[i].x;
            // This uses the same side rule as SpawnPaint, but with pitch 35° ±5 and yaw -10° or
            // +10° with ±5 jitter, so these splats face mostly forward.
            if (xVal < 0)
            {
                newSplat.transform.eulerAngles =
                    new Vector3(35f + tiltJitter, -10f + yawJitter, Random.Range(0f, 360f));
            }
            else
            {
                newSplat.transform.eulerAngles = new Vector3(35f + tiltJitter, 10f + yawJitter, Random.Range(0f, 360f));
            }

            var charIndex = DDGameManager.Instance.CurrentCharacterIndex;
            var randIndex = Random.Range(0, 3);
            SetSplashMaterial(newSplat.GetComponent<Renderer>());
            newSplat.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("splash_" + randIndex + "/" + charIndex);
            newSplat.GetComponent<Renderer>().sortingOrder = sortingOrder;
            newSplat.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.9f);
            sortingOrder++;
            newSplat.sprite = DDGameManager.Instance.SplashSprites[randIndex * 11 + charIndex];
            newSplat.pushDistance = 0.001f;
            newSplat.transform.localScale = new Vector3(scale, scale, 2f);
            newSplat.transform.SetParent(hitTransforms[i], true);
            newSplat.BuildDecal(newSplat, false, true);
            newSplat.gameObject.SetActive(true);

            // About 30% of splats are followed by a one-frame wait, which spreads the burst over
            // frames. Half of those waits play a bounce sound, about 15% of splats in all.
            if (Random.value > 0.7f)
            {
                yield return null;
                if (Random.value > 0.5f)
                {
                    AudioManager.Play("SFX/Ball_Bounce", SoundType.SFX,
                    Random.Range(0.7f, 0.9f), null, false, false, false, fadeInTime: 2f, fadeOutTime: 2f, pitch: Random.Range(0.9f, 1.1f));
                }        
            }
        }

        List<RaycastHit> hits = new List<RaycastHit>();
        // The vertical spread is chosen per ray: half the rays reach up to 3 and half up to 2,
        // which favours lower hits.
        for(int j =0; j<15; j++)
        {
            if(Physics.Raycast(startPos, Vector3.forward + 
                new Vector3(Random.Range(-1f,1f), Random.value > 0.5f ? Random.Range(-0.25f,3f) : Random.Range(-0.25f, 2f), 0),
                out var hit, 8f, LayerMask.GetMask("Cylinder", "Cheese", "Enemy")))
            {
                hits.Add(hit);
            }
        }

        // Hits are sorted by distance from this object's position rather than startPos, so splats
        // appear from near to far across frames.
        hits = hits.OrderBy(h => Vector3.Distance(transform.position, h.point)).ToList();
        for(int i=0; i<hits.Count; i++)
        {
            if (hits[i].transform.GetComponent<Cheese_Child>())
            {
                if (hits[i].transform.GetComponent<Cheese_Child>().DidExplode)
                {
                    continue;
                }
            }

            Decal newSplat;
            if (decalPool.Count == 0)
            {
                newSplat = usedPool.First();
                usedPool.Remove(newSplat);
                usedPool.Add(newSplat);
                newSplat.transform.SetParent(DDGameManager.Instance.decalsRoot);
            }
            else
            {
                newSplat = decalPool.First();
                decalPool.Remove(newSplat);
                usedPool.Add(newSplat);
            }

            newSplat.transform.position = hits[i].point;

            var tiltJitter = Random.Range(-5f, 5f);
            var yawJitter = Random.Range(-5f, 5f);
            var scale = Random.Range(1.05f, 1.15f);
            // A hit on the spawner's cylinder is never parented. Its side comes from the negated
            // hit x, which flips the yaw compared with other objects at the same x.
            bool isCylinder = hits[i].transform == DDGameManager.Instance.cheeseSpawner.cylinder.transform;

            var xVal = 0f;
            if (!isCylinder)
            {
                var hitChild = hits[i].transform.GetComponent<Cheese_Child>();
                xVal = hitChild != null ? hits[i].transform.TransformPoint(hitChild.localCentre).x : hits[i].point.x;
            }
            else
            {
                xVal = -hits[i].point.x;
            }
            // Pitch is 30° for hits less than 1 unit above startPos and -15° higher up: a hit 0.4
            // above gets 30°, and one 2.5 above gets -15°.
            if (xVal < 0)
            {
                newSplat.transform.eulerAngles =
                    new Vector3(hits[i].point.y - startPos.y < 1f? 30f : -15f, -10f + yawJitter, Random.Range(0f, 360f));
            }
            else
            {
                newSplat.transform.eulerAngles = new Vector3(hits[i].point.y - startPos.y < 1f ? 30f : -15f, 10f + yawJitter, Random.Range(0f, 360f));
            }

            var charIndex = DDGameManager.Instance.CurrentCharacterIndex;
            var randIndex = Random.Range(0, 3);
            SetSplashMaterial(newSplat.GetComponent<Renderer>());
            newSplat.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("splash_" + randIndex + "/" + charIndex);
            newSplat.GetComponent<Renderer>().sortingOrder = sortingOrder;
            newSplat.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.9f);
            sortingOrder++;
            newSplat.sprite = DDGameManager.Instance.SplashSprites[randIndex * 11 + charIndex];
            // These splats get a larger push distance and scale than phase one, and BuildDecal
            // gets true as its second argument here.
            newSplat.pushDistance = 0.02f;
            newSplat.transform.localScale = new Vector3(scale, scale, 2f);
            if (!isCylinder)
            {
                newSplat.transform.SetParent(hits[i].transform, true);
            }
            newSplat.BuildDecal(newSplat, true, true);
            newSplat.gameObject.SetActive(true);

            // Here each splat has a 50% chance of a frame wait and a 25% chance of a sound.
            if (Random.value > 0.5f)
            {
                yield return null;
                if (Random.value > 0.5f)
                {
                    AudioManager.Play("SFX/Ball_Bounce", SoundType.SFX,
                   Random.Range(0.7f, 0.9f), null, false, false, false, fadeInTime: 2f, fadeOutTime: 2f, pitch: Random.Range(0.9f, 1.1f));
                }
            }
        }

        bigExplodeRoutine = null;
    }


    public void SmallExplode()
    {
        smallExplodeRoutine = StartCoroutine(SmallExplodeRoutine());
    }

    /// <summary>
    /// Casts 10 forward rays from the player up to 100 units against Cylinder only, with a vertical
    /// spread of 0 to 0.5. Each hit gets an unparented splat with a random roll only.
    /// </summary>
    IEnumerator SmallExplodeRoutine()
    {
        var startPos = DDGameManager.Instance.playerController.transform.position;
        for (int i = 0; i < 10; i++)
        {
            if (Physics.Raycast(startPos, 
                Vector3.forward + new Vector3(Random.Range(-1f, 1f), Random.Range(0,0.5f), 0),
                out var hit, 100f, LayerMask.GetMask("Cylinder")))
            {
                Decal newSplat;
                if (decalPool.Count == 0)
                {
                    newSplat = usedPool.First();
                    usedPool.Remove(newSplat);
                    usedPool.Add(newSplat);
                    newSplat.transform.SetParent(DDGameManager.Instance.decalsRoot);
                }
                else
                {
                    newSplat = decalPool.First();
                    decalPool.Remove(newSplat);
                    usedPool.Add(newSplat);
                }

                newSplat.transform.position = hit.point;
                var tiltJitter = Random.Range(-5f, 5f);
                var yawJitter = Random.Range(-10f, 10f);
                var scale = Random.Range(0.95f, 1.05f);
                newSplat.transform.eulerAngles =
                    new Vector3(0f, 0f, Random.Range(0f, 360f));

                var charIndex = DDGameManager.Instance.CurrentCharacterIndex;
                var randIndex = Random.Range(0, 3);
                SetSplashMaterial(newSplat.GetComponent<Renderer>());
                newSplat.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("splash_" + randIndex + "/" + charIndex);
                newSplat.GetComponent<Renderer>().sortingOrder = sortingOrder;
                newSplat.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.9f);
                sortingOrder++;
                newSplat.sprite = DDGameManager.Instance.SplashSprites[randIndex * 11 + charIndex];
                newSplat.pushDistance = 0.02f;
                newSplat.transform.localScale = new Vector3(scale, scale, 2f);
                newSplat.BuildDecal(newSplat, true, false);
                newSplat.gameObject.SetActive(true);
            }

            // The wait check runs for every ray, hit or miss, so the routine can span frames even
            // when nothing gets painted. On average a quarter of rays play a sound.
            if (Random.value > 0.5f)
            {
                yield return null;
                if (Random.value > 0.5f)
                {
                    AudioManager.Play("SFX/Ball_Bounce", SoundType.SFX,
                   Random.Range(0.7f, 0.9f), null, false, false, false, fadeInTime: 2f, fadeOutTime: 2f, pitch: Random.Range(0.9f, 1.1f));
                }
            }
        }

        // The handle is cleared when the routine completes, so Reset finds no routine to stop.
        smallExplodeRoutine = null;
    }
}
