using UnityEngine;

[CreateAssetMenu(fileName = "New RoomsData", menuName = "RoomsDataScripatbleObject")]
public class DungeonRoomsScriptableObject : ScriptableObject
{
    public RoomData[] rooms; 
    /// <summary>
    /// Spawned in place of a room when none fits.
    /// </summary>
    public GameObject replacementSpawn; // Room to spawn when failed to spawn a room
}

[System.Serializable]
public class RoomData
{
    public GameObject prefab;
    public int minDepth;
    public int maxDepth;
}
