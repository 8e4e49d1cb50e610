/*
 * Spins a game icon about its up axis while active.
 */
using UnityEngine;

namespace TALNETRO
{
    public class IconRotation : MonoBehaviour
    {
        /// <summary>
        /// Degrees per second.
        /// </summary>
        public float speed = 20f;

        private bool _isActive;

        public bool IsActive
        {
            set { _isActive = value; }
        }

        private void Update()
        {
            if (_isActive)
            {
                transform.Rotate(Vector3.up, speed * Time.deltaTime);
            }
        }
    }
}
