/*
 * Central event hub: one persistent instance, reached through the static current field, exposes an
 * event for each game action plus a trigger method that raises it. The intro scene, battle states
 * and items call the trigger methods, and GameManager attaches its handlers in its Start. A
 * trigger raised before that subscription reaches no handler. Each trigger checks for subscribers
 * first and does nothing when there are none.
 */
using UnityEngine;
using System;

public class GameEvents : MonoBehaviour    // Class that triggers proper GameEvents for their respective functions
{
    /// <summary>
    /// The shown callers reach the hub only through this field, so it must be assigned before they
    /// subscribe or trigger.
    /// </summary>
    public static GameEvents current;


    //public event declarations for each game event
    public event Action<Enemy> onEnemyDataStore;
    public event Action<Player> onPlayerDataStore;
    public event Action<Enemy> onDefeatedEnemyDataStore;
    public event Action onBattleSceneTransition;
    public event Action<Player> onPlayerLevelUp;
    public event Action<Inventory> onStoreInventory;
    public event Action onStoreInteractables;
    public event Action onStorePickups;
    public event Action onStoreQuests;

    /// <summary>
    /// Raised after the player's current HP changes, so the health bar and health text can be
    /// redrawn.
    /// </summary>
    public event Action onUpdateHealth;

    public void Awake()
    {
        // The first instance is kept, as GameManager keeps its first; a copy from a reloaded scene
        // destroys itself.
        if (current != null && current != this)
        {
            Destroy(this.gameObject);
            return;
        }
        current = this;    // Singleton
        DontDestroyOnLoad(this.gameObject);
    }

    public void StoreEnemyDataTrigger(Enemy enemy)
    {
        if (onEnemyDataStore != null)
        { onEnemyDataStore(enemy); }
    }

    public void StorePlayerDataTrigger(Player player)
    {
        if (onPlayerDataStore != null)
        { onPlayerDataStore(player); }
    }

    public void BattleSceneTrigger()
    {
        if (onBattleSceneTransition != null)
        { onBattleSceneTransition(); }
    }

    public void StoreDefeatedEnemyTrigger(Enemy enemy)
    {
        if (onDefeatedEnemyDataStore != null)
        { onDefeatedEnemyDataStore(enemy); }
    }

    public void LevelUpPlayerTrigger(Player player)
    {
        if (onPlayerLevelUp != null)
        { onPlayerLevelUp(player); }
    }

    public void StoreInventoryTrigger(Inventory inventory)
    {
        if (onStoreInventory != null)
        { onStoreInventory(inventory); }
    }

    public void StoreInteractables()
    {
        if (onStoreInteractables != null)
        { onStoreInteractables(); }
    }

    public void StorePickups()
    {
        if (onStorePickups != null)
        { onStorePickups(); }
    }
    public void StoreQuests()
    {
        if (onStoreQuests != null)
        { onStoreQuests(); }
    }
    public void UpdateHealth()
    {
        if (onUpdateHealth != null)
        { onUpdateHealth(); }
    }

}
