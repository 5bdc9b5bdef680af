/*
 * Menu button handlers: one loads the scene named DungeonScene, and the other two swap which of
 * the credits and menu panels is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FakeLoader : MonoBehaviour
{
    public GameObject creditsScreen;
    public GameObject menuScreen;

    public void LoadGame()
    {
        SceneManager.LoadScene("DungeonScene");
    }

    public void ShowCredits()
    {
        creditsScreen.SetActive(true);
        menuScreen.SetActive(false);
    }

    public void HideCredits()
    {
        creditsScreen.SetActive(false);
        menuScreen.SetActive(true);
    }
}
