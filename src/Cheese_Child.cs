/*
 * A breakable piece of a cheese floor that stays kinematic until Explode. Explode pushes it away
 * from its parent, spins it, and starts a fade to transparent that also fades any Decal children.
 * Awake records the local pose and the starting color. Start samples the center of mass. Reset
 * puts the piece back in its recorded pose, swaps in the opaque material, stops a running fade and
 * hands its Decal children back to the paint pools. startColor is shared by the fade, Reset and
 * SetColor, so a color set through SetColor survives later resets.
 */
using System.Linq;
using UnityEngine;

public class Cheese_Child : MonoBehaviour
{
    /// <summary>
    /// Multiplies the raw, unnormalized offset from the parent, so farther pieces are pushed
    /// harder. An offset of length 2 gives a force of 600.
    /// </summary>
    private const float EXPLODE_FORCE = 300f;

    private Rigidbody rigidbody;
    private MeshRenderer meshRenderer;
    private MeshCollider meshCollider;
    private Vector3 localStartPos;
    private Vector3 localStartRot;
    private Vector3 localStartScale;
    private Color startColor;
    private Coroutine fadeRoutine;

    public Vector3 localCentre;
    public bool DidExplode;

    public MeshRenderer MeshRenderer { get { return meshRenderer; } }

    /// <summary>
    /// Decal renderers are gathered once before the delay, so decals attached after Explode are not
    /// faded. The routine waits 0.05–0.2 s, switches to the fade material, then lerps alpha to zero
    /// over 0.45–0.65 s.
    /// </summary>
    private System.Collections.IEnumerator FadeRoutine()
    {
        System.Collections.Generic.List<Renderer> decalRenderers = new System.Collections.Generic.List<Renderer>();
        foreach (Transform g in transform)
        {
            if (g.GetComponent<Decal>())
                decalRenderers.Add(g.GetComponent<Renderer>());
        }

        yield return new WaitForSeconds(Random.Range(0.05f, 0.2f));
        // Reading renderer.material creates a per-renderer instance. Destroying it before
        // assigning the shared fade material releases that instance, and the color write on the
        // next line makes a new instance, so the shared asset keeps its color.
        Destroy(meshRenderer.material);
        meshRenderer.material = Singleton<DDGameManager>.Instance.MaterialFade;
        meshRenderer.material.color = startColor;

        float duration = Random.Range(0.45f, 0.65f);
        float startTime = Time.time;
        float percent = 0;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0f);

        while (percent < 1)
        {
            // For example, with a duration of 0.5 s and 0.25 s elapsed, percent is 0.5 and the
            // alpha is halfway. Color.Lerp clamps percent, so an overshoot on the last frame still
            // ends at alpha 0.
            percent = (Time.time - startTime) / duration;
            meshRenderer.material.color = Color.Lerp(startColor, endColor, percent);

            foreach (Renderer r in decalRenderers)
            {
                // Skips decals that have since been moved under another parent.
                if (r.transform.parent == transform)
                    r.material.color = new Color(1, 1, 1, 0.9f * (1 - percent));
            }

            yield return null;
        }

        // Cleared so Reset can tell that no fade is running.
        fadeRoutine = null;
    }

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        meshRenderer = GetComponent<MeshRenderer>();
        meshCollider = GetComponent<MeshCollider>();

        localStartPos = transform.localPosition;
        localStartRot = transform.localEulerAngles;
        localStartScale = transform.localScale;
        // Taken from the material instance, so it includes any color already set on this renderer.
        startColor = GetComponent<MeshRenderer>().material.color;
    }

    private void Start()
    {
        // The center of mass is read with the body briefly non-kinematic, then the body is made
        // kinematic again so the piece holds its place in the floor until Explode.
        rigidbody.isKinematic = false;
        localCentre = rigidbody.centerOfMass;
        rigidbody.isKinematic = true;
    }

    public void Reset()
    {
        // Restores the pose captured in Awake, not the pose at the time of Explode.
        transform.localPosition = localStartPos;
        transform.localEulerAngles = localStartRot;
        transform.localScale = localStartScale;
        meshRenderer.material.color = startColor;
        meshCollider.isTrigger = false;
        rigidbody.isKinematic = true;
        // The current material (possibly the fade instance) is destroyed before the shared opaque
        // material is assigned. The color is then written onto the new instance.
        Destroy(meshRenderer.material);
        meshRenderer.material = Singleton<DDGameManager>.Instance.MaterialOpaque;
        meshRenderer.material.color = startColor;
        DidExplode = false;

        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
        }

        // ToList takes a snapshot because SetParent removes children from the transform while the
        // loop runs.
        foreach (Transform g in transform.Cast<Transform>().ToList())
        {
            if (g.GetComponent<Decal>())
            {
                Decal d = g.GetComponent<Decal>();
                // Each decal is moved under the shared decal root, returned from usedPool to
                // decalPool and hidden so it can be reused.
                d.transform.SetParent(Singleton<DDGameManager>.Instance.decalsRoot);
                Singleton<DDGameManager>.Instance.playerController.paint.decalPool.Add(d);
                Singleton<DDGameManager>.Instance.playerController.paint.usedPool.Remove(d);
                d.gameObject.SetActive(false);
            }
        }
    }

    public void Explode()
    {
        rigidbody.isKinematic = false;
        // As a trigger, the piece no longer collides physically while it flies off.
        meshCollider.isTrigger = true;
        // The direction points from the parent's origin to this piece's bounds center, so pieces
        // scatter outward radially.
        Vector3 directionFromCentre = meshCollider.bounds.center - transform.parent.transform.position;
        rigidbody.AddForce(directionFromCentre * EXPLODE_FORCE);
        rigidbody.angularVelocity = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), Random.Range(-2f, 2f));
        DidExplode = true;

        fadeRoutine = StartCoroutine(FadeRoutine());
    }

    /// <summary>
    /// The renderer is fetched lazily because this may run before Awake has cached it. startColor
    /// is updated so later fades and resets use this color.
    /// </summary>
    public void SetColor(Color c)
    {
        if (meshRenderer == null)
            meshRenderer = GetComponent<MeshRenderer>();

        startColor = c;
        meshRenderer.material.color = c;
    }
}
