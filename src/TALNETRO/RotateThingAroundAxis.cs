/*
 * Spins the object about a world-space axis at amount degrees per second, scaled by frame time so
 * the speed does not depend on the frame rate.
 */
using UnityEngine;
namespace TALNETRO
{
    public class RotateThingAroundAxis : MonoBehaviour
    {
        public Vector3 axis;
        public float amount;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            transform.Rotate(axis, amount * Time.deltaTime, Space.World);
        }
    }
}
