/*
 * Copies the item asset's fields into a runtime Item in Awake, so pickup changes stay off the
 * asset.
 */
using UnityEngine;

public class ItemData : MonoBehaviour
{
    public Item item;
    public Item itemCopy;

    private void Awake()
    {
        itemCopy = ScriptableObject.CreateInstance<Item>();
        itemCopy.pickedUp = item.pickedUp;
        itemCopy.itemName = item.itemName;
        itemCopy.itemType = item.itemType;
    }
}
