/*
 * Pauses and resumes play from the Escape key by toggling a menu panel and Time.timeScale. It also
 * offers menu actions for returning to the main menu, quitting, showing credits and restarting.
 * Restart puts runtime state back to its defaults: it clears interaction and pickup flags on
 * tagged scene objects, resets the player, inventory and quests, pushes every reset through the
 * GameEvents store calls, overwrites a file in streaming assets, and then reloads the main scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every PauseMenu and keeps its value across scene loads; every
    /// path that leaves the pause state must set it back to false.
    /// </summary>
    public static bool GameIsPaused = false;
    public GameObject pauseMenuUI;
    public bool creditsOpen = false;
    public GameObject creditsMenu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;
    }

    void Pause()
    {
        pauseMenuUI.SetActive(true);
        // A time scale of 0 halts physics and scaled timers while Update keeps running, which is
        // why Escape can still reach Resume.
        Time.timeScale = 0f;
        GameIsPaused = true;
    }

    public void LoadMenu()
    {
        // The menu starts with time running and no pause left over.
        Time.timeScale = 1f;
        GameIsPaused = false;
        SceneManager.LoadScene("MainMenu");
    }

    public void RestartGame()
    {
        Debug.Log("Called restart button");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject[] QuestNPCS = GameObject.FindGameObjectsWithTag("QuestNPC");
        GameObject[] earth = GameObject.FindGameObjectsWithTag("Earth");
        GameObject[] earthSpender = GameObject.FindGameObjectsWithTag("SpendEarth");
        GameObject[] air = GameObject.FindGameObjectsWithTag("Air");
        GameObject[] waterSpender = GameObject.FindGameObjectsWithTag("SpendWater");
        GameObject[] water = GameObject.FindGameObjectsWithTag("Water");
        GameObject[] fireSpender = GameObject.FindGameObjectsWithTag("SpendFire");
        GameObject[] gems = GameObject.FindGameObjectsWithTag("Gem");
        // Each object carrying any of these seven tags must have an Interactable component,
        // otherwise GetComponent returns null and the loop throws.
        foreach (GameObject interactable in earth.Concat(earthSpender).Concat(air).Concat(waterSpender).Concat(water).Concat(fireSpender).Concat(gems).ToArray())
        {
            interactable.GetComponent<Interactable>().interacted = false;
        }
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item"))
        {
            // Picked-up items still exist here because PickUp destroys only their collider and
            // renderer, so their ItemData and its pickedUp flag can still be reached.
            item.GetComponent<ItemData>().itemCopy.pickedUp = false;
        }
        player.GetComponent<PlayerData>().resetPlayer();
        player.GetComponent<InventoryData>().ResetInventory();
        foreach (GameObject questNPC in QuestNPCS)
        {
            questNPC.GetComponent<Quest>().ResetQuest();
            questNPC.GetComponent<DialogueTrigger>().dialogue.interacted = false;
        }
        // The store calls come after every reset, so the stored state already holds the defaults
        // when MainScene loads.
        GameEvents.current.StorePickups();
        GameEvents.current.StoreQuests();
        GameEvents.current.StoreInteractables();
        GameEvents.current.StorePlayerDataTrigger(player.GetComponent<PlayerData>().playerCopy);
        GameEvents.current.StoreInventoryTrigger(player.GetComponent<InventoryData>().inventoryCopy);
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "Defeated.json"), "Empty");
        SceneManager.LoadScene("MainScene");
        Time.timeScale = 1f;
        GameIsPaused = false;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ToggleCredits()
    {
        // Per menu, so a scene loaded again starts with its credits closed.
        if (!creditsOpen)
        {
            creditsMenu.SetActive(true);
            creditsOpen = true;
        }
        else
        {
            creditsMenu.SetActive(false);
            creditsOpen = false;
        }
    }
}
