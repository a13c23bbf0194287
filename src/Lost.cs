using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Lost : State   //AI State Class that handles a LOST battle
{
    public Lost(BattleSystem battleSystem) : base(battleSystem)
    {
    }

    public override IEnumerator Start()
    {
        // Check to see if player is inside a totem area
        if (battleSystem.player.yPos <= -42 && battleSystem.player.xPos < 28.4f && battleSystem.player.xPos > -43.4f)
        {
            battleSystem.DisplayDialogue("You lost! Returning you to the Ruins...");    
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);   // Advance dialogue


            battleSystem.player.xPos = -26.4f;  //Update Player Object in battle system
            battleSystem.player.yPos = -139.5f;
        }
        else    // Player is in wild, outside of a totem area
        {
            battleSystem.DisplayDialogue("You lost! Returning you to the totem...");
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);


            battleSystem.player.xPos = 8f;  //Update Player Object in battle system
            battleSystem.player.yPos = -10.5f;

        }

        // Integer division: a max of 55 restores 27.
        battleSystem.player.currentHP = battleSystem.player.maxHP / 2;  //Player returns w half hp

        //Update player with Game Event
        GameEvents.current.StorePlayerDataTrigger(battleSystem.player);
        GameEvents.current.StoreInventoryTrigger(battleSystem.inventory);


        //Handle with Scene transition
        battleSystem.transitionAnim.SetTrigger("end");

        // Relies on timeScale not being 0, or the wait never ends.
        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("MainScene"); 
    }
}
