// Stand-in for the Unity engine's physics: axis-aligned boxes over the colliders of active scene objects,
// with only the queries that the scripts call. No rigid body is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every shape is treated as an axis-aligned box built from the collider's size around its
    /// transform position, so rotation and scale are ignored, and a CharacterController is a box,
    /// not Unity's capsule; Move and every query read these same bounds through Physics.Colliders.
    /// </summary>
    public class Collider : Component
    {
        internal virtual Vector3 Size => Vector3.zero;
        internal Vector3 Min => transform.position - Size / 2;
        internal Vector3 Max => transform.position + Size / 2;
    }

    // A box of size centred on its transform.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 Size => size;
    }

    // The box 2r × height × 2r centred on its transform.
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);

        // One axis at a time: a step that would overlap another collider is not taken, and each collider met
        // goes to OnControllerColliderHit of this object's scripts.
        public void Move(Vector3 motion)
        {
            // In Unity, Move slides along surfaces, applies step offset and slope limit, and
            // returns CollisionFlags; this stub drops a whole axis step on any overlap and returns
            // nothing.
            List<Collider> met = new List<Collider>();
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 step = Vector3.zero;
                step[axis] = motion[axis];
                Vector3 min = Min + step;
                Vector3 max = Max + step;
                List<Collider> blocking = Physics.Colliders(-1).Where(c => c != this && Physics.Overlap(min, max, c)).ToList();
                if (blocking.Count == 0)
                {
                    transform.position += step;
                }
                met.AddRange(blocking.Except(met));
            }
            foreach (Collider collider in met)
            {
                foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
                {
                    // Unity's ControllerColliderHit also carries the collider, point, normal and
                    // move direction; this stub fills in only gameObject.
                    script.Call("OnControllerColliderHit", new ControllerColliderHit { gameObject = collider.gameObject });
                }
            }
        }
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        // A layer mask keeps the colliders whose 1 << layer it holds.
        internal static IEnumerable<Collider> Colliders(int layerMask) =>
            Scene.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0).SelectMany(o => o.GetComponents<Collider>());

        internal static bool Overlap(Vector3 min, Vector3 max, Collider c)
        {
            Vector3 cMin = c.Min;
            Vector3 cMax = c.Max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (min[axis] >= cMax[axis] || cMin[axis] >= max[axis])
                {
                    return false;
                }
            }
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).Where(c =>
            {
                Vector3 min = c.Min;
                Vector3 max = c.Max;
                Vector3 closest = position;
                for (int axis = 0; axis < 3; axis++)
                {
                    closest[axis] = Mathf.Clamp(position[axis], min[axis], max[axis]);
                }
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask).Length > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);

        // The nearest box along the direction within maxDistance; a collider that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 toMin = c.Min - origin;
                Vector3 toMax = c.Max - origin;
                float near = 0;
                float far = hitInfo.distance;
                bool inside = true;
                for (int axis = 0; axis < 3; axis++)
                {
                    float lo = toMin[axis];
                    float hi = toMax[axis];
                    inside &= lo < 0 && hi > 0;
                    if (d[axis] == 0)
                    {
                        near = lo > 0 || hi < 0 ? float.MaxValue : near;
                    }
                    else
                    {
                        near = System.Math.Max(near, System.Math.Min(lo / d[axis], hi / d[axis]));
                        far = System.Math.Min(far, System.Math.Max(lo / d[axis], hi / d[axis]));
                    }
                }
                if (!inside && near <= far)
                {
                    hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
                }
            }
            return hitInfo.collider;
        }
    }
}
