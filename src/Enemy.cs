/*
 * Enemy template asset, created from the asset menu, that extends Unit with an elemental type, a
 * defeat flag and an XP reward.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "newEnemy", menuName = "enemy")]
[System.Serializable]
public class Enemy : Unit
{
    public enum ElementalType {FIRE, EARTH, WATER, AIR};

    public ElementalType elem;

    public bool isDefeated = false;
    public int xpReward;

    void Start()
    {
        
    }


    /// <summary>
    /// Overwrites every stat in one call. Parameter order differs from field order, with ID second
    /// and xpReward after healing, so callers must follow the signature.
    /// </summary>
    public void init(string name, int ID, int level, int maxHP, int curHP, int damage, int healing, int xpReward,  ElementalType elem, int defence, int elemPower, int speed){
        this.unitName = name;
        this.unitLevel = level;
        this.maxHP = maxHP; 
        this.currentHP =  curHP;
        this.damage = damage;
        this.healing = healing;
        this.elem = elem;
        this.xpReward = xpReward;
        this.defence = defence;
        this.elemPower = elemPower;
        this.speed = speed;
        this.unitID = ID;
    }

    void Update()
    {
        
    }
}
