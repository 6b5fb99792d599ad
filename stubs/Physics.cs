// Stand-in for the Unity engine's cameras and physics (UnityEngine): cameras over the screen, axis-aligned boxes
// for raycasts and trigger contacts, 2D boxes for Physics2D.Raycast, and rigidbodies that simulate nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5;
        public bool orthographic;

        public static Camera main =>
            Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float Height(float depth) => orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        Vector3 ViewToWorld(float x, float y, float depth)
        {
            float h = Height(depth);
            return transform.position + transform.rotation * new Vector3((x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, (y / Screen.height * 2 - 1) * h, depth);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ViewToWorld(position.x, position.y, 0);
            return new Ray(origin, ViewToWorld(position.x, position.y, 1) - origin);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewToWorld(position.x, position.y, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Height(v.z);
            return new Vector3((v.x / (h * Screen.width / Screen.height) + 1) / 2 * Screen.width, (v.y / h + 1) / 2 * Screen.height, v.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal (float[] min, float[] max) Bounds()
        {
            // Only the center follows the rotation, while the extents stay on the world axes, so
            // rotated boxes stay axis-aligned, unlike Unity's box collider.
            Vector3 s = transform.lossyScale, c = transform.position + transform.rotation * Vector3.Scale(center, s), h = Vector3.Scale(size, s) * 0.5f;
            return (new[] { c.x - h.x, c.y - h.y, c.z - h.z }, new[] { c.x + h.x, c.y + h.y, c.z + h.z });
        }
    }

    /// <summary>
    /// Holds fields only: there is no gravity, force or motion, unlike Unity's Rigidbody, which
    /// physics moves unless isKinematic is set.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool freezeRotation, isKinematic;
    }

    public struct LayerMask
    {
        /// <summary>The host's: the project's layer names, by layer.</summary>
        public static string[] names = new string[32];

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>The nearest box that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            foreach (BoxCollider box in Engine.Live<BoxCollider>())
            {
                var (min, max) = box.Bounds();
                // Starting enter at 0 lets a ray hit a box its origin lies inside, at distance 0,
                // whereas Unity's Physics.Raycast skips such colliders.
                float enter = 0, exit = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                    if (float.IsNaN(a) || float.IsNaN(b)) exit = -1;
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * enter };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Sends OnTriggerEnter to both objects when two boxes, one a trigger, start to overlap.</summary>
        internal static void Contacts()
        {
            List<BoxCollider> boxes = Engine.Live<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    var (amin, amax) = a.Bounds();
                    var (bmin, bmax) = b.Bounds();
                    // Unlike Unity, no Rigidbody is needed here, and OnTriggerStay and
                    // OnTriggerExit are never sent.
                    if (!(a.isTrigger || b.isTrigger) || Enumerable.Range(0, 3).Any(k => amin[k] >= bmax[k] || bmin[k] >= amax[k])) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    a.gameObject.SendMessage("OnTriggerEnter", b);
                    b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            contacts = now;
        }
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: the 2D box that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Engine.Live<BoxCollider2D>().FirstOrDefault(box =>
            {
                Vector3 at = box.transform.position, s = box.transform.lossyScale;
                return MathF.Abs(origin.x - at.x) <= box.size.x * s.x / 2 && MathF.Abs(origin.y - at.y) <= box.size.y * s.y / 2;
            })
        };
    }
}
