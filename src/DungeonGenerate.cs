/*
 * Places one room at a doorway spawner. Generate shuffles the shared room list and takes the first
 * room allowed at this depth whose area is clear of the "Rooms" layer. It spawns that room and
 * moves its non-Background tilemaps under the parent held by DungeonUnifyTilemaps. Spawners inside
 * the new room are claimed with depth plus one and later run Generate from their own Start, so the
 * dungeon grows outward. If nothing fits, a replacement is spawned and this spawner is destroyed.
 */
using UnityEngine;
using UnityEngine.Tilemaps;


public class DungeonGenerate : MonoBehaviour
{
    public bool finishedGenerating = false;
    public bool hasNotGenerated = true;
    public int depth;
    public DungeonRoomsScriptableObject roomSO;
    // Start is called before the first frame update
    void Start()
    {
        Generate();
    }

    public void Generate()
    {
        hasNotGenerated = false;
        RoomData selectedRoom = null;
        RoomData[] rooms = roomSO.rooms;

        //Array randomizer - shuffels all array indesies
        for (int i = rooms.Length - 1; i > 0; i--)
        {
            // Indices start at 1, so rooms[0] never moves and is always the first candidate tried.
            int randomIndex = Random.Range(1, i + 1); // Ensure that the first index remains non-zero
            RoomData temporary = rooms[randomIndex];
            rooms[randomIndex] = rooms[i];
            rooms[i] = temporary;
        }

        for (int i = 0; i < rooms.Length; i++)
        {
            RoomData room = rooms[i];
            // The limits are inclusive: minDepth 2 with maxDepth 4 accepts depths 2, 3 and 4.
            if (depth <= room.maxDepth && depth >= room.minDepth)
            {
                Tilemap prefabBounds = room.prefab.GetComponent<Tilemap>();

                // CompressBounds shrinks cellBounds to the painted tiles, so the overlap box
                // matches the room's real footprint. For example, cellBounds.position.x of -3 and
                // size (6, 4) give corners at right -3, up 1 and at right 2, up 4 from this
                // spawner.
                prefabBounds.CompressBounds();
                Debug.Log("cellBounds: " + prefabBounds.cellBounds.position.x);
                
                //Room collider check, will tell you if you can't place the currently selected room
                if (Physics2D.OverlapArea(
                    transform.position + transform.right * prefabBounds.cellBounds.position.x + transform.up, 
                    transform.position + transform.up * prefabBounds.size.y - transform.right * (-prefabBounds.size.x - prefabBounds.cellBounds.position.x + 1), 
                    LayerMask.GetMask("Rooms")) != null)
                {
                    Debug.Log("Collision Detected, Continue Array");
                }
                else
                {
                    Debug.Log(room.prefab.GetComponent<Tilemap>().size + " || " + room.prefab.name);

                    selectedRoom = room;

                    break;
                }

            }

        }

        DungeonUnifyTilemaps levelElementParent = FindObjectOfType<DungeonUnifyTilemaps>();


        if (selectedRoom != null)
        {
            GameObject instance = Instantiate(selectedRoom.prefab, transform.position + transform.up * 0.5f - transform.right * 0.5f, transform.rotation, transform);
            //Element Parent is used to store multiple tilemaps in one gameobject
            int transformChildCount = instance.transform.childCount;
            // Moved children leave the list and the next child shifts to the same index, so
            // childIndex is stepped back after each move; only Background stays on the room.
            int childIndex = -1;
            for (int i = 0; i < transformChildCount; i++)
            {
                childIndex++;
                if (instance.transform.GetChild(childIndex).name != "Background")
                {
                    instance.transform.GetChild(childIndex).parent = levelElementParent.levelElementParent;
                    childIndex--;
                }
            }

            // Every spawner still flagged hasNotGenerated is taken over here. That covers spawners
            // in the room just spawned when they keep the default flag. Each one is moved to this
            // spawner's parent and given the next depth.
            DungeonGenerate[] doorway = FindObjectsOfType<DungeonGenerate>();
            for (int i = 0; i < doorway.Length; i++)
            {
                if (doorway[i].hasNotGenerated == true)
                {
                    doorway[i].transform.parent = this.transform.parent;

                    doorway[i].depth = depth + 1;
                    doorway[i].hasNotGenerated = false;
                }
            }
            levelElementParent.generatedCounter++;

        }
        else
        {
            // The replacement goes one unit right and half a unit up. It is placed under the
            // shared tilemap parent rather than this spawner, since this spawner is destroyed
            // next.
            Instantiate(roomSO.replacementSpawn, transform.position + transform.right * 1 + transform.up * 0.5f, transform.rotation, levelElementParent.levelElementParent);
            Destroy(gameObject);
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(transform.position, transform.localScale);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + transform.up);

        if (transform.childCount > 0)
        {
            Tilemap prefabBounds = transform.GetChild(0).gameObject.GetComponent<Tilemap>();

            prefabBounds.CompressBounds();

            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position + transform.right * prefabBounds.cellBounds.position.x + transform.up, transform.position + transform.up * prefabBounds.size.y - transform.right * (-prefabBounds.size.x - prefabBounds.cellBounds.position.x + 1));
        }
    }
}
