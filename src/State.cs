/*
 * Base class for battle states, each holding the BattleSystem it acts on. Every action is a
 * coroutine that by default ends at once and does nothing, so a subclass overrides only the
 * actions it handles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class State
{
    protected BattleSystem battleSystem;
    public State(BattleSystem battleSystem)
    {
        this.battleSystem = battleSystem;
    }
    public virtual IEnumerator Start() { yield break; }
    public virtual IEnumerator SetupBattle() { yield break; }

    public virtual IEnumerator PlayerAttack(bool isEffective, bool isCrit, bool isResistant = false) { yield break; }

    public virtual IEnumerator ElementalAttack() { yield break; }
    public virtual IEnumerator Heal() { yield break; }
    public virtual IEnumerator MixedAttack(int attackType, bool isCrit) { yield break; }
    public virtual IEnumerator Melee(bool isCrit) { yield break; }
    public virtual IEnumerator MixedBuff(int buffType) { yield break; }

    public virtual IEnumerator RunAway() { yield break; }
}
