/*
 * Spins the object in local space; axis gives degrees per second about each axis.
 */
using UnityEngine;

namespace RalteVel
{
    public class RotateAroundAxis : MonoBehaviour
    {
        public Vector3 axis;
        void Update()
        {
            transform.Rotate(axis * Time.deltaTime, Space.Self);
        }
    }
}
