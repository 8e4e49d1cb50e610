/*
 * Turns this object every frame so that its forward axis points at theCamera's position.
 */
using UnityEngine;

namespace TALNETRO
{
    public class lookAtCamera : MonoBehaviour
    {
        public Transform theCamera;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            transform.LookAt(theCamera.position);
        }
    }
}
