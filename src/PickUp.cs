/*
 * Adds an item to the player's inventory when the player enters its trigger, as long as the
 * inventory holds fewer than 14 items. It then destroys the item's collider and sprite, leaving
 * the object and its ItemData in the scene but no longer touchable or visible.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
    private Inventory inventory;
    public UI_Inventory uiInventory;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            inventory = other.GetComponent<InventoryData>().inventoryCopy;
            Debug.Log("Other is " + other.tag);
            if (inventory.GetItemList() != null)
            {
                // At 14 items or more nothing happens, and the item stays in place for the next
                // trigger entry.
                if (inventory.GetItemList().Count < 14)
                {
                    Item itemToPickUp = gameObject.GetComponent<ItemData>().item;
                    gameObject.GetComponent<ItemData>().itemCopy.pickedUp = true;
                    inventory.AddItem(itemToPickUp);
                    Debug.Log("Added " + itemToPickUp.itemName + " To inventory");
                    uiInventory.SetInventory(inventory);
                    Destroy(gameObject.GetComponent<BoxCollider2D>());
                    Destroy(gameObject.GetComponent<SpriteRenderer>());
                }
            }
            else
            {
                Debug.Log("Inventory.getlist is null for some reason");
            }
                
        }
    }
}
