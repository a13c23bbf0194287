/*
 * Builds the inventory panel by cloning a slot template once per item and laying the clones out
 * column by column, with each clone's button using that item. SetInventory stores the inventory,
 * looks up the container and template again, and redraws. RefreshInventoryItems needs both lookups
 * done first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Inventory : MonoBehaviour
{


    private Inventory inventory;
    private Transform itemSlotContainer;
    private Transform itemSlotTemplate;
    private Transform itemNameTrans;
    public PlayerData playerData;
    private Scene currentScene;

    private void Awake()
    {
        itemSlotContainer = transform.Find("itemSlotContainer");
        if (itemSlotContainer)
        {
            Debug.LogWarning("container is not null");
        }
        else
        {
            Debug.LogWarning("container is null");
        }

        itemSlotTemplate = itemSlotContainer.Find("itemSlotTemplate");

    }

    public void SetInventory(Inventory inventory)
    {
        this.inventory = inventory;
        itemSlotContainer = transform.Find("itemSlotContainer");
        itemSlotTemplate = itemSlotContainer.Find("itemSlotTemplate");


        RefreshInventoryItems();


    }


    public void RefreshInventoryItems()
    {


        // Clears the slots from the previous refresh but keeps the template, since later clones
        // are copied from it.
        foreach (Transform child in itemSlotContainer)
        {
            if (child == itemSlotTemplate)
            {
                continue;
            }

            Destroy(child.gameObject);
        }
        int x = 0;
        int y = 0;

        float itemSlotCellSize = 25f;

        //to fix scaling inventory items based on scene
        currentScene = SceneManager.GetActiveScene();
        if (currentScene.name.Equals("MainScene"))
        {
            itemSlotCellSize = 25f;
        }
        else
        {
            itemSlotCellSize = 20f;
        }

        Debug.Log("Refreshing inventory");



        foreach (Item item in inventory.GetItemList())
        {
            Debug.Log(item.itemName + " Should now appear");
            RectTransform itemSlotRectTransform = Instantiate(itemSlotTemplate, itemSlotContainer).GetComponent<RectTransform>();
            // The lambda captures this iteration's item, so each button uses its own entry.
            itemSlotRectTransform.GetComponent<Button>().onClick.AddListener(() =>
            {
                item.UseItem(playerData, inventory, this);
            });
            itemSlotRectTransform.gameObject.SetActive(true);
            // Columns are five cells wide and rows one cell tall, offset 20 down. With cell size
            // 25, the third item (x 0, y 2) lands at (0, -70).
            itemSlotRectTransform.anchoredPosition = new Vector2(x*itemSlotCellSize*5, -1 * y * itemSlotCellSize-20);
            itemNameTrans = itemSlotRectTransform.Find("ItemName");
            itemNameTrans.gameObject.GetComponent<Text>().text = item.itemName;



            y++;
            // Each column holds seven rows, so the eighth item wraps to x 1, y 0.
            if (y >= 7)
            {
                y = 0;
                x++;
            }

        }
    }
    private void testListener()
    {

        Debug.Log("button clicked");
    }




}
