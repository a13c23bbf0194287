/*
 * Battle state that at once hands control to a new PlayerTurn, so the player acts again.
 */
using UnityEngine;
using System.Collections;

public class PlayerTurnRepeat : State
{
    public PlayerTurnRepeat(BattleSystem battleSystem) : base(battleSystem) { }

    public override IEnumerator Start()
    {
        battleSystem.SetState(new PlayerTurn(battleSystem));
        yield return null;
    }

}
