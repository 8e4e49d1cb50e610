/*
 * Floating bonus pickup. On enable it may hide its visuals, then shrinks to 0.4, sets its trigger
 * radius and bobs while turning until the game leaves Playing. When a collider touches it, the
 * manager's gameManager is asked to award the bonus at the ticket's screen position, and the
 * ticket deactivates so it can be enabled again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ticket : MonoBehaviour
{
    private float dir;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnEnable()
    {
        // Hides only the renderer and the first child; the collider stays active, so the ticket
        // can still be collected.
        if (TALNETRO.MiniGameProperties.Instance.HidePlatformVisually())
        {
            if (gameObject.GetComponent<MeshRenderer>() != null)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }

            if (gameObject.transform.GetChild(0) != null)
            {
                gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        Activate();
    }
    
    public void Activate()
    {
        transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        dir = UnityEngine.Random.value > 0.5f ? 1f : -1f;
        GetComponent<SphereCollider>().radius = 0.6f;
        StartCoroutine(FloatRoutine());
    }

    private IEnumerator FloatRoutine()
    {
        Vector3 localStartPos = transform.localPosition;
        float startTime = Time.time;
        while (Singleton<DDGameManager>.Instance.GameState == DDGameManager.GameStates.Playing)
        {
            // Bobs up and down by 0.2 around the position captured at start, with a period of 2π *
            // 0.65 ≈ 4.1 s, and turns 1 degree per frame about z.
            transform.localPosition = localStartPos + new Vector3(0, Mathf.Sin((Time.time - startTime) / 0.65f) * 0.2f, 0);
            transform.Rotate(0, 0, 1);
            yield return null;
        }
    }

    
    void OnTriggerEnter(Collider other)
    {
        Singleton<DDGameManager>.Instance.gameManager.AwardTicketBonus(UnityEngine.Camera.main.WorldToScreenPoint(transform.position));
        // Stops the float before deactivating; the next OnEnable starts a fresh one.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
