/*
 * Runs one enemy turn as a coroutine state of the battle. It rolls what the enemy will do, then
 * works through the enemy's status effects in list order, then carries out the chosen action, and
 * last decides who moves next. The four named bosses use their own odds and can charge;
 * battleSystem.enemyCharging carries a charge from one turn into the next. Other enemies pick by
 * element and never charge. A status can end the turn early by handing over to PlayerTurn or Won.
 * Otherwise the turn adds the enemy's speed, halved by SLOW, to enemyExtraTurn and chooses between
 * Lost, another EnemyTurn or PlayerTurn.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// A State whose Start coroutine is driven by battleSystem. An extra turn builds a fresh EnemyTurn
/// rather than reusing this one, so the two fields below start over on every such turn.
/// </summary>
internal class EnemyTurn : State
{
    /// <summary>
    /// Scratch damage value shared by the self-hit, storm, plain attack and mixed-attack steps.
    /// Each step sets it just before reading it, so nothing is carried between steps.
    /// </summary>
    int calcDamage;
    /// <summary>
    /// The choice rolled at the top of Start and acted on after the status pass. A new instance
    /// starts it at ATTACK, the first enum member. The action switch then uses ATTACK whenever no
    /// roll branch assigns it, as with an element outside the four handled cases.
    /// </summary>
    Action action;
    
    /// <summary>
    /// What the enemy can do on its turn. Only the boss branches ever pick CHARGEATTACK.
    /// </summary>
    private enum Action
    {
        ATTACK,
        HEAL,
        MIXEDATTACK,
        CHARGEATTACK,
    }

    /// <summary>
    /// Only passes battleSystem to the State base; all the turn's work happens when Start runs.
    /// </summary>
    public EnemyTurn(BattleSystem battleSystem) : base(battleSystem)
    {
       
    }

    /// <summary>
    /// The whole turn as one coroutine that yields to click waits and short delays. Every path out
    /// of it calls battleSystem.SetState with the next state first, whether it leaves by yield
    /// break or by reaching the end.
    /// </summary>
    public override IEnumerator Start()
    {
        // Selects the mixed-attack pair: 0 Air-Earth, 1 Fire-Earth, 2 Water-Earth, 3 Fire-Air, 4
        // Water-Air, 5 Water-Fire. It is read only when action is MIXEDATTACK, so on other turns
        // its value does not matter.
        int attackType = 0;

        // Puts the battle UI in mode 3 for the enemy's turn. The normal hand-back at the end
        // switches it to mode 0 before PlayerTurn starts.
        battleSystem.UIChange(3);
        // Set by damage to the player and checked once at the end of the turn, where true leads to
        // Lost.
        bool playerIsDead = false;
        // Set by burn, self-hit or storm damage to the enemy. It is checked inside those cases and
        // again after each status.
        bool enemyIsDead = false;
        bool isCrit;

        // One crit roll from the enemy's luck, made once per turn. The self-hit, the plain attack
        // and both halves of a mixed attack all reuse it.
        isCrit = battleSystem.GenerateCrit(battleSystem.enemy.luck);
    
        // Copy taken before statuses run: tempSpeed may be halved for this turn only.
        int tempSpeed = battleSystem.enemy.speed;

        // Both rolls are drawn every turn, even when a charging boss ignores them and is forced to
        // attack.
        float rollValue = UnityEngine.Random.Range(0.0f, 1f); //Used to decide what the enemy will do this turn
        float mixedAttackChoice = UnityEngine.Random.Range(0.0f, 1f); //used to decide what attack mixedattack will do if chosen

        // Bosses are matched by exact unitName. Any other name falls through to the element
        // switch, even one that only differs by a letter.
        if (battleSystem.enemy.unitName == "Air Boss" || battleSystem.enemy.unitName == "Earth Boss" || battleSystem.enemy.unitName == "Fire Boss" || battleSystem.enemy.unitName == "Water Boss")
        {
            if (battleSystem.enemy.unitName == "Air Boss")
            {
                // While a charge is pending, the roll is ignored and ATTACK is forced. The action
                // switch turns that into a doubled hit and clears the flag.
                if (!battleSystem.enemyCharging)
                {
                    // Air Boss odds: below 0.6 attacks (60%), 0.6 to 0.7 charges (10%), 0.7 to
                    // 0.85 heals (15%), 0.85 and up mixes (15%). The last test uses >=, so a roll
                    // of exactly 1 still lands there.
                    if (rollValue < 0.6f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.6f && rollValue < 0.7f)
                    {
                        action = Action.CHARGEATTACK;
                    }
                    else if (rollValue >= 0.7f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        // The mixed attack is announced at roll time, ahead of the status pass
                        // below, and waits for a left-mouse click through WaitForPlayerClick.
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        // Near-thirds of mixedAttackChoice: below 0.33 gives 0 (Air-Earth), 0.33
                        // to 0.66 gives 4 (Water-Air), 0.66 and up gives 5 (Water-Fire). Example:
                        // 0.5 picks Water-Air.
                        if (mixedAttackChoice < 0.33f)
                        {
                            attackType = 0;
                        }
                        else if (mixedAttackChoice >= 0.33f && mixedAttackChoice < 0.66f)
                        {
                            attackType = 4;
                        }
                        else if (mixedAttackChoice >= 0.66f)
                        {
                            attackType = 5;
                        }
                    }
                }
                else
                {
                    action = Action.ATTACK;
                }
            }
            else if (battleSystem.enemy.unitName == "Earth Boss")
            {
                // Same charge override as the Air Boss.
                if (!battleSystem.enemyCharging)
                {
                    // Earth Boss odds: attack 50%, charge 20% (0.5 to 0.7), heal 20% (0.7 to 0.9),
                    // mixed 10% (0.9 and up).
                    if (rollValue < 0.5f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.5f && rollValue < 0.7f)
                    {
                        action = Action.CHARGEATTACK;
                    }
                    else if (rollValue >= 0.7f && rollValue < 0.9f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.9f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        // Earth Boss pairs by thirds: 2 (Water-Earth), then 0 (Air-Earth), then 4
                        // (Water-Air).
                        if (mixedAttackChoice < 0.33f)
                        {
                            attackType = 2;
                        }
                        else if (mixedAttackChoice >= 0.33f && mixedAttackChoice < 0.66f)
                        {
                            attackType = 0;
                        }
                        else if (mixedAttackChoice >= 0.66f)
                        {
                            attackType = 4;
                        }
                    }
                }
                else
                {
                    action = Action.ATTACK;
                }
            }
            else if (battleSystem.enemy.unitName == "Fire Boss")
            {
                if (!battleSystem.enemyCharging)
                {
                    // Fire Boss odds: attack 65%, charge 15% (0.65 to 0.8), heal 5% (0.8 to 0.85),
                    // mixed 15%.
                    if (rollValue < 0.65f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.65f && rollValue < 0.8f)
                    {
                        action = Action.CHARGEATTACK;
                    }
                    else if (rollValue >= 0.8f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        // Fire Boss pairs by thirds: 1 (Fire-Earth), then 3 (Fire-Air), then 4
                        // (Water-Air).
                        if (mixedAttackChoice < 0.33f)
                        {
                            attackType = 1;
                        }
                        else if (mixedAttackChoice >= 0.33f && mixedAttackChoice < 0.66f)
                        {
                            attackType = 3;
                        }
                        else if (mixedAttackChoice >= 0.66f)
                        {
                            attackType = 4;
                        }
                    }
                }
                else
                {
                    action = Action.ATTACK;
                }
            }
            else if (battleSystem.enemy.unitName == "Water Boss")
            {
                if (!battleSystem.enemyCharging)
                {
                    // Water Boss odds: attack 50%, charge 15% (0.5 to 0.65), heal 20% (0.65 to
                    // 0.85), mixed 15%.
                    if (rollValue < 0.5f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.5f && rollValue < 0.65f)
                    {
                        action = Action.CHARGEATTACK;
                    }
                    else if (rollValue >= 0.65f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        // Water Boss pairs by thirds: 5 (Water-Fire), then 4 (Water-Air), then 2
                        // (Water-Earth).
                        if (mixedAttackChoice < 0.33f)
                        {
                            attackType = 5;
                        }
                        else if (mixedAttackChoice >= 0.33f && mixedAttackChoice < 0.66f)
                        {
                            attackType = 4;
                        }
                        else if (mixedAttackChoice >= 0.66f)
                        {
                            attackType = 2;
                        }
                    }
                }
                else
                {
                    action = Action.ATTACK;
                }
            }

        }
        else
        {
            // Ordinary enemies choose by element and have no charge branch. An element outside
            // these four cases assigns nothing, so action stays at ATTACK.
            switch (battleSystem.enemy.elem)
            {
                case Enemy.ElementalType.AIR:

                    // AIR: attack 65%, heal 20% (0.65 to 0.85), mixed 15%. The mixed pair is an
                    // even split on 0.5 between 0 (Air-Earth) and 4 (Water-Air).
                    if (rollValue < 0.65f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.65f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        if (mixedAttackChoice < 0.50f)
                        {
                            attackType = 0;
                        }
                        else if (mixedAttackChoice >= 0.50f)
                        {
                            attackType = 4;
                        }
                    }

                    break;

                case Enemy.ElementalType.FIRE:

                    // FIRE: attack 75%, heal 10% (0.75 to 0.85), mixed 15%. The mixed pair splits
                    // evenly between 1 (Fire-Earth) and 3 (Fire-Air).
                    if (rollValue < 0.75f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.75f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        attackType = 1;

                        if (mixedAttackChoice < 0.50f)
                        {
                            attackType = 1;
                        }
                        else if (mixedAttackChoice >= 0.50f)
                        {
                            attackType = 3;
                        }
                    }

                    break;

                case Enemy.ElementalType.EARTH:

                    // EARTH: attack 55%, heal 30% (0.55 to 0.85), mixed 15%. The mixed pair splits
                    // evenly between 2 (Water-Earth) and 0 (Air-Earth).
                    if (rollValue < 0.55f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.55f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        attackType = 2;

                        if (mixedAttackChoice < 0.50f)
                        {
                            attackType = 2;
                        }
                        else if (mixedAttackChoice >= 0.50f)
                        {
                            attackType = 0;
                        }
                    }

                    break;

                case Enemy.ElementalType.WATER:

                    // WATER: attack 65%, heal 20% (0.65 to 0.85), mixed 15%. The mixed pair splits
                    // evenly between 4 (Water-Air) and 5 (Water-Fire).
                    if (rollValue < 0.65f)
                    {
                        action = Action.ATTACK;

                    }
                    else if (rollValue >= 0.65f && rollValue < 0.85f)
                    {
                        action = Action.HEAL;
                    }
                    else if (rollValue >= 0.85f)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Makes a mixed attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        action = Action.MIXEDATTACK;

                        attackType = 4;

                        if (mixedAttackChoice < 0.50f)
                        {
                            attackType = 4;
                        }
                        else if (mixedAttackChoice >= 0.50f)
                        {
                            attackType = 5;
                        }
                    }

                    break;
            }
        }

        // Status pass, run after the action is chosen and before it happens. A status either
        // expires, when fewer than 1 turn is left, or takes effect and counts down. Expiry removes
        // the entry, hides its icon and overlay and clears its eXAlreadyActive flag. Slots in both
        // arrays: 0 BLIND, 1 BURN, 2 RELAXED, 3 STORM, 4 SLOW, 5 DIZZY.
        for (int i = 0; i < battleSystem.enemyStatuses.Count; i++)
        {
            switch (battleSystem.enemyStatuses[i].GetEffect())
            {
                case StatusEffect.Effect.BLIND:
                    // Most statuses check expiry before counting down. One added with 3 turns acts
                    // on three enemy turns (3, 2, 1), reads 0 on the fourth and is removed then,
                    // without acting.
                    if (battleSystem.enemyStatuses[i].GetTurnsLeft() < 1)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is no longer BLIND.";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        // Removing at index i shifts the next status into slot i, so i steps back
                        // for the loop's i++ to reach it this turn.
                        battleSystem.enemyStatuses.RemoveAt(i--);

                        // Slot 0 is BLIND in both the icon and the overlay arrays.
                        battleSystem.enemyStatusIconArray[0].gameObject.SetActive(false);
                        battleSystem.enemyNameText.color = new Color(1f, 1f, 1f);
                        battleSystem.eBlindAlreadyActive = false;

                        // The end animation is triggered first. The overlay is hidden only after
                        // the 0.9-second wait, so the animation has time to play.
                        Animator tempBlindAnimator = battleSystem.enemyEffectOverlayArray[0].gameObject.GetComponent<Animator>();
                        tempBlindAnimator.SetTrigger("end");

                        yield return new WaitForSeconds(0.9f);
                        battleSystem.enemyEffectOverlayArray[0].gameObject.SetActive(false);
                        // Leaves only the switch. The loop goes on with the status that moved into
                        // slot i.
                        break;
                    }
                    else
                    {
                        // While BLIND lasts, the rest of the turn is skipped: no chosen action, no
                        // speed added to enemyExtraTurn and no extra-turn check. A pending charge
                        // therefore stays set for a later turn.
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName +" is blind and unable to attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        battleSystem.SetState(new PlayerTurn(battleSystem));
                        // The countdown happens only on this blocked path; the expiry branch above
                        // removes the entry instead.
                        battleSystem.enemyStatuses[i].DecreaseTurns();
                        yield break;
                    }
                    
                case StatusEffect.Effect.BURN:
                    // BURN expiry does the same cleanup with slot 1, then drops to the break after
                    // the else.
                    if (battleSystem.enemyStatuses[i].GetTurnsLeft() < 1)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is no longer BURNING.";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.enemyStatuses.RemoveAt(i--);

                        battleSystem.enemyStatusIconArray[1].gameObject.SetActive(false);
                        battleSystem.enemyNameText.color = new Color(1f, 1f, 1f);
                        battleSystem.eBurnAlreadyActive = false;

                        Animator tempBurnAnimator = battleSystem.enemyEffectOverlayArray[1].gameObject.GetComponent<Animator>();
                        tempBurnAnimator.SetTrigger("end");

                        yield return new WaitForSeconds(0.9f);
                        battleSystem.enemyEffectOverlayArray[1].gameObject.SetActive(false);
                    }
                    else
                    {
                        int burnDamage;

                        // Burn damage is built from half the player's damage and the player's
                        // elemental power. The third argument is true only when the enemy is
                        // EARTH. Example: player damage 25 gives a base of 12 by integer division
                        // before CalculateDamage.
                        if (battleSystem.enemy.elem == Enemy.ElementalType.EARTH)
                        {
                            burnDamage = battleSystem.CalculateDamage((battleSystem.player.damage/2), battleSystem.player.elemPower,true,false);
                        }
                        else
                        {
                            burnDamage =battleSystem.CalculateDamage((battleSystem.player.damage/2), battleSystem.player.elemPower, false, false);
                        }

                        // TakeDamage reports whether the enemy died. The HP bar is updated before
                        // the click, so the bar and the message change together.
                        enemyIsDead = battleSystem.enemy.TakeDamage(burnDamage);
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Takes " + burnDamage + " burn damage!";
                        battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        // The countdown comes before the death check, and a fatal burn then ends
                        // the turn with Won at once.
                        battleSystem.enemyStatuses[i].DecreaseTurns();

                        if (enemyIsDead)
                        {
                            battleSystem.enemy.isDefeated = true;
                            battleSystem.SetState(new Won(battleSystem));
                            yield break;
                        }
                    }
                    break;

                case StatusEffect.Effect.DIZZY:

                    // DIZZY counts down before its expiry check, unlike the others. Added with 2
                    // turns, it drops to 1 and acts on the first enemy turn, then drops to 0 and
                    // is removed on the second.
                    battleSystem.enemyStatuses[i].DecreaseTurns();

                    if (battleSystem.enemyStatuses[i].GetTurnsLeft() < 1)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Is no longer DIZZY.";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.enemyStatuses.RemoveAt(i--);

                        battleSystem.enemyStatusIconArray[5].gameObject.SetActive(false);
                        battleSystem.enemyNameText.color = new Color(1f, 1f, 1f);
                        battleSystem.eDizzyAlreadyActive = false;

                        Animator tempDizzyAnimator = battleSystem.enemyEffectOverlayArray[5].gameObject.GetComponent<Animator>();
                        tempDizzyAnimator.SetTrigger("end");

                        yield return new WaitForSeconds(0.9f);
                        battleSystem.enemyEffectOverlayArray[5].gameObject.SetActive(false);
                        break;
                    }
                    else
                    {
                        // Even odds. Below 0.5 the enemy goes on to its chosen action. Otherwise
                        // it hits itself and the turn ends without the action or the speed step.
                        float rng = UnityEngine.Random.Range(0.0f, 1.0f);

                        if (rng < 0.5f)
                        {
                            battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is DIZZY but still lands an attack!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                        else
                        {
                            battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is DIZZY and attacks itself in its confusion!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                            // The self-hit uses the enemy's own damage, its elemental power and
                            // this turn's crit roll. The result goes to TakeDamage with no
                            // AppliedDamage step.
                            calcDamage = battleSystem.CalculateDamage(battleSystem.enemy.damage, battleSystem.enemy.elemPower, isCrit);
                            enemyIsDead = battleSystem.enemy.TakeDamage(calcDamage);
                            battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                            battleSystem.dialogueText.text = battleSystem.enemy.unitName + " took " + calcDamage + " damage!";
                            battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.SetState(new PlayerTurn(battleSystem));
                            if (enemyIsDead)
                            {
                                battleSystem.enemy.isDefeated = true;
                                battleSystem.SetState(new Won(battleSystem));
                                yield break;
                            }
                            else
                            {
                                yield break;
                            }
                        }
                    }
                    break;

                case StatusEffect.Effect.SLOW:

                    // SLOW expiry uses slot 4. Resetting tempSpeed means the turn it expires adds
                    // the enemy's full speed.
                    if (battleSystem.enemyStatuses[i].GetTurnsLeft() < 1)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is are no longer SLOWED";
                        tempSpeed = battleSystem.enemy.speed;

                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.enemyStatuses.RemoveAt(i--);

                        battleSystem.enemyStatusIconArray[4].gameObject.SetActive(false);
                        battleSystem.enemyNameText.color = new Color(1f, 1f, 1f);
                        battleSystem.eSlowAlreadyActive = false;

                        Animator tempSlowAnimator = battleSystem.enemyEffectOverlayArray[4].gameObject.GetComponent<Animator>();
                        tempSlowAnimator.SetTrigger("end");

                        yield return new WaitForSeconds(0.9f);
                        battleSystem.enemyEffectOverlayArray[4].gameObject.SetActive(false);
                    }
                    else
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is SLOWED and may attack less often!";
                        // Halves only the local copy. enemy.speed is untouched, so the extra-turn
                        // cost below still uses full speed. Example: speed 30 adds 15 this turn;
                        // speed 25 adds 12 by integer division.
                        tempSpeed /= 2;

                        battleSystem.enemyStatuses[i].DecreaseTurns();
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                    }
                    break;

                case StatusEffect.Effect.STORM:
                    // STORM expiry uses slot 3.
                    if (battleSystem.enemyStatuses[i].GetTurnsLeft() < 1)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Is no longer caught in the STORM!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        battleSystem.enemyStatuses.RemoveAt(i--);

                        battleSystem.enemyStatusIconArray[3].gameObject.SetActive(false);
                        battleSystem.enemyNameText.color = new Color(1f, 1f, 1f);
                        battleSystem.eStormAlreadyActive = false;

                        Animator tempStormAnimator = battleSystem.enemyEffectOverlayArray[3].gameObject.GetComponent<Animator>();
                        tempStormAnimator.SetTrigger("end");

                        yield return new WaitForSeconds(0.9f);
                        battleSystem.enemyEffectOverlayArray[3].gameObject.SetActive(false);
                        break;
                    }
                    else
                    {
                        // A 25% chance of a lightning strike on each active turn; otherwise only a
                        // message is shown.
                        float rng = UnityEngine.Random.Range(0.0f, 1.0f);

                        if (rng < 0.25f)
                        {
                            battleSystem.dialogueText.text = battleSystem.enemy.unitName + "is struck by lighting!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                            // The strike uses the enemy's damage value with the third argument
                            // true. It goes straight to TakeDamage, with no AppliedDamage step.
                            calcDamage = battleSystem.CalculateDamage(battleSystem.enemy.damage, battleSystem.player.elemPower, true);
                            enemyIsDead = battleSystem.enemy.TakeDamage(calcDamage);

                            battleSystem.dialogueText.text = battleSystem.enemy.unitName + " took " + calcDamage + " Storm damage!";
                            battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "The Storm continues to rage overhead!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }

                        // A fatal strike ends the turn with Won before the countdown. Otherwise
                        // the status counts down.
                        if (enemyIsDead)
                        {
                            battleSystem.enemy.isDefeated = true;
                            battleSystem.SetState(new Won(battleSystem));
                            yield break;
                        }
                        else
                        {
                            battleSystem.enemyStatuses[i].DecreaseTurns();
                        }
                    }

                    break;

                case StatusEffect.Effect.RELAXED:
                    // RELAXED expiry uses slot 2 and restores defence before the click.
                    if (battleSystem.enemyStatuses[i].GetTurnsLeft() < 1)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " Is no longer RELAXED";
                        // The defence from before the status was applied, whatever the halvings since.
                        battleSystem.enemy.defence = battleSystem.enemyDefence;
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.enemyStatuses.RemoveAt(i--);

                        battleSystem.enemyStatusIconArray[2].gameObject.SetActive(false);
                        battleSystem.enemyNameText.color = new Color(1f, 1f, 1f);
                        battleSystem.eRelaxedAlreadyActive = false;


                        Animator tempRelaxedAnimator = battleSystem.enemyEffectOverlayArray[2].gameObject.GetComponent<Animator>();
                        tempRelaxedAnimator.SetTrigger("end");

                        yield return new WaitForSeconds(0.9f);
                        battleSystem.enemyEffectOverlayArray[2].gameObject.SetActive(false);
                        break;
                    }
                    else
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is RELAXED and vulnerable!";
                        // The halving is applied to the current defence each active turn, so the
                        // cut compounds. Example: defence 20 with 3 turns goes 10, 5, 2 by integer
                        // division, and expiry then sets it back.
                        battleSystem.enemy.defence = (battleSystem.enemy.defence / 2);
                        battleSystem.enemyStatuses[i].DecreaseTurns();
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                    }

                    break;


            }
            // Checked after every status, so a death ends the turn before any later status or the
            // chosen action runs.
            if (enemyIsDead)
            {
                battleSystem.enemy.isDefeated = true;
                battleSystem.SetState(new Won(battleSystem));
                yield break;
            }
        }

        switch (action)//based on what the enemy chose for this turn, update dialouge to say what the enemy did then attack/heal accordingly
        {
            // The text differs for a charged hit. AIR and EARTH take "an" because the element
            // prints by its enum name.
            case Action.ATTACK:

                if (!battleSystem.enemyCharging)
                {
                    if (battleSystem.enemy.elem == Enemy.ElementalType.AIR || battleSystem.enemy.elem == Enemy.ElementalType.EARTH)
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " uses an " + battleSystem.enemy.elem + " attack!";
                    }
                    else
                    {
                        battleSystem.dialogueText.text = battleSystem.enemy.unitName + " uses a " + battleSystem.enemy.elem + " attack!";
                    }
                }
                else
                {
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " uses an extra strong " + battleSystem.enemy.elem + " attack!";
                }
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                // A charged hit doubles the enemy's damage before CalculateDamage. Example: damage
                // 12 goes in as 24.
                if (battleSystem.enemyCharging)
                {
                    calcDamage = battleSystem.CalculateDamage((battleSystem.enemy.damage * 2), battleSystem.enemy.elemPower, isCrit);
                }
                else
                {
                    calcDamage = battleSystem.CalculateDamage(battleSystem.enemy.damage, battleSystem.enemy.elemPower, isCrit);
                }

                // AppliedDamage weighs the calculated hit against the player's defence. The player
                // loses this applied value, and the message shows it.
                int damageApplied = battleSystem.AppliedDamage(calcDamage, battleSystem.player.defence);

                // Player death from a plain attack is not handled inside this case; the
                // end-of-turn check sends it to Lost.
                playerIsDead = battleSystem.player.TakeDamage(damageApplied);
                battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                battleSystem.dialogueText.text = "You took " + damageApplied + " damage!";

                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                // Clearing the flag closes the charge cycle. CHARGEATTACK sets it, the next boss
                // turn is forced to ATTACK, the damage is doubled, and the flag is cleared here.
                if (battleSystem.enemyCharging)
                {
                    battleSystem.enemyCharging = false;
                }

                break;

            case Action.HEAL:
                battleSystem.dialogueText.text = " The corruption Regens the enemy's life!";

                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                // The heal is applied after the first click, so the bar moves as the second
                // message appears. The UI is set to mode 3 again before that message.
                battleSystem.enemy.Heal(battleSystem.enemy.healing);
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                battleSystem.UIChange(3);
                battleSystem.dialogueText.text = battleSystem.enemy.unitName + " regained " + battleSystem.enemy.healing + " HP!";

                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                break;

            case Action.CHARGEATTACK:
                battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is charging a powerful attack!";
                // Only sets the flag; no damage is dealt this turn. On the next turn the boss
                // branches see the flag and force ATTACK, which the attack case doubles.
                battleSystem.enemyCharging = true;

                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                break;

            case Action.MIXEDATTACK:

                // The enemy's damage is split into two halves by integer division, so an odd value
                // loses a point: damage 15 gives 7 and 7. Each half is calculated and weighed
                // against defence on its own, and the two are then summed for TakeDamage.
                int tempDamage1 = battleSystem.enemy.damage / 2;
                int tempDamage2 = battleSystem.enemy.damage / 2;

                // Every pair follows the same steps: damage, HP bar, click, then a status on the
                // player unless the hit was fatal. If the status is already active, every matching
                // entry has its turns reset. Otherwise a new StatusEffect is added with the case's
                // turn count, its icon is shown, the name turns red and the flag is set.
                switch (attackType)
                {
                    case 0: //Air-Earth

                        tempDamage1 = battleSystem.CalculateDamage(tempDamage1, battleSystem.enemy.elemPower, false, isCrit);
                        tempDamage2 = battleSystem.CalculateDamage(tempDamage2, battleSystem.enemy.elemPower, false, isCrit);

                        tempDamage1 = battleSystem.AppliedDamage(tempDamage1,battleSystem.player.defence);
                        tempDamage2 = battleSystem.AppliedDamage(tempDamage2,battleSystem.player.defence);

                        calcDamage = tempDamage1 + tempDamage2;

                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You took " + tempDamage1 + " Air Damage and " + tempDamage2 + " Earth damage";

                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        // On a fatal hit the status is skipped. The case still breaks out to the
                        // speed step and the end check.
                        if (playerIsDead)
                        {
                            battleSystem.SetState(new Lost(battleSystem));
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "The Air Swirls with Razor sharp rocks!";
                            // Slot 5 is DIZZY; a new DIZZY lasts 2 turns.
                            battleSystem.playerEffectOverlayArray[5].gameObject.SetActive(true);
                            battleSystem.stunSound.Play();

                            if (battleSystem.pDizzyAlreadyActive)
                            {
                                // Resetting instead of adding keeps the list from gaining a second
                                // DIZZY entry while the flag is set.
                                foreach (StatusEffect se in battleSystem.playerStatuses)
                                {
                                    if (se.GetEffect() == StatusEffect.Effect.DIZZY)
                                    {
                                        se.ResetTurns();
                                    }
                                }
                            }
                            else
                            {
                                battleSystem.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.DIZZY, 2));
                                battleSystem.playerStatusIconArray[5].gameObject.SetActive(true);

                                battleSystem.playerNameText.color = new Color(1f, 0f, 0f);
                                battleSystem.pDizzyAlreadyActive = true;
                            }

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.dialogueText.text = "You are now Dizzy!";

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                 
                        
                        break;

                    case 1: //Fire-Earth

                        tempDamage1 = battleSystem.CalculateDamage(tempDamage1, battleSystem.enemy.elemPower, false, isCrit);
                        tempDamage2 = battleSystem.CalculateDamage(tempDamage2, battleSystem.enemy.elemPower, false, isCrit);

                        tempDamage1 = battleSystem.AppliedDamage(tempDamage1, battleSystem.player.defence);
                        tempDamage2 = battleSystem.AppliedDamage(tempDamage2, battleSystem.player.defence);

                        calcDamage = tempDamage1 + tempDamage2;

                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You took " + tempDamage1 + " Fire Damage and " + tempDamage2 + " Earth damage";

                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        if (playerIsDead)
                        {
                            battleSystem.SetState(new Lost(battleSystem));
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "You are lit ablaze by scorching lava...";
                            // Slot 1 is BURN; a new BURN lasts 3 turns.
                            battleSystem.playerEffectOverlayArray[1].gameObject.SetActive(true);
                            battleSystem.burnSound.Play();

                            if (battleSystem.pBurnAlreadyActive)
                            {
                                foreach (StatusEffect se in battleSystem.playerStatuses)
                                {
                                    if (se.GetEffect() == StatusEffect.Effect.BURN)
                                    {
                                        se.ResetTurns();
                                    }
                                }
                            }
                            else
                            {
                                battleSystem.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.BURN, 3));
                                battleSystem.playerStatusIconArray[1].gameObject.SetActive(true);

                                battleSystem.playerNameText.color = new Color(1f, 0f, 0f);
                                battleSystem.pBurnAlreadyActive = true;
                            }

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.dialogueText.text = "You are now Burning!";

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }


                        break;

                    case 2: //Water-Earth

                        tempDamage1 = battleSystem.CalculateDamage(tempDamage1, battleSystem.enemy.elemPower, false, isCrit);
                        tempDamage2 = battleSystem.CalculateDamage(tempDamage2, battleSystem.enemy.elemPower, false, isCrit);

                        tempDamage1 = battleSystem.AppliedDamage(tempDamage1, battleSystem.player.defence);
                        tempDamage2 = battleSystem.AppliedDamage(tempDamage2, battleSystem.player.defence);

                        calcDamage = tempDamage1 + tempDamage2;

                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You took " + tempDamage1 + " Water Damage and " + tempDamage2 + " Earth damage";

                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        if (playerIsDead)
                        {
                            battleSystem.SetState(new Lost(battleSystem));
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "You are stuck in the mud that surrounds the area!";
                            // Slot 4 is SLOW; a new SLOW lasts 3 turns.
                            battleSystem.playerEffectOverlayArray[4].gameObject.SetActive(true);
                            battleSystem.mudSound.Play();

                            if (battleSystem.pSlowAlreadyActive)
                            {
                                foreach (StatusEffect se in battleSystem.playerStatuses)
                                {
                                    if (se.GetEffect() == StatusEffect.Effect.SLOW)
                                    {
                                        se.ResetTurns();
                                    }
                                }
                            }
                            else
                            {
                                battleSystem.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.SLOW, 3));
                                battleSystem.playerStatusIconArray[4].gameObject.SetActive(true);

                                battleSystem.playerNameText.color = new Color(1f, 0f, 0f);
                                battleSystem.pSlowAlreadyActive = true;
                            }

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.dialogueText.text = "You are now Slowed!";

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                        break;

                    case 3: //Fire-Air
                        tempDamage1 = battleSystem.CalculateDamage(tempDamage1, battleSystem.enemy.elemPower, false, isCrit);
                        tempDamage2 = battleSystem.CalculateDamage(tempDamage2, battleSystem.enemy.elemPower, false, isCrit);

                        tempDamage1 = battleSystem.AppliedDamage(tempDamage1, battleSystem.player.defence);
                        tempDamage2 = battleSystem.AppliedDamage(tempDamage2, battleSystem.player.defence);

                        calcDamage = tempDamage1 + tempDamage2;

                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You took " + tempDamage1 + " Fire Damage and " + tempDamage2 + " Air damage";

                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        if (playerIsDead)
                        {
                            battleSystem.SetState(new Lost(battleSystem));
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "The smoke in the air is impossible to see through...";
                            // Slot 0 is BLIND; a new BLIND lasts 1 turn.
                            battleSystem.playerEffectOverlayArray[0].gameObject.SetActive(true);
                            battleSystem.blindSound.Play();

                            if (battleSystem.pBlindAlreadyActive)
                            {
                                foreach (StatusEffect se in battleSystem.playerStatuses)
                                {
                                    if (se.GetEffect() == StatusEffect.Effect.BLIND)
                                    {
                                        se.ResetTurns();
                                    }
                                }
                            }
                            else
                            {
                                battleSystem.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.BLIND, 1));
                                battleSystem.playerStatusIconArray[0].gameObject.SetActive(true);

                                battleSystem.playerNameText.color = new Color(1f, 0f, 0f);
                                battleSystem.pBlindAlreadyActive = true;
                            }

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.dialogueText.text = "You are now Blinded!";

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                        break;

                    case 4: //Water-Air

                        tempDamage1 = battleSystem.CalculateDamage(tempDamage1, battleSystem.enemy.elemPower, false, isCrit);
                        tempDamage2 = battleSystem.CalculateDamage(tempDamage2, battleSystem.enemy.elemPower, false, isCrit);

                        tempDamage1 = battleSystem.AppliedDamage(tempDamage1, battleSystem.player.defence);
                        tempDamage2 = battleSystem.AppliedDamage(tempDamage2, battleSystem.player.defence);

                        calcDamage = tempDamage1 + tempDamage2;

                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You took " + tempDamage1 + " Water Damage and " + tempDamage2 + " Air damage";

                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        if (playerIsDead)
                        {
                            battleSystem.SetState(new Lost(battleSystem));
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "A storm forms over your head!";
                            // Slot 3 is STORM; a new STORM lasts 5 turns.
                            battleSystem.playerEffectOverlayArray[3].gameObject.SetActive(true);
                            battleSystem.stormSound.Play();

                            if (battleSystem.pStormAlreadyActive)
                            {
                                foreach (StatusEffect se in battleSystem.playerStatuses)
                                {
                                    if (se.GetEffect() == StatusEffect.Effect.STORM)
                                    {
                                        se.ResetTurns();
                                    }
                                }
                            }
                            else
                            {
                                battleSystem.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.STORM, 5));
                                battleSystem.playerStatusIconArray[3].gameObject.SetActive(true);

                                battleSystem.playerNameText.color = new Color(1f, 0f, 0f);
                                battleSystem.pStormAlreadyActive = true;
                            }

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.dialogueText.text = "You are now Stormed!";

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                        break;

                    case 5: //Water-Fire

                        tempDamage1 = battleSystem.CalculateDamage(tempDamage1, battleSystem.enemy.elemPower, false, isCrit);
                        tempDamage2 = battleSystem.CalculateDamage(tempDamage2, battleSystem.enemy.elemPower, false, isCrit);

                        tempDamage1 = battleSystem.AppliedDamage(tempDamage1, battleSystem.player.defence);
                        tempDamage2 = battleSystem.AppliedDamage(tempDamage2, battleSystem.player.defence);

                        calcDamage = tempDamage1 + tempDamage2;

                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You took " + tempDamage1 + " Water Damage and " + tempDamage2 + " Fire damage";

                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                        if (playerIsDead)
                        {
                            battleSystem.SetState(new Lost(battleSystem));
                        }
                        else
                        {
                            battleSystem.dialogueText.text = "The steam everywhere makes you lower your guard!";
                            // Slot 2 is RELAXED; a new RELAXED lasts 5 turns.
                            battleSystem.playerEffectOverlayArray[2].gameObject.SetActive(true);
                            battleSystem.steamSound.Play();

                            if (battleSystem.pRelaxedAlreadyActive)
                            {
                                foreach (StatusEffect se in battleSystem.playerStatuses)
                                {
                                    if (se.GetEffect() == StatusEffect.Effect.RELAXED)
                                    {
                                        se.ResetTurns();
                                    }
                                }
                            }
                            else
                            {
                                // The player's defence is saved only when RELAXED is new. A later
                                // reset therefore keeps the value from before the first RELAXED
                                // was added.
                                battleSystem.playerDefence = battleSystem.player.defence;
                                battleSystem.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.RELAXED, 5));
                                battleSystem.playerStatusIconArray[2].gameObject.SetActive(true);

                                battleSystem.playerNameText.color = new Color(1f, 0f, 0f);
                                battleSystem.pRelaxedAlreadyActive = true;
                            }

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            battleSystem.dialogueText.text = "You are now Relaxed!";

                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }
                        break;
                }
                break;

        }

        // Adds this turn's speed, halved if SLOW acted, to the meter that decides extra turns.
        // Turns ended early by BLIND, a DIZZY self-hit or a death never reach this step.
        battleSystem.enemyExtraTurn += tempSpeed;
        Debug.Log("Enemy Extraturn is now: " + battleSystem.enemyExtraTurn);

        // A player death from either attack action lands here.
        if (playerIsDead)
        {
            battleSystem.enemy.isDefeated = true;
            battleSystem.SetState(new Lost(battleSystem));

        }
        else if (battleSystem.enemyExtraTurn >= 100) // the enemy gets another turn
        {

            // Each extra turn in a row raises the cost: the meter drops by 100 plus speed times
            // the count. Example: speed 40 and meter 70 gives 110; count 1 costs 140, leaving -30.
            // A second extra turn in a row would cost 180.
            battleSystem.enemyTurnCount++;
            Debug.Log("should give enemy Extra Turn");
            battleSystem.enemyExtraTurn -= 100 + (battleSystem.enemy.speed * battleSystem.enemyTurnCount);
            battleSystem.dialogueText.text = "The enemy was faster than you and takes another turn!";
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
            battleSystem.UIChange(3);
            // A fresh EnemyTurn rolls anew. enemyTurnCount is kept, so the next extra turn costs
            // more.
            battleSystem.SetState(new EnemyTurn(battleSystem));

            yield return null;
        }
        else
        {
            battleSystem.UIChange(0);
            // Handing back to the player resets the count, so the next run of extra turns starts
            // at the base cost of 100 plus speed. The meter itself carries over, negative or not.
            battleSystem.enemyTurnCount = 0;
            battleSystem.SetState(new PlayerTurn(battleSystem));
        }
    }

}
