/*
 * Keeps one persistent controller that loads the Wwise sound bank and starts music in Start. It
 * loads the dungeon or menu scene by name and swaps the credits and menu panels. Instance finds
 * the object, or creates one when none exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AK.Wwise;

public class SceneManagement : MonoBehaviour
{
    private static SceneManagement _instance;

    public static SceneManagement Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SceneManagement>();

                if (_instance == null)
                {
                    // AddComponent runs Awake right away while _instance is still null, so the new
                    // object also becomes the persistent instance.
                    GameObject singletonObject = new GameObject();
                    _instance = singletonObject.AddComponent<SceneManagement>();
                    singletonObject.name = typeof(SceneManagement).ToString() + " (Singleton)";
                }
            }

            return _instance;
        }
    }

    [SerializeField] AK.Wwise.Bank _soundBank;
    [SerializeField] AK.Wwise.Event _akPlay_music;

    public GameObject creditsScreen;
    public GameObject menuScreen;


    private void Awake()
    {
        // The first instance survives scene loads and any later duplicate hands it this scene's
        // panels, then destroys itself, so music and the bank start only once.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            _instance.creditsScreen = creditsScreen;
            _instance.menuScreen = menuScreen;
            Destroy(gameObject);
        }

    }

    private void Start()
    {
        _soundBank.Load();
        _akPlay_music?.Post(gameObject);
    }

    public void LoadGame()
    {
        SceneManager.LoadScene("DungeonScene");
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu");


    }

    public void ShowCredits()
    {
        // A duplicate in a later scene may have handed over these panels, so they refer to the
        // current scene's objects.
        creditsScreen.SetActive(true);
        menuScreen.SetActive(false);
    }

    public void HideCredits()
    {
        creditsScreen.SetActive(false);
        menuScreen.SetActive(true);
    }

}
