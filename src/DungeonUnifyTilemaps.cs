using UnityEngine;

/// <summary>
/// Holds the pieces of every placed room under one parent and counts the rooms placed.
/// </summary>
public class DungeonUnifyTilemaps : MonoBehaviour
{
    public Transform levelElementParent;
    public int generatedCounter;
}
