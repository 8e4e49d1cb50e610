/*
 * Orbits this transform around a target while the left mouse button is held: horizontal drag yaws
 * around world up, and vertical drag pitches around the camera's own right axis.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{

    public Transform target;
    public float xRotationSpeed = 1;
    public float yRotationSpeed = 1;
	
    private Vector3 lastMousePosition;
	
    void Awake()
    {
        transform.LookAt(target.position, Vector3.up);
    }

    void LateUpdate()
    {
        Vector3 frameMouseMovement = Vector3.zero;
        if (Input.GetMouseButton(0))
        {
            frameMouseMovement = Input.mousePosition - lastMousePosition;
            transform.RotateAround(target.position, Vector3.up, frameMouseMovement.x * Time.deltaTime * xRotationSpeed);
            transform.RotateAround(target.position, transform.right, -frameMouseMovement.y * Time.deltaTime * yRotationSpeed);
        }
        // Recorded every frame, pressed or not, so a drag's first frame measures from the previous
        // frame rather than from a stale position.
        lastMousePosition = Input.mousePosition;
    }
}
