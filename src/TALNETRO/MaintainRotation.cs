/*
 * Forces the world rotation to the keepThis Euler angles every frame, overriding any inherited
 * rotation.
 */
using UnityEngine;
namespace TALNETRO
{
    public class MaintainRotation : MonoBehaviour
    {

        public Vector3 keepThis = Vector3.zero;

        void Update()
        {

            transform.rotation = Quaternion.Euler(keepThis);
        }
    }
}
