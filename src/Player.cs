using System;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "newPlayer", menuName = "player")]
[System.Serializable]
public class Player : Unit
{
    /// <summary>
    /// Script for Generating a player unit
    /// </summary>
    
    public int earthResources;
    public int airResources;
    public int fireResources;
    public int waterResources;
    public int maxResource;
    public int xpToNextLevel;
    public int currentXp;

    /// <summary>
    /// Levels up at most once per call; a gain worth two levels leaves currentXp at or above the
    /// new threshold until the next call.
    /// </summary>
    public void GainXp(int amount)
    {
        /// <summary>
        /// adds xp to the amount the player has, and levels up if they have enough to do so
        /// </summary>

        this.currentXp += amount;
        if (this.currentXp >= this.xpToNextLevel)
        {
            // With xpToNextLevel 100 and currentXp 130, remainder is 30; the final value depends
            // on what LevelUpPlayerTrigger does to currentXp first.
            int remainder = this.currentXp - this.xpToNextLevel;
            GameEvents.current.LevelUpPlayerTrigger(this);
            this.currentXp += remainder;
        }
    }

    void Update()
    {
        
    }
}
