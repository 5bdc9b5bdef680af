/*
 * Loads the dungeon scene, lets generation run for simulated time, then reads room backgrounds,
 * filler sprites and doorway components back from the scene. It checks growth, overlap, depth
 * limits and seeding. The second test drops hand-made doorways into a finished level and checks
 * each outcome one frame later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class DungeonTests : GameTest
{
    static List<Bounds> Rooms() => Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.name == "Background").Select(c => c.bounds).ToList();

    [Fact]
    public void RoomsGrowFromDoorwaysWithoutOverlapUntilFillersCloseThem()
    {
        Load("DungeonScene");
        DungeonUnifyTilemaps level = Find<DungeonUnifyTilemaps>("Level");
        Wait(0.02f);
        int first = level.generatedCounter;
        Wait(0.2f);
        List<Bounds> rooms = Rooms();
        Assert.InRange(first, 1, level.generatedCounter - 1);
        // There must be one more background than generatedCounter.
        Assert.Equal(level.generatedCounter + 1, rooms.Count);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), s => s.name == "Filler(Clone)");
        Assert.Contains(Object.FindObjectsOfType<DungeonGenerate>(), d => d.depth == 3);
        // Shared edges are allowed: a pair fails only if the rooms overlap by more than 0.01 on
        // both axes, so rooms spanning x 0..10 and 10..20 pass.
        for (int i = 0; i < rooms.Count; i++)
        {
            for (int j = i + 1; j < rooms.Count; j++)
            {
                Assert.False(rooms[i].min.x < rooms[j].max.x - 0.01f && rooms[j].min.x < rooms[i].max.x - 0.01f
                    && rooms[i].min.y < rooms[j].max.y - 0.01f && rooms[j].min.y < rooms[i].max.y - 0.01f);
            }
        }
        Engine.Broadcast("OnDrawGizmos");
        Assert.True(Printed("Gizmos:") >= 3 * level.generatedCounter);

        // The scene is rebuilt from scratch with seed 2. Sorting the min corners as strings
        // compares the layouts as sets, so the assertion demands different placements, not merely
        // a different order.
        Engine.Reset();
        Scenes.Register();
        UnityEngine.Random.InitState(2);
        Load("DungeonScene");
        Wait(0.2f);
        Assert.NotEqual(rooms.Select(r => r.min.ToString()).OrderBy(r => r), Rooms().Select(r => r.min.ToString()).OrderBy(r => r));
    }

    DungeonGenerate Doorway(float x, float y, int depth)
    {
        DungeonGenerate doorway = new GameObject("Probe").AddComponent<DungeonGenerate>();
        doorway.transform.position = new Vector3(x, y, 0);
        doorway.roomSO = Object.FindObjectOfType<DungeonGenerate>().roomSO;
        doorway.depth = depth;
        // One frame lets the new doorway run before the caller inspects it.
        Engine.Frame();
        return doorway;
    }

    [Fact]
    public void DoorwayPlacesARoomOnlyWithinDepthAndClearOfRoomsElseAFiller()
    {
        Load("DungeonScene");
        Wait(0.2f);
        DungeonUnifyTilemaps level = Find<DungeonUnifyTilemaps>("Level");
        int placed = level.generatedCounter;

        int fillers = Object.FindObjectsOfType<SpriteRenderer>().Count(s => s.name == "Filler(Clone)");
        DungeonGenerate tooDeep = Doorway(-100, 0, 4);
        DungeonGenerate blocked = Doorway(0, 0, 0);
        // Both probes are destroyed, since a destroyed Object is false. Each leaves one filler
        // without adding a room.
        Assert.False(tooDeep);
        Assert.False(blocked);
        Assert.Equal(fillers + 2, Object.FindObjectsOfType<SpriteRenderer>().Count(s => s.name == "Filler(Clone)"));
        Assert.Equal(placed, level.generatedCounter);

        DungeonGenerate open = Doorway(100, 0, 1);
        Assert.Equal(placed + 1, level.generatedCounter);
        Tilemap room = open.transform.GetChild(0).GetComponent<Tilemap>();
        RoomData data = open.roomSO.rooms.First(r => r.prefab.name + "(Clone)" == room.name);
        Assert.InRange(1, data.minDepth, data.maxDepth);
        // Doorways of the new room, past x 90, sit one level deeper than the probe's depth 1.
        Assert.All(Object.FindObjectsOfType<DungeonGenerate>().Where(d => d.transform.position.x > 90 && d != open), d => Assert.Equal(2, d.depth));
    }
}
