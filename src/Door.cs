using UnityEngine;

/// <summary>
/// Blocks a room's exit until the slot machine opens it.
/// </summary>
public class Door : MonoBehaviour
{
    public bool isOpen;

    private void Update()
    {
        // Once open, the door stops blocking.
        if (isOpen)
        {
            gameObject.SetActive(false);
        }
    }
}
