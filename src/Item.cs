using UnityEngine;

[CreateAssetMenu(fileName = "newItem", menuName = "item")]
[System.Serializable]
public class Item : ScriptableObject
{
    //Generic Item Scriptable Object
    public enum ItemType
    {
        HealthPotion,
        BuffPotion,
        SiphonStone 
    }
    public string itemName;
    public bool pickedUp;
    public ItemType itemType;

    public void UseItem(PlayerData playerData, Inventory inventory, UI_Inventory uI_Inventory)  //Method triggered when used item from inventory
    {
        Debug.Log("Use item called when button clicked");
        switch (itemType)
        {

            // Other item types fall through the switch and are kept unused.
            case ItemType.HealthPotion:                 //Restore 25% of Max HP
                Debug.Log("Item clicked: " + itemType);
                // Integer division: a max of 110 heals 27.
                playerData.playerCopy.currentHP += (playerData.playerCopy.maxHP/4);
                // The item is removed before the refresh so the panel no longer shows it.
                inventory.removeItem(this);
                uI_Inventory.RefreshInventoryItems();   //Update inventory panel
                Debug.Log("Item clicked: " + itemType);
                //Keep HP at max if over max
                if (playerData.playerCopy.currentHP > playerData.playerCopy.maxHP)
                {
                    playerData.playerCopy.currentHP = playerData.playerCopy.maxHP;
                }
                //Update UI with proper methods
                GameEvents.current.UpdateHealth();

                break;
        }

    }
}
