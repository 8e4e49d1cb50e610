// Stand-in for the Unity engine: Rigidbody, integrated by Physics after the behaviours' FixedUpdate. Renders nothing.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        public RigidbodyConstraints constraints;
        private Vector3 _velocityChange;

        static Rigidbody()
        {
            EngineLoop.FixedStep += Physics.Simulate;
        }

        /// <summary>The centre of the body's collider, in local space.</summary>
        public Vector3 centerOfMass
        {
            get
            {
                Collider c = GetComponent<Collider>();
                return c == null ? Vector3.zero : c.LocalBox().center;
            }
        }

        /// <summary>Applied at the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            _velocityChange += force * (mode == ForceMode.Force || mode == ForceMode.Impulse ? dt / mass : dt);
        }

        internal void Integrate(float dt)
        {
            Vector3 change = _velocityChange;
            _velocityChange = Vector3.zero;
            if (isKinematic)
            {
                return;
            }

            velocity += change + (useGravity ? Physics.gravity * dt : Vector3.zero);
            velocity = Free(velocity * Mathf.Clamp01(1f - drag * dt), RigidbodyConstraints.FreezePositionX);
            angularVelocity = Free(angularVelocity, RigidbodyConstraints.FreezeRotationX);
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
            }
        }

        /// <summary>Moves the body by push (out of another collider) and removes the velocity into that surface.</summary>
        internal void PushOut(Vector3 push)
        {
            transform.position += Free(push, RigidbodyConstraints.FreezePositionX);
            Vector3 n = push.normalized;
            float into = Vector3.Dot(velocity, n);
            if (into < 0f)
            {
                velocity -= n * into;
            }
        }

        /// <summary>The vector with the components frozen by the constraints (x flag given; y and z follow it) set to 0.</summary>
        private Vector3 Free(Vector3 v, RigidbodyConstraints xFlag)
        {
            int c = (int)constraints, x = (int)xFlag;
            return new Vector3((c & x) != 0 ? 0f : v.x, (c & x * 2) != 0 ? 0f : v.y, (c & x * 4) != 0 ? 0f : v.z);
        }
    }
}
