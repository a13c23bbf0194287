/*
 * Gives each owner a runtime Inventory holding the asset's item references, so adding or removing
 * items never edits the asset; ResetInventory swaps in an empty one.
 */
using UnityEngine;

public class InventoryData : MonoBehaviour
{
    public Inventory inventory;
    public Inventory inventoryCopy;

    private void Awake()
    {
        Debug.Log("created copy of inventory");
        inventoryCopy = ScriptableObject.CreateInstance<Inventory>();

        foreach(Item item in inventory.GetItemList())
        {
            inventoryCopy.AddItem(item);
        }
    }

    public void ResetInventory()
    {
        Destroy(inventoryCopy);
        inventoryCopy = ScriptableObject.CreateInstance<Inventory>();

    }
}
