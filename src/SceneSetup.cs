/*
 * Restores saved state when the scene starts: player stats, position and inventory come from JSON
 * files in StreamingAssets, enemies listed as defeated are destroyed, and interactables, pickups
 * and quest givers take their flags from arrays on GameManager.instance. Those arrays carry no
 * ids, so each entry is matched to a scene object by its position in the array
 * FindGameObjectsWithTag returns, and a group is restored only when both lengths agree.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

public class SceneSetup : MonoBehaviour
{

    private GameObject playerObject;
    private Player player;
    private string playerJsonData;
    private string enemyJsonData;
    private string inventoryJsonData;
    private string defeatedEnemyJsonData;
    private string debugString;
    private GameObject[] EnemyObjects;
    private string[] enemyStrings;
    private Enemy currentEnemy;
    GameObject[] currentInteractables;
    bool[] storedInteractions;
    bool[] storedPickups;
    GameManager gameManager;
    bool[] storedActiveQuests;
    bool[] storedInteractedQuests;
    bool[] storedCompletedQuests;
    public UI_Inventory uI_Inventory;

    // Start is called before the first frame update
    void Start()
    {
        SetupPlayer();
        SetupEnemies();
        SetupInteractables();
        SetupPickups();
        SetupQuests();
    }

    void Awake()
    {
    }

    private void SetupEnemies()
    {
        // The defeated file holds either the literal text Empty or a JSON array of serialized
        // Enemy strings that JsonHelper unwraps.
        defeatedEnemyJsonData = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Defeated.json"));
        Debug.Log("Read from defeated file: " + defeatedEnemyJsonData);

        List<Enemy> defeatedEnemies = new List<Enemy>();
        if(!defeatedEnemyJsonData.Equals("Empty"))
        {
            Debug.Log("File is not empty");

            enemyStrings = JsonHelper.FromJson<string>(defeatedEnemyJsonData);
            foreach(string enemyToLoad in enemyStrings)
            {
                Debug.Log("Defeated Enemy Json string: " + enemyToLoad);
                // Each entry gets a fresh Enemy instance overwritten from its JSON, since
                // JsonUtility can only fill ScriptableObject types through FromJsonOverwrite.
                currentEnemy = ScriptableObject.CreateInstance<Enemy>();
                JsonUtility.FromJsonOverwrite(enemyToLoad, currentEnemy);
                defeatedEnemies.Add(currentEnemy);
            }

            EnemyObjects = GameObject.FindGameObjectsWithTag("Enemy");

            // Enemies match by unitID against each tagged object's EnemyData copy; every matching
            // object is destroyed, so several objects that share an ID are all removed.
            foreach(Enemy loadedEnemy in defeatedEnemies)
            {
                foreach(GameObject currentEnemyObject in EnemyObjects)
                {
                    if(loadedEnemy.unitID == currentEnemyObject.GetComponent<EnemyData>().enemyCopy.unitID)
                    {
                        Debug.Log("Defeated Enemy Name: " + loadedEnemy.unitName + " ID: " + loadedEnemy.unitID);
                        Debug.Log("Enemy game object name: " + currentEnemyObject.GetComponent<EnemyData>().enemyCopy.unitName);
                        Destroy(currentEnemyObject);
                    }
                }
            }

        }
    }

    private void SetupPlayer()
    {
        // The JSON is written onto the existing playerCopy, so fields absent from the file keep
        // their current values.
        playerJsonData = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "playerData.json"));
        Debug.Log("Read player data from file: " + playerJsonData);
        playerObject = GameObject.FindGameObjectWithTag("Player");

        JsonUtility.FromJsonOverwrite(playerJsonData, playerObject.GetComponent<PlayerData>().playerCopy);
        Debug.Log("SceneSetup Sets Player data");
        // The saved xPos and yPos place the player, with z fixed at 0.
        playerObject.transform.position = new Vector3(playerObject.GetComponent<PlayerData>().playerCopy.xPos,
        playerObject.GetComponent<PlayerData>().playerCopy.yPos, 0);
        
        // Serialized only for the log line at the end of this method.
        debugString = JsonUtility.ToJson(playerObject.GetComponent<PlayerData>().playerCopy);

        inventoryJsonData = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Inventory.json"));
        string[] inventoryItems = JsonHelper.FromJson<string>(inventoryJsonData);
        Inventory inventory = playerObject.GetComponent<InventoryData>().inventoryCopy;
        PlayerData playerData = playerObject.GetComponent<PlayerData>();
        
        // Each string becomes a new Item added to the inventory copy; this method removes nothing
        // before adding.
        foreach(string item in inventoryItems)
        {
            Item currentItem = ScriptableObject.CreateInstance<Item>();
            JsonUtility.FromJsonOverwrite(item, currentItem);
            inventory.AddItem(currentItem);
        }
        // The inventory UI gets the player data and the filled inventory once all items are added.
        uI_Inventory.playerData = playerData;
        uI_Inventory.SetInventory(inventory);
        Debug.Log("Data of player copy is: " + debugString);
    }

    private void SetupInteractables()
    {
        if(GameManager.instance)
        {
            Debug.Log("GameManager exists");
        } else
        {
            Debug.Log("GameManager is null?");
        }
        storedInteractions = GameManager.instance.interactedObjects;
        // An empty array means nothing was recorded yet, so the scene keeps its default state.
        if(storedInteractions.Length == 0)
        {
            Debug.Log("Should not do anything as it is the first time loading the scene");
            return;
        }
        // The tag order below fixes each object's index, and that order has to match the order of
        // the interactedObjects entries; entry 0 is the first Earth object found.
        GameObject[] earthOrbs = GameObject.FindGameObjectsWithTag("Earth");
        GameObject[] earthSpenders = GameObject.FindGameObjectsWithTag("SpendEarth");
        GameObject[] airOrbs = GameObject.FindGameObjectsWithTag("Air");
        GameObject[] waterSpenders = GameObject.FindGameObjectsWithTag("SpendWater");
        GameObject[] waterOrbs = GameObject.FindGameObjectsWithTag("Water");
        GameObject[] fireSpenders = GameObject.FindGameObjectsWithTag("SpendFire");
        GameObject[] fireOrbs = GameObject.FindGameObjectsWithTag("Fire");
        GameObject[] Gems = GameObject.FindGameObjectsWithTag("Gem");
        currentInteractables = earthOrbs.Concat(earthSpenders).
            Concat(airOrbs).
            Concat(waterSpenders).
            Concat(waterOrbs).
            Concat(fireSpenders).
            Concat(fireOrbs).
            Concat(Gems).ToArray();
        Debug.LogWarning("CurrentInteractables and stored interactables: " + storedInteractions.Length + " " + currentInteractables.Length);
        // On a length mismatch no flag is restored.
        if(storedInteractions.Length == currentInteractables.Length)
        {
            for(int i = 0; i < storedInteractions.Length; i++)
            {
                Debug.Log("Loop count: " + i);
                // Only true entries are applied; false ones leave the object as the scene built
                // it.
                if(storedInteractions[i])
                {
                    currentInteractables[i].GetComponent<Interactable>().interacted = true;
                    currentInteractables[i].GetComponent<Interactable>().SetCorrectAnim();
                }
            }
        } else 
        {
            Debug.Log("current interactables and the storedInteractables are different lengths for some reason");
        }
    }

    private void SetupPickups()
    {
        storedPickups = GameManager.instance.itemsPickedUp;
        GameObject[] pickupArray = GameObject.FindGameObjectsWithTag("Item");
        // Here a null array marks the first load, while an empty one still goes on to the length
        // check.
        if(storedPickups != null)
        {
            if(storedPickups.Length == pickupArray.Length)
            {
                for(int i = 0; i < storedPickups.Length; i++)
                {
                    if(storedPickups[i])
                    {
                        pickupArray[i].GetComponent<ItemData>().itemCopy.pickedUp = true;
                        // A collected item keeps its GameObject but loses its collider and sprite,
                        // so it can be neither touched nor seen while its ItemData remains.
                        Destroy(pickupArray[i].GetComponent<BoxCollider2D>());
                        Destroy(pickupArray[i].GetComponent<SpriteRenderer>());
                    } else 
                    {
                        pickupArray[i].GetComponent<ItemData>().itemCopy.pickedUp = false;
                    }
                }
            } else
            {
                Debug.Log("setup pickups has different length arrays");
            }
        }
    }

    private void SetupQuests()
    {
        storedActiveQuests = GameManager.instance.questsActive;
        storedCompletedQuests = GameManager.instance.questsCompleted;
        storedInteractedQuests = GameManager.instance.dialogueInteracted;
        GameObject[] questNPCArray = GameObject.FindGameObjectsWithTag("QuestNPC");
        // If any of the three arrays is missing, quests were never stored and the scene's defaults
        // stand.
        if(storedActiveQuests == null || storedCompletedQuests == null || storedInteractedQuests == null)
        {
            Debug.Log("First time store quests");
            return;
        }
        // Only the active array's length is checked; the completed and interacted arrays are read
        // with the same index i.
        if(storedActiveQuests.Length == questNPCArray.Length)
        {
            for(int i = 0; i < questNPCArray.Length; i++)
            {
                if(storedActiveQuests[i])
                {
                    questNPCArray[i].GetComponent<Quest>().currentlyActive = true;
                    // DisplayQuest opens the quest menu and adds the quest to the log unless four
                    // are already held, then sets interacted and hides the icon.
                    questNPCArray[i].GetComponent<Quest>().DisplayQuest();
                } else
                {
                    questNPCArray[i].GetComponent<Quest>().currentlyActive = false;
                }
                if(storedCompletedQuests[i]) 
                {
                    questNPCArray[i].GetComponent<Quest>().isComplete = true; 
                    // A complete quest was handed out already, so a cleared one is not given again.
                    questNPCArray[i].GetComponent<Quest>().interacted = true;
                } else
                {
                    questNPCArray[i].GetComponent<Quest>().isComplete = false; 
                }
                // Quest.OnTriggerStay2D hands out a quest only when this dialogue flag is true.
                if(storedInteractedQuests[i]) 
                {
                    questNPCArray[i].GetComponent<DialogueTrigger>().dialogue.interacted = true;
                } else
                {
                    questNPCArray[i].GetComponent<DialogueTrigger>().dialogue.interacted = false;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
