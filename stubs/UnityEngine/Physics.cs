// Stand-in for the Unity engine: physics on boxes (raycasts, the rigidbody step, collision and trigger messages). Renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider == null ? null : collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        internal Collision(Collider collider, ContactPoint[] contacts)
        {
            this.collider = collider;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public GameObject gameObject => transform.gameObject;
    }

    /// <summary>Layers 0-7 are Unity's; a project layer ("Cheese"...) takes the next free number from 8 when first named.</summary>
    public struct LayerMask
    {
        private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        /// <summary>
        /// Unity gives -1 for a name the project has not defined; here any unknown name is given
        /// the next number, so -1 never comes back.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!_names.Contains(layerName))
            {
                _names.Add(layerName);
            }

            return _names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                mask |= 1 << NameToLayer(name);
            }

            return mask;
        }
    }

    /// <summary>A collider's box in world space: centre, unit axes and half extents along them.</summary>
    internal struct Box
    {
        public Vector3 Center;
        public Vector3[] Axes;
        public float[] Half;

        public float Radius(Vector3 axis)
        {
            return Mathf.Abs(Vector3.Dot(Axes[0], axis)) * Half[0] + Mathf.Abs(Vector3.Dot(Axes[1], axis)) * Half[1] + Mathf.Abs(Vector3.Dot(Axes[2], axis)) * Half[2];
        }

        public Vector3 Closest(Vector3 p)
        {
            Vector3 r = Center;
            for (int k = 0; k < 3; k++)
            {
                r += Axes[k] * Mathf.Clamp(Vector3.Dot(p - Center, Axes[k]), -Half[k], Half[k]);
            }

            return r;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Overlapping pairs of the last step; true for a trigger pair.</summary>
        private static Dictionary<(Collider, Collider), bool> _pairs = new Dictionary<(Collider, Collider), bool>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest box the ray enters within maxDistance; a box holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }

                Box b = c.WorldBox();
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                for (int k = 0; k < 3; k++)
                {
                    float o = Vector3.Dot(origin - b.Center, b.Axes[k]), v = Vector3.Dot(dir, b.Axes[k]);
                    if (Mathf.Abs(v) < 1e-6f)
                    {
                        far = Mathf.Abs(o) > b.Half[k] ? float.NegativeInfinity : far;
                        continue;
                    }

                    float t1 = (-b.Half[k] - o) / v, t2 = (b.Half[k] - o) / v;
                    if (Mathf.Min(t1, t2) > near)
                    {
                        near = Mathf.Min(t1, t2);
                        normal = v > 0f ? -b.Axes[k] : b.Axes[k];
                    }

                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }

                if (near >= 0f && near <= far && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, distance = near, collider = c };
                }
            }

            return hitInfo.collider != null;
        }

        /// <summary>
        /// One physics step (EngineLoop.FixedStep): moves the rigidbodies, pushes dynamic ones out of the colliders they
        /// hit, and sends OnCollision/OnTrigger Enter, Stay and Exit as overlaps start, last and end.
        /// </summary>
        internal static void Simulate()
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                rb.Integrate(Time.fixedDeltaTime);
            }

            Collider[] all = Live();
            Rigidbody[] bodies = Array.ConvertAll(all, c => c.attachedRigidbody);
            Box[] boxes = Array.ConvertAll(all, c => c.WorldBox());
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            // Layers play no part in this pass: every pair of live colliders is tested, whereas
            // Unity first filters pairs by the project's layer collision matrix.
            for (int i = 0; i < all.Length; i++)
            {
                bool moving = bodies[i] != null && !bodies[i].isKinematic;
                for (int j = 0; j < all.Length && (moving || all[i].isTrigger); j++)
                {
                    bool trigger = all[i].isTrigger || all[j].isTrigger;
                    if (j == i || (bodies[i] != null && bodies[j] == bodies[i]) || now.ContainsKey((all[j], all[i]))
                        || (trigger ? bodies[i] == null && bodies[j] == null : !moving)
                        || !Overlap(boxes[i], boxes[j], out Vector3 push) || !IsLive(all[i]) || !IsLive(all[j]))
                    {
                        continue;
                    }

                    if (!trigger)
                    {
                        bodies[i].PushOut(push);
                        boxes[i] = all[i].WorldBox();
                    }

                    now[(all[i], all[j])] = trigger;
                    Vector3 point = boxes[j].Closest(boxes[i].Center);
                    bool stay = _pairs.ContainsKey((all[i], all[j])) || _pairs.ContainsKey((all[j], all[i]));
                    // A collision carries a single contact point here, the point of b's box
                    // nearest a's centre, while Unity can report several contacts for one
                    // collision.
                    Send(stay ? "Stay" : "Enter", all[i], all[j], trigger, new[] { new ContactPoint { point = point, normal = push.normalized } });
                }
            }

            foreach (KeyValuePair<(Collider, Collider), bool> old in _pairs)
            {
                if (!now.ContainsKey(old.Key) && !now.ContainsKey((old.Key.Item2, old.Key.Item1)) && IsLive(old.Key.Item1) && IsLive(old.Key.Item2))
                {
                    Send("Exit", old.Key.Item1, old.Key.Item2, old.Value, new ContactPoint[0]);
                }
            }

            _pairs = now;
        }

        private static bool IsLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static Collider[] Live()
        {
            return Array.FindAll(Object.FindObjectsOfType<Collider>(), IsLive);
        }

        /// <summary>Separating-axis test on the boxes' face axes; push moves a out of b along the shallowest one.</summary>
        private static bool Overlap(Box a, Box b, out Vector3 push)
        {
            push = Vector3.zero;
            float least = float.MaxValue;
            for (int k = 0; k < 6; k++)
            {
                Vector3 axis = k < 3 ? a.Axes[k] : b.Axes[k - 3];
                float gap = Vector3.Dot(a.Center - b.Center, axis);
                float depth = a.Radius(axis) + b.Radius(axis) - Mathf.Abs(gap);
                if (depth <= 0f)
                {
                    return false;
                }

                if (depth < least)
                {
                    least = depth;
                    push = axis * (gap < 0f ? -depth : depth);
                }
            }

            return true;
        }

        /// <summary>Sends the message to both sides (and to a rigidbody's object above a collider), each told of the other.</summary>
        private static void Send(string phase, Collider a, Collider b, bool trigger, ContactPoint[] contacts)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            ContactPoint[] mirrored = Array.ConvertAll(contacts, c => new ContactPoint { point = c.point, normal = -c.normal });
            Notify(a, message, trigger ? (object)b : new Collision(b, contacts));
            Notify(b, message, trigger ? (object)a : new Collision(a, mirrored));
        }

        private static void Notify(Collider self, string message, object arg)
        {
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
