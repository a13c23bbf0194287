/*
 * Holds a player asset and a runtime copy made from it in Awake, so game code changes the copy
 * while the asset keeps the starting values. resetPlayer later writes those starting values back
 * into the same copy. Because the copy is created in Awake, other components can read playerCopy
 * from their Start methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerData : MonoBehaviour
{
    public Player player;
    public Player playerCopy;
    // Start is called before the first frame update
    void Start()
    {
        

    }

    void Awake()
    {

        // The copy is a new ScriptableObject instance, so edits to playerCopy do not reach the
        // player asset.
        playerCopy = ScriptableObject.CreateInstance<Player>();
        playerCopy.xPos = player.xPos;
        playerCopy.yPos = player.yPos;
        playerCopy.unitName = player.unitName;
        playerCopy.unitID = player.unitID;
        playerCopy.unitLevel = player.unitLevel;
        playerCopy.currentHP = player.currentHP;
        playerCopy.maxHP = player.maxHP;
        playerCopy.damage = player.damage;
        playerCopy.healing = player.healing;
        playerCopy.maxResource = player.maxResource;
        playerCopy.earthResources = player.earthResources;
        playerCopy.airResources = player.airResources;
        playerCopy.fireResources = player.fireResources;
        playerCopy.waterResources = player.waterResources;
        playerCopy.currentXp = player.currentXp;
        playerCopy.xpToNextLevel = player.xpToNextLevel;
        playerCopy.defence = player.defence;
        playerCopy.elemPower = player.elemPower;
        playerCopy.speed = player.speed;
        // test the serialization worked
        JsonUtility.ToJson(playerCopy);
    }
    /// <summary>
    /// Copies the same fields as Awake into the existing instance, so references others hold to
    /// playerCopy stay valid. A field added to Player must be added both here and in Awake for it
    /// to be copied and reset.
    /// </summary>
    public void resetPlayer()
    {
        playerCopy.xPos = player.xPos;
        playerCopy.yPos = player.yPos;
        playerCopy.unitName = player.unitName;
        playerCopy.unitID = player.unitID;
        playerCopy.unitLevel = player.unitLevel;
        playerCopy.currentHP = player.currentHP;
        playerCopy.maxHP = player.maxHP;
        playerCopy.damage = player.damage;
        playerCopy.healing = player.healing;
        playerCopy.maxResource = player.maxResource;
        playerCopy.earthResources = player.earthResources;
        playerCopy.airResources = player.airResources;
        playerCopy.fireResources = player.fireResources;
        playerCopy.waterResources = player.waterResources;
        playerCopy.currentXp = player.currentXp;
        playerCopy.xpToNextLevel = player.xpToNextLevel;
        playerCopy.defence = player.defence;
        playerCopy.elemPower = player.elemPower;
        playerCopy.speed = player.speed;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
