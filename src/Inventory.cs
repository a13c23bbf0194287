/*
 * Item list held as an asset and changed through add and remove. GetItemList hands out the live
 * list, so callers that change it change the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newInventory", menuName = "inventory")]
[System.Serializable]
public class Inventory : ScriptableObject
{
    public List<Item> itemList = new List<Item>();
    public ResourceManager rm;
    public void AddItem(Item item)
    {
        itemList.Add(item);
    }
    public void removeItem(Item item)
    {
        Debug.Log("Removing " + item.itemName);
        itemList.Remove(item);
    }
    public List<Item> GetItemList()
    {
        return itemList;
    }
}
