/*
 * The game camera. It keeps its starting height above the ball and follows the ball down, never
 * up. FirstFloorMove glides it back to its starting position (the first floor's view); while it
 * glides, IsTransitioning holds the tower still.
 */
using System.Collections;
using UnityEngine;

public class Camera_Behavior : MonoBehaviour
{
    private const float TRANSITION_TIME = 1f;

    public bool IsTransitioning { get; private set; }

    private Vector3 startPosition;
    private float heightAboveBall;

    private void Start()
    {
        startPosition = transform.position;
        heightAboveBall = startPosition.y - Singleton<DDGameManager>.Instance.playerController.transform.position.y;
    }

    private void LateUpdate()
    {
        float y = Singleton<DDGameManager>.Instance.playerController.transform.position.y + heightAboveBall;
        if (!IsTransitioning && y < transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }
    }

    public void FirstFloorMove()
    {
        StopAllCoroutines();
        StartCoroutine(MoveRoutine());
    }

    /// <summary>
    /// Puts the camera back at its starting position, at once or gliding there.
    /// </summary>
    public void ResetCamera(bool transition)
    {
        StopAllCoroutines();
        IsTransitioning = false;
        if (transition)
        {
            FirstFloorMove();
        }
        else
        {
            transform.position = startPosition;
        }
    }

    private IEnumerator MoveRoutine()
    {
        IsTransitioning = true;
        Vector3 from = transform.position;
        float startTime = Time.time;
        float percent = 0f;
        while (percent < 1f)
        {
            percent = Mathf.Min(1f, (Time.time - startTime) / TRANSITION_TIME);
            transform.position = Vector3.Lerp(from, startPosition, percent);
            yield return null;
        }
        IsTransitioning = false;
    }
}
