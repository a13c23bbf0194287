using UnityEngine;

public class EnemyData : MonoBehaviour
{

    // This is the source enemy scriptable object we will use as a template
    public Enemy enemy;
    // This is the copy of the enemy scriptable object that can update informaion without the need to change the enemy scriptable object
    public Enemy enemyCopy;

    // Start is called before the first frame update
    void Start()
    {

    }

    void Awake()
    {
        // Done in Awake so enemyCopy exists before EnemyController.Start reads its name and level.
        enemyCopy = ScriptableObject.CreateInstance<Enemy>();
    
        // Copies the template's values into the new instance
        enemyCopy.init(enemy.unitName, enemy.unitID, enemy.unitLevel, enemy.maxHP, enemy.currentHP, enemy.damage, enemy.healing, enemy.xpReward, enemy.elem, enemy.defence, enemy.elemPower, enemy.speed);

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
