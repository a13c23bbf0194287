/*
 * Holds a battle unit's stats as a ScriptableObject asset. TakeDamage reports death and clamps HP
 * at zero; Heal caps HP at maxHP.
 */
using UnityEngine;


public abstract class Unit : ScriptableObject
{
    public string unitName;

    public int unitID;

    public int unitLevel;

    public int damage;
    public int healing;
    public int maxHP;

    public int currentHP;
    public float xPos;
    public float yPos;
    public int speed;
    public int elemPower;
    public int defence;
    public int luck;

    public bool TakeDamage(int damage)
    {
        currentHP -= damage;

        if (currentHP <= 0)
        {
            currentHP = 0;
            return true; //denotes dead
        }
        return false;
    }

    public void Heal(int healing)
    {
        if (currentHP < maxHP)
        {
            currentHP += healing;
        }
        // For example, currentHP 90, maxHP 100 and healing 25 gives 115, which is clamped to 100.
        if (currentHP > maxHP)
        {
            currentHP = maxHP;
        }
    }

}
