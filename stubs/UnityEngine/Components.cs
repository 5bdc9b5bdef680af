// Stand-in for the Unity components whose state the game's scripts set and a run reads back:
// sprites, lines, animators, the camera, UI images, tilemaps and navigation agents. The renderer,
// the animation system and the NavMesh are not rebuilt.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder for missing art, known by its name.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        public Color startColor = Color.white, endColor = Color.white;
        Vector3[] _positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;
    }

    /// <summary>Orthographic, size 5, over a screen of 800 by 600 pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, nearClipPlane = 0.3f;

        public static Camera main => Object.FindAnyObjectByType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / 600;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - 400) * unit, center.y + (position.y - 300) * unit, center.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float _fillAmount = 1;

        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp(value, 0, 1); } }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tilemap : Component
    {
        Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();
        public BoundsInt cellBounds;

        public Vector3Int size => cellBounds.size;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            _tiles[position] = tile;
            CompressBounds();
        }

        /// <summary>Shrinks the bounds to the painted cells.</summary>
        public void CompressBounds()
        {
            if (_tiles.Count == 0)
            {
                cellBounds = new BoundsInt();
                return;
            }
            Vector3Int min = new Vector3Int(_tiles.Keys.Min(c => c.x), _tiles.Keys.Min(c => c.y), _tiles.Keys.Min(c => c.z));
            Vector3Int max = new Vector3Int(_tiles.Keys.Max(c => c.x), _tiles.Keys.Max(c => c.y), _tiles.Keys.Max(c => c.z));
            cellBounds = new BoundsInt { position = min, size = new Vector3Int(max.x - min.x + 1, max.y - min.y + 1, max.z - min.z + 1) };
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>No NavMesh is baked: an enabled agent walks straight to its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public bool updateRotation = true, updateUpAxis = true;
        public float speed = 3.5f;
        public Vector3 velocity;
        internal Vector3? _destination;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }
    }
}

// Namespaces that SlotManager names in its using lines.
namespace Unity.Properties { }
namespace UnityEngine.UIElements { }
