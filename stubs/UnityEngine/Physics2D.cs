// Stand-in for Unity's 2D physics. Plain: axis-aligned boxes, no collision response; bodies move
// by their velocity, agents walk straight to their destination, and new overlaps send Enter messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force) => velocity += force / mass * Time.deltaTime;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The axis-aligned box around the rotated corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Bounds box = new Bounds { min = new Vector3(Mathf.Infinity, Mathf.Infinity), max = new Vector3(-Mathf.Infinity, -Mathf.Infinity) };
                for (int i = 0; i < 4; i++)
                {
                    // Size and offset are not multiplied by the transform's scale, unlike Unity.
                    Vector3 corner = transform.position + transform.rotation * new Vector3(offset.x + size.x * (i % 2 - 0.5f), offset.y + size.y * (i / 2 - 0.5f));
                    box.min = new Vector3(Mathf.Min(box.min.x, corner.x), Mathf.Min(box.min.y, corner.y));
                    box.max = new Vector3(Mathf.Max(box.max.x, corner.x), Mathf.Max(box.max.y, corner.y));
                }
                return box;
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public struct LayerMask
    {
        static readonly List<string> _names = new List<string> { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Named layers get numbers as they are first named, as the project's layer list would.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added and numbered instead of giving -1 as in Unity.
            if (!_names.Contains(layerName))
            {
                _names.Add(layerName);
            }
            return _names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));

        public override string ToString() => value.ToString();
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();

        /// <summary>The project's layer collision matrix: these two layers never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            _ignored.Add((layer1, layer2));
            _ignored.Add((layer2, layer1));
        }

        internal static void Clear()
        {
            _touching.Clear();
            _ignored.Clear();
        }

        internal static void Step()
        {
            foreach (AI.NavMeshAgent agent in Engine.Active<AI.NavMeshAgent>().Where(a => a.enabled && a._destination.HasValue))
            {
                Vector3 way = agent._destination.Value - agent.transform.position;
                way.z = 0;
                float step = agent.speed * Time.deltaTime;
                Vector3 move = way.magnitude <= step ? way : way.normalized * step;
                agent.velocity = move / Time.deltaTime;
                agent.transform.position += move;
            }
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>())
            {
                // Velocity is all that moves a body: no gravity is applied, unlike Unity's default
                // gravity scale of 1.
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            List<(Collider2D collider, Bounds box)> colliders = Colliders(-1).Select(c => (c, c.bounds)).ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i].collider, b = colliders[j].collider;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null
                        || _ignored.Contains((a.gameObject.layer, b.gameObject.layer))
                        || !Overlaps(colliders[i].box, colliders[j].box.min, colliders[j].box.max))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    if (!_touching.Contains((a, b)))
                    {
                        Touch(a, b);
                        Touch(b, a);
                    }
                }
            }
            _touching = touching;
        }

        static void Touch(Collider2D self, Collider2D other)
        {
            object message = self.isTrigger || other.isTrigger ? other : new Collision2D { collider = other };
            foreach (MonoBehaviour script in self.gameObject._components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(script, message is Collision2D ? "OnCollisionEnter2D" : "OnTriggerEnter2D", message);
            }
        }

        static IEnumerable<Collider2D> Colliders(int layerMask) => Engine.Active<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);

        // Boxes that only touch do not overlap.
        static bool Overlaps(Bounds box, Vector2 min, Vector2 max) => box.min.x < max.x && min.x < box.max.x && box.min.y < max.y && min.y < box.max.y;

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            return Colliders(layerMask).FirstOrDefault(c => Overlaps(c.bounds, min, max));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).FirstOrDefault(c =>
            {
                // Tests against the axis-aligned box, so a rotated box's empty corners count as
                // hits, unlike Unity's exact shape.
                Bounds box = c.bounds;
                Vector2 nearest = new Vector2(Mathf.Clamp(point.x, box.min.x, box.max.x), Mathf.Clamp(point.y, box.min.y, box.max.y));
                return (point - nearest).magnitude < radius;
            });
        }

        /// <summary>Only the cast distance 0 that the game uses: the box's overlap at the origin.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // The angle and direction are ignored too, so the cast box stays axis-aligned.
            return new RaycastHit2D { collider = OverlapArea(origin - size / 2, origin + size / 2, layerMask), point = origin };
        }

        /// <summary>The nearest collider along the segment.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 unit = direction.normalized;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = distance;
            foreach (Collider2D collider in Colliders(layerMask))
            {
                Bounds box = collider.bounds;
                float enter = 0, exit = nearest;
                Clip(origin.x, unit.x, box.min.x, box.max.x, ref enter, ref exit);
                Clip(origin.y, unit.y, box.min.y, box.max.y, ref enter, ref exit);
                if (enter <= exit)
                {
                    nearest = enter;
                    hit = new RaycastHit2D { collider = collider, point = origin + unit * enter };
                }
            }
            return hit;
        }

        static void Clip(float start, float step, float min, float max, ref float enter, ref float exit)
        {
            if (System.Math.Abs(step) < 1e-6f)
            {
                if (start < min || start > max)
                {
                    exit = -1;
                }
                return;
            }
            float a = (min - start) / step, b = (max - start) / step;
            enter = Mathf.Max(enter, Mathf.Min(a, b));
            exit = Mathf.Min(exit, Mathf.Max(a, b));
        }

        /// <summary>The collider under the ray's x and y that is nearest the camera.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            Vector2 point = ray.origin;
            // The ray's direction and the distance argument are ignored, unlike Unity.
            Collider2D collider = Colliders(-1).Where(c => Inside(c.bounds, point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = collider, point = point };
        }

        static bool Inside(Bounds box, Vector2 point) => point.x >= box.min.x && point.x <= box.max.x && point.y >= box.min.y && point.y <= box.max.y;
    }
}
