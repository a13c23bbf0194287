/*
 * Keeps game state across scene loads: it listens to the GameEvents hub and turns each event into
 * one of several actions. These are a JSON write under the streaming assets folder, a scene load,
 * a stat change on the player, a refresh of the health display, or a snapshot of scene objects
 * into flag arrays. The snapshot methods fill arrays whose entries match by index, so the flag at
 * position i belongs to the object at position i found in the same call. Data gathered in fields
 * such as DefeatedEnemies stays in memory for as long as the instance lives.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject[] interactables;
    public GameObject[] pickups;
    /// <summary>
    /// Each entry is one enemy already turned into a JSON string; entries are only ever added, so
    /// repeats stay.
    /// </summary>
    public List<String> DefeatedEnemies = new List<String>();
    public bool[] questsCompleted;
    public bool[] dialogueInteracted;
    public bool[] itemsPickedUp;
    public bool[] interactedObjects;
    public bool[] questsActive;


    public static GameManager instance;

    /// <summary>
    /// Start runs after the Awake calls of the objects loaded with it, so GameEvents.current is
    /// assigned by then if the hub is in the same scene.
    /// </summary>
    private void Start()
    {
        //  Registers these methods to the Events

        GameEvents.current.onEnemyDataStore += StoreEnemyData;
        GameEvents.current.onPlayerDataStore += StorePlayerData;
        GameEvents.current.onBattleSceneTransition += ChangeToBattleScene;
        GameEvents.current.onDefeatedEnemyDataStore += storeDefeatedEnemy;
        GameEvents.current.onPlayerLevelUp += PlayerLevelUp;
        GameEvents.current.onStoreInventory += StoreInventory;
        GameEvents.current.onStoreInteractables += StoreInteractables;
        GameEvents.current.onStorePickups += StorePickups;
        GameEvents.current.onStoreQuests += StoreQuests;
        GameEvents.current.onUpdateHealth += UpdatePlayerUI;
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Keeps the first manager across scene loads; a later copy, such as one in a reloaded scene,
    /// destroys its own object.
    /// </summary>
    void Awake()
    {
        // Singleton
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
// Methods to store game data
    private void StoreEnemyData(Enemy enemy)
    {
        String enemyJson = JsonUtility.ToJson(enemy);
        // Overwrites the file each time, so it holds only the latest enemy sent.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "enemyData.json"), enemyJson);
    }
    private void StorePlayerData(Player player)
    {
        String playerJson = JsonUtility.ToJson(player);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "playerData.json"), playerJson);

    }

    private void ChangeToBattleScene()
    {
        SceneManager.LoadScene("BattleScene");
    }
    /// <summary>
    /// Each call rewrites Defeated.json with the whole list, wrapped by JsonHelper as an object
    /// with an Items array whose entries are the escaped JSON strings of each enemy.
    /// </summary>
    private void storeDefeatedEnemy(Enemy enemy)
    {
        string defeatedEnemy = JsonUtility.ToJson(enemy);
        DefeatedEnemies.Add(defeatedEnemy);
        string jsonArrayDefeatedEnemies = JsonHelper.ToJson(DefeatedEnemies.ToArray());
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Defeated.json"), jsonArrayDefeatedEnemies);
    }
    /// <summary>
    /// Changes only the passed object in memory; nothing is saved here. The XP requirement is added
    /// to, and the float from Mathf.Pow is truncated to int. From level 1, unitLevel becomes 2 and
    /// xpToNextLevel grows by 500 * 4 = 2000; at level 2 the next call adds 500 * 9 = 4500.
    /// </summary>
    private void PlayerLevelUp(Player player)
    {
        // Player Data clientside is altered
        player.unitLevel++;
        player.maxHP += 10;
        player.currentHP = player.maxHP;
        player.elemPower += 8;
        player.speed += 5;
        player.defence += 10;
        player.luck += 8;
        player.xpToNextLevel += 500 * (int)Mathf.Pow(player.unitLevel, 2f);  //Xp requirement increases as level increases
        player.currentXp = 0;
    }
    private void StoreInventory(Inventory inventory)
    {
        List<string> InventoryList = new List<string>();    // Create Empty list
        // Items are serialized one by one into strings and then wrapped, so an empty inventory
        // gives an Items array with nothing in it.
        foreach (Item item in inventory.GetItemList())
        {                       // Adding items to list
            string itemString = JsonUtility.ToJson(item);
            InventoryList.Add(itemString);
        }
        //Json is a single string
        String json = JsonHelper.ToJson(InventoryList.ToArray());
        Debug.Log("Stored inventory: " + json);

        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Inventory.json"), json);
    }

    private void StoreInteractables()
    {
        Debug.Log("Storing Interactables");
        GameObject[] earth = GameObject.FindGameObjectsWithTag("Earth");
        GameObject[] spendEarth = GameObject.FindGameObjectsWithTag("SpendEarth");
        GameObject[] air = GameObject.FindGameObjectsWithTag("Air");
        GameObject[] spendWater = GameObject.FindGameObjectsWithTag("SpendWater");
        GameObject[] water = GameObject.FindGameObjectsWithTag("Water");
        GameObject[] spendFire = GameObject.FindGameObjectsWithTag("SpendFire");
        GameObject[] fire = GameObject.FindGameObjectsWithTag("Fire");
        GameObject[] gems = GameObject.FindGameObjectsWithTag("Gem");

        //Concatenate all tags together into single interactables array
        interactables = earth.Concat(spendEarth).Concat(air)
                .Concat(spendWater).Concat(water)
                .Concat(spendFire).Concat(fire).Concat(gems).ToArray();
        interactedObjects = new bool[interactables.Length];
        //  SET BOOLEAN ARRAY

        for(int i = 0; i < interactables.Length; i++)
        {
            // Each tagged object must carry an Interactable component, or GetComponent returns
            // null and this line throws.
            if(interactables[i].GetComponent<Interactable>().interacted == true)
            {
                interactedObjects[i] = true;
            }
            else
            {
                interactedObjects[i] = false;
            }
        }
        Debug.LogWarning("Interactables is length: " + interactables.Length);
    }
    private void StorePickups()
    {
        pickups = GameObject.FindGameObjectsWithTag("Item");
        itemsPickedUp = new bool[pickups.Length];
        for(int i = 0; i < pickups.Length; i++)
        {
            // Reads the per-object copy that ItemData makes in Awake, so the flag reflects this
            // object's pickup rather than the shared asset.
            if(pickups[i].GetComponent<ItemData>().itemCopy.pickedUp == true)
            {
                itemsPickedUp[i] = true;
            }
            else
            {
                itemsPickedUp[i] = false;
            }
        }
    }
    private void StoreQuests()
    {
        // The three arrays get one slot per QuestNPC found, all indexed alike; each such object
        // needs both a Quest and a DialogueTrigger component.
        GameObject[] questNpcs = GameObject.FindGameObjectsWithTag("QuestNPC");
        dialogueInteracted = new bool[questNpcs.Length];
        questsCompleted = new bool[questNpcs.Length];
        questsActive = new bool[questNpcs.Length];
        for(int i = 0; i < questNpcs.Length; i++)
        {
            if(questNpcs[i].GetComponent<Quest>().isComplete == true)
            {
                questsCompleted[i] = true;
            }
            else
            {
                questsCompleted[i] = false;
            }

            if(questNpcs[i].GetComponent<DialogueTrigger>().dialogue.interacted == true)
            {
                dialogueInteracted[i] = true;
            }
            else
            {
                dialogueInteracted[i] = false;
            }

            if(questNpcs[i].GetComponent<Quest>().currentlyActive == true)
            {
                questsActive[i] = true;
            }
            else
            {
                questsActive[i] = false;
            }
        }
    }
    /// <summary>
    /// Finds the player and the health bar by tag on every call, so both must be present in the
    /// active scene. The slider takes currentHP. With 45 of 100 HP the text reads "45/ 100",
    /// written to the ResourceManager in MainScene or to the battle HUD in BattleScene. Any other
    /// scene only logs an error after the slider is set.
    /// </summary>
    private void UpdatePlayerUI()
    {
        GameObject playerGameObject = GameObject.FindGameObjectWithTag("Player");
        GameObject healthSlider = GameObject.FindGameObjectWithTag("HealthBar");
        healthSlider.GetComponent<Slider>().value = playerGameObject.GetComponent<PlayerData>().playerCopy.currentHP;
        if(SceneManager.GetActiveScene().name.CompareTo("MainScene") == 0)
        {
            GameObject resourceManager = GameObject.FindGameObjectWithTag("ResourceManager");
            resourceManager.GetComponent<ResourceManager>().currentHealth.text = playerGameObject.GetComponent<PlayerData>().playerCopy.currentHP.ToString()
                                                             + "/ " + playerGameObject.GetComponent<PlayerData>().playerCopy.maxHP.ToString();
        }
        else if(SceneManager.GetActiveScene().name.CompareTo("BattleScene") == 0)
        {
            GameObject playerHUD = GameObject.FindGameObjectWithTag("PlayerHUD");
            playerHUD.GetComponent<BattleHUD>().healthText.text = playerGameObject.GetComponent<PlayerData>().playerCopy.currentHP.ToString()
                                                             + "/ " + playerGameObject.GetComponent<PlayerData>().playerCopy.maxHP.ToString();
        }
        else
        {
            Debug.LogError("problem with checking scene name in upadte player ui ");
        }
    }

    private void StoreTotem()
    {

    }
}
