// Stand-in for the Unity engine: colliders, each a box oriented with its transform. Renders nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The world-space box that holds the collider's box.</summary>
        public Bounds bounds
        {
            get
            {
                Box b = WorldBox();
                Vector3 extents = Vector3.zero;
                for (int k = 0; k < 3; k++)
                {
                    extents += new Vector3(Mathf.Abs(b.Axes[k].x), Mathf.Abs(b.Axes[k].y), Mathf.Abs(b.Axes[k].z)) * b.Half[k];
                }

                return new Bounds(b.Center, extents * 2f);
            }
        }

        /// <summary>The box in local space: a unit box unless the collider says otherwise.</summary>
        internal virtual Bounds LocalBox()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        internal Box WorldBox()
        {
            Bounds local = LocalBox();
            Box b = new Box { Center = transform.TransformPoint(local.center), Axes = new Vector3[3], Half = new float[3] };
            Vector3[] units = { Vector3.right, Vector3.up, Vector3.forward };
            for (int k = 0; k < 3; k++)
            {
                Vector3 axis = transform.TransformPoint(local.center + units[k]) - b.Center;
                b.Axes[k] = axis.normalized;
                b.Half[k] = axis.magnitude * Mathf.Abs(local.size[k]) * 0.5f;
            }

            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox()
        {
            return new Bounds(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBox()
        {
            return new Bounds(center, Vector3.one * (2f * radius));
        }
    }

    /// <summary>No mesh can be had here: the unit box scaled by the transform.</summary>
    public class MeshCollider : Collider
    {
    }
}
