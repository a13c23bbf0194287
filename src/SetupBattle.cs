/*
 * Opening battle state: it shows the enemy's challenge line, fills both HUDs and waits for a left
 * click. It then gives the first turn to the enemy if it is one of the four bosses and to the
 * player otherwise.
 */
using UnityEngine;
using System.Collections;

public class SetupBattle : State
{
    public SetupBattle(BattleSystem battleSystem) : base(battleSystem) { }

    public override IEnumerator Start()
    {
        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " picks a fight.";
        battleSystem.playerHUD.setHUD(battleSystem.player);
        battleSystem.playerHUD.setXP(battleSystem.player);
        battleSystem.enemyHUD.setHUD(battleSystem.enemy);
        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        // Bosses are recognized only by exact unitName.
        if(battleSystem.enemy.unitName == "Air Boss" || battleSystem.enemy.unitName == "Earth Boss" || battleSystem.enemy.unitName == "Fire Boss" || battleSystem.enemy.unitName == "Water Boss")
        {
            battleSystem.UIChange(3);
            battleSystem.SetState(new EnemyTurn(battleSystem));
        } else 
        {
            battleSystem.UIChange(0);
            battleSystem.SetState(new PlayerTurn(battleSystem));
        }
    }

}
