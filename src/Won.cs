/*
 * Runs the battle victory sequence. It shows the win dialogue and rewards, grants XP, waits for a
 * left click and grants resources. It then passes the player, defeated enemy and inventory to
 * GameEvents, plays the exit transition and loads MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

class Won : State
{
    public Won(BattleSystem battleSystem) : base(battleSystem) { }

    public override IEnumerator Start()
    {
        battleSystem.DisplayDialogue("You are victorious!");
        battleSystem.UIChange(3);
        battleSystem.rewardsText.gameObject.SetActive(true);
        battleSystem.rewardsText.text = ($"Earned {battleSystem.enemy.xpReward} XP\nEarned 5 {battleSystem.eType} resources");
        battleSystem.player.GainXp(battleSystem.enemy.xpReward);
        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        battleSystem.EarnResources();
        Debug.Log("Gained Xp: " + battleSystem.enemy.xpReward);

        GameEvents.current.StorePlayerDataTrigger(battleSystem.player);
        GameEvents.current.StoreDefeatedEnemyTrigger(battleSystem.enemy);
        GameEvents.current.StoreInventoryTrigger(battleSystem.inventory);
        battleSystem.transitionAnim.SetTrigger("end");
        // Gives the end transition two seconds to play before the scene is replaced.
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("MainScene");
    }


}
