/*
 * Runs the player's side of a turn-based fight as a State of the shared battleSystem, as
 * coroutines that pause on mouse clicks. Start goes through battleSystem.playerStatuses and
 * resolves each entry. A status may deal damage, skip the turn or weaken a stat, and an expired
 * one is removed with its icon and overlay before the player is prompted. The actions Melee,
 * PlayerAttack, MixedAttack and Heal change HP through battleSystem's damage helpers, set
 * hasUsedAction and add this turn's speed to playerExtraTurn. SetState then hands control to Won,
 * a new PlayerTurn or EnemyTurn. tempSpeed carries state from Start's status pass to whichever
 * action follows, and RunAway leaves the battle by storing data through GameEvents.current and
 * loading MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/*
 * This is the main state of the game (the fight), it holds most actions that a player can take before handing the turn
 * to the enemy through the parent BattleSystem.
 *
 * List of PlayerActions (ordered by state function names):
 *
 * Start(); Checks any statuses the Player is currently under before letting the player choose an action.
 * BLIND: the player can't act this turn, the enemy gets the turn.
 * BURN: a small amount of damage based on the enemy's damage and Elemental Power is dealt to the player's HP.
 * DIZZY: a coin is flipped; on a loss the player hits themselves and the turn goes to the enemy.
 * SLOW: the player's speed is halved, so extra turns are gained less often.
 * STORM: a 1 in 4 chance of being struck by lightning, dealing damage based on the enemy's Elemental Power.
 * RELAXED: the player's defence is halved for the turn's duration.
 * A status whose turns ran out is removed with its icon and overlay. If the player dies, the battle is Lost.
 *
 * Melee() handles a player choosing to punch the enemy, using a third of their damage and calculating crit.
 *
 * MixedAttack() splits the player's damage in two halves for the two elements of the mixed attack; the
 * enemy's element decides which half is effective or weakened in CalculateDamage(). Each mixed attack puts
 * a status on the enemy (Dizzy, Burn, Slow, Blind, Storm or Relaxed).
 *
 * PlayerAttack() handles regular elemental attacks, with effectiveness, resistance and crit.
 *
 * Heal() restores the player's healing stat of HP.
 *
 * After each action the player's speed adds to playerExtraTurn, which may grant another turn.
 *
 * RunAway() handles the players decision to leave the battle, moving the player back to safer locations.
 */

public class PlayerTurn:State {

    /// <summary>
    /// Scratch slot for the latest damage figure. The status branches and the attack actions each
    /// overwrite it before reading it, so nothing from one use feeds the next.
    /// </summary>
    private int calcDamage;
    /// <summary>
    /// Speed counted toward an extra turn for this turn only. Start resets it from player.speed and
    /// a SLOW status halves it. Every action adds it to playerExtraTurn and also uses it to scale
    /// the cost of an extra turn.
    /// </summary>
    private int tempSpeed;
    /// <summary>
    /// The battleSystem passed here is kept by the base State and is this state's only route to the
    /// units, HUD, dialogue text and status lists.
    /// </summary>
    public PlayerTurn(BattleSystem battleSystem):base(battleSystem) { }


    /// <summary>
    /// Resolves the player's statuses in list order. Each branch either expires its status or
    /// applies the effect and spends one of its turns. A status at zero turns left only gets
    /// removed: one with 2 turns acts on this Start (down to 1) and on the next (down to 0), and is
    /// removed on the third. BLIND, a lost DIZZY roll or a death ends the coroutine early, so
    /// statuses further down the list are not processed this turn.
    /// </summary>
    public override IEnumerator Start() {
        bool playerIsDead = false;
        // Reset at the top of every turn so a SLOW halving from an earlier turn does not carry
        // over; within the loop only the SLOW branch changes it.
        tempSpeed = battleSystem.player.speed;

        // UIChange(3) holds while statuses resolve, and UIChange(0) comes only after the loop is
        // left, so the action choice appears only once every status has been handled.
        battleSystem.UIChange(3);
        for ( int i = 0; i < battleSystem.playerStatuses.Count; i++ ) {
            Debug.Log("Looping");
            // In every branch the icon and overlay arrays share one index per effect: 0 BLIND, 1
            // BURN, 2 RELAXED, 3 STORM, 4 SLOW, 5 DIZZY. Clearing the matching p...AlreadyActive
            // flag on expiry mirrors how MixedAttack uses the e...AlreadyActive flags to choose
            // between adding a new entry and refreshing an existing one.
            switch ( battleSystem.playerStatuses[i].GetEffect() ) {
                case StatusEffect.Effect.BLIND:
                    if ( battleSystem.playerStatuses[i].GetTurnsLeft() < 1 ) {
                        battleSystem.dialogueText.text = "You are no longer BLIND.";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        // The next status shifts into slot i, so i steps back for the loop to reach it.
                        battleSystem.playerStatuses.RemoveAt(i--);
                        battleSystem.playerStatusIconArray[0].gameObject.SetActive(false);
                        battleSystem.playerNameText.color = new Color(1, 1, 1);
                        battleSystem.pBlindAlreadyActive = false;
                        // The "end" trigger starts the overlay's closing animation, and the 0.9
                        // second wait lets it play before the object is switched off.
                        battleSystem.playerEffectOverlayArray[0].gameObject.GetComponent<Animator>().SetTrigger("end");
                        yield return new WaitForSeconds(0.9f);
                        battleSystem.playerEffectOverlayArray[0].gameObject.SetActive(false);
                        Debug.Log("End of blind");
                    } else {
                        // The turn is spent before control is handed over, so a BLIND with 1 turn
                        // left blocks this turn and is removed at the start of the next player
                        // turn.
                        battleSystem.playerStatuses[i].DecreaseTurns();
                        battleSystem.dialogueText.text = " You are blind and unable to attack!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        //Cancel the Player Turn (by giving the Enemy the next turn) because of Blind
                        battleSystem.SetState(new EnemyTurn(battleSystem));
                        battleSystem.UIChange(3);
                        // Leaving here skips both the remaining statuses and the action prompt at
                        // the end of Start.
                        yield break;
                    }
                break;
                case StatusEffect.Effect.BURN:
                    if ( playerIsDead ) { battleSystem.SetState(new Lost(battleSystem)); } else
                if ( battleSystem.playerStatuses[i].GetTurnsLeft() < 1 ) {
                        battleSystem.dialogueText.text = "You are no longer BURNING.";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.playerStatuses.RemoveAt(i--);
                        battleSystem.playerStatusIconArray[1].gameObject.SetActive(false);
                        battleSystem.playerNameText.color = new Color(1, 1, 1);
                        battleSystem.pBurnAlreadyActive = false;

                        battleSystem.playerEffectOverlayArray[1].gameObject.GetComponent<Animator>().SetTrigger("end");
                        yield return new WaitForSeconds(0.9f);
                        battleSystem.playerEffectOverlayArray[1].gameObject.SetActive(false);
                    } else {
                        // Burn starts from half the enemy's damage stat with the enemy's elemental
                        // power and both flags false; for an enemy with damage 20, CalculateDamage
                        // receives 10. No AppliedDamage step against the player's defence is made
                        // before TakeDamage.
                        calcDamage = battleSystem.CalculateDamage(battleSystem.enemy.damage / 2, battleSystem.enemy.elemPower, false, false);
                        // TakeDamage returns whether this hit killed the player. The check after
                        // the switch reads that flag, sets Lost and stops the loop.
                        playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                        battleSystem.dialogueText.text = "You take " + calcDamage + " burn damage!";
                        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.playerStatuses[i].DecreaseTurns();
                    }

                    break;
                case StatusEffect.Effect.DIZZY:
                    if ( battleSystem.playerStatuses[i].GetTurnsLeft() < 1 ) {
                        battleSystem.dialogueText.text = "You are no longer DIZZY.";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.playerStatuses.RemoveAt(i--);
                        battleSystem.playerStatusIconArray[5].gameObject.SetActive(false);
                        battleSystem.playerNameText.color = new Color(1, 1, 1);
                        battleSystem.pDizzyAlreadyActive = false;

                        battleSystem.playerEffectOverlayArray[5].gameObject.GetComponent<Animator>().SetTrigger("end");
                        yield return new WaitForSeconds(0.9f);
                        battleSystem.playerEffectOverlayArray[5].gameObject.SetActive(false);
                    } else {
                        // Random.Range with two floats returns a value between 0 and 1, so this is
                        // an even coin: below 0.5 the player keeps the turn, otherwise they hit
                        // themselves.
                        float chance = UnityEngine.Random.Range(0.0f,1.0f);

                        // The turn is spent before the roll, so both outcomes use it up.
                        battleSystem.playerStatuses[i].DecreaseTurns();

                        if ( chance < 0.5f ) {
                            battleSystem.dialogueText.text = " You are DIZZY but can still act!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        } else {
                            battleSystem.dialogueText.text = " You are DIZZY and attack yourself in the confusion!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            // The self-hit uses the player's own damage and elemental power
                            // through the three-argument CalculateDamage with false, and goes to
                            // TakeDamage without AppliedDamage.
                            calcDamage = battleSystem.CalculateDamage(battleSystem.player.damage, battleSystem.player.elemPower, false);
                            playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                            battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                            battleSystem.dialogueText.text = "You  took " + calcDamage + " damage!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                            // Both paths stop the coroutine here, with Lost on death and EnemyTurn
                            // otherwise, so the player gets no action after hitting themselves.
                            if ( playerIsDead ) {
                                battleSystem.SetState(new Lost(battleSystem));
                                yield break;
                            } else {
                                //Cancel the Player Turn (by giving the Enemy the next turn)
                                battleSystem.SetState(new EnemyTurn(battleSystem));
                                battleSystem.UIChange(3);
                                yield break;
                            }

                        }

                    }
                    break;
                case StatusEffect.Effect.SLOW:
                    if ( battleSystem.playerStatuses[i].GetTurnsLeft() < 1 ) {
                        battleSystem.dialogueText.text = " You are no longer SLOWED";
                        tempSpeed = battleSystem.player.speed;
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.playerStatuses.RemoveAt(i--);
                        battleSystem.playerStatusIconArray[4].gameObject.SetActive(false);
                        battleSystem.playerNameText.color = new Color(1, 1, 1);
                        battleSystem.pSlowAlreadyActive = false;


                        battleSystem.playerEffectOverlayArray[4].gameObject.GetComponent<Animator>().SetTrigger("end");
                        yield return new WaitForSeconds(0.9f);
                        battleSystem.playerEffectOverlayArray[4].gameObject.SetActive(false);
                    } else {
                        //Halves the speed gained towards an extra turn
                        battleSystem.dialogueText.text = " You are SLOWED and may attack less often!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        // Integer halving rounds down: a speed of 25 adds only 12 toward
                        // playerExtraTurn after this turn's action.
                        tempSpeed = (tempSpeed / 2);
                        battleSystem.playerStatuses[i].DecreaseTurns();


                    }
                    break;
                case StatusEffect.Effect.STORM:
                    if ( battleSystem.playerStatuses[i].GetTurnsLeft() < 1 ) {
                        battleSystem.dialogueText.text = " You are no longer caught in the STORM!";
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.playerStatuses.RemoveAt(i--);
                        battleSystem.playerStatusIconArray[3].gameObject.SetActive(false);
                        battleSystem.playerNameText.color = new Color(1, 1, 1);
                        battleSystem.pStormAlreadyActive = false;


                        battleSystem.playerEffectOverlayArray[3].gameObject.GetComponent<Animator>().SetTrigger("end");
                        yield return new WaitForSeconds(0.9f);
                        battleSystem.playerEffectOverlayArray[3].gameObject.SetActive(false);
                    } else {
                        // Same kind of roll as DIZZY, but lightning strikes only below 0.25, one
                        // chance in four.
                        float chance = UnityEngine.Random.Range(0.0f,1.0f);

                        // Spent before the roll, so the storm counts down whether or not lightning
                        // strikes.
                        battleSystem.playerStatuses[i].DecreaseTurns();

                        if ( chance < 0.25f ) {
                            battleSystem.dialogueText.text = " You got struck by lighting!";
                            battleSystem.struckSound.Play();
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                            // Storm damage uses the enemy's full damage stat and elemental power
                            // with true as the third argument of the three-argument
                            // CalculateDamage, and goes to TakeDamage directly.
                            calcDamage = battleSystem.CalculateDamage(battleSystem.enemy.damage, battleSystem.enemy.elemPower, true);
                            playerIsDead = battleSystem.player.TakeDamage(calcDamage);
                            battleSystem.dialogueText.text = " You took " + calcDamage + " Storm damage!";
                            battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        } else {
                            battleSystem.dialogueText.text = "The Storm continues to rage over your head!";
                            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        }

                        // Lost is set once, and the turn ends here.
                        if ( playerIsDead ) {
                            battleSystem.SetState(new Lost(battleSystem));
                            yield break;
                        }
                    }
                    break;
                case StatusEffect.Effect.RELAXED:
                    // Expiry restores defence from playerDefence, which this state reads but never
                    // writes. That value must already hold the pre-status defence when this branch
                    // runs.
                    if ( battleSystem.playerStatuses[i].GetTurnsLeft() < 1 ) {
                        battleSystem.dialogueText.text = " You are no longer RELAXED";
                        // The defence from before the status was applied, whatever the halvings since.
                        battleSystem.player.defence = battleSystem.playerDefence;
                        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                        battleSystem.playerStatuses.RemoveAt(i--);
                        battleSystem.playerStatusIconArray[2].gameObject.SetActive(false);
                        battleSystem.playerNameText.color = new Color(1, 1, 1);
                        battleSystem.pRelaxedAlreadyActive = false;

                        battleSystem.playerEffectOverlayArray[2].gameObject.GetComponent<Animator>().SetTrigger("end");
                        yield return new WaitForSeconds(0.9f);
                        battleSystem.playerEffectOverlayArray[2].gameObject.SetActive(false);
                    } else {
                        // With defence 10, the first RELAXED pass leaves 5 and the next leaves 2
                        // under integer division; expiry then copies playerDefence back over it.
                        battleSystem.dialogueText.text = "You are RELAXED and vulnerable!";
                        // The halving is written into player.defence itself, not into a temporary
                        // copy. Repeated halvings stack until the expiry branch writes back
                        // playerDefence.
                        battleSystem.player.defence = (battleSystem.player.defence / 2);
                        battleSystem.playerStatuses[i].DecreaseTurns();

                    }
                    break;
            }//End switch

            if ( playerIsDead ) {
                battleSystem.SetState(new Lost(battleSystem)); //Check again because chance to be killed in Return points of Status-If statements
                yield break;
            }
        }//End For

        Debug.Log("Left status loop");
        // Reached only after a full pass with no early exit. The prompt then waits for one of the
        // action methods below to be called.
        battleSystem.UIChange(0);
        battleSystem.dialogueText.text = "What will you do?";
    }//End Start


    /// <summary>
    /// Punches for a third of the player's damage by integer division; damage 31 gives 10. That
    /// figure goes through CalculateDamage with an elemental power of zero and the crit flag, then
    /// through AppliedDamage against enemy defence. The caller decides the crit, and this method
    /// only announces it and forwards the flag.
    /// </summary>
    public override IEnumerator Melee(bool isCrit) {
        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

        if ( isCrit ) {

            battleSystem.dialogueText.text = "Your punch Crits!";
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        }

        int punchDamage = battleSystem.player.damage / 3;

        punchDamage = battleSystem.CalculateDamage(punchDamage, 0, isCrit);
        // The figure shown and passed to TakeDamage is the one left after AppliedDamage, not the
        // CalculateDamage result.
        int ActualAppliedDamage = battleSystem.AppliedDamage(punchDamage, battleSystem.enemy.defence);
        // Damage the enemy
        bool isDead = battleSystem.enemy.TakeDamage(ActualAppliedDamage);

        battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + ActualAppliedDamage + " damage!";

        // hasUsedAction is set before the HUD update and the click, so it is already true while
        // the damage message is on screen.
        battleSystem.hasUsedAction = true;
        battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        // Every finished action adds tempSpeed, so a SLOWed turn contributes half its speed.
        battleSystem.playerExtraTurn = battleSystem.playerExtraTurn + tempSpeed;
        Debug.Log("player Extraturn is now: " + battleSystem.playerExtraTurn);
        if ( isDead ) {
            battleSystem.enemy.isDefeated = true;
            // Ends the battle with victory
            battleSystem.SetState(new Won(battleSystem));
        } else {
            // Extra-turn rule, repeated in every action. With tempSpeed 60 and playerExtraTurn 50,
            // this action makes it 110, which is at least 100, so playerTurnCount becomes 1 and
            // playerExtraTurn becomes 110 − (100 + 60×1) = −50. The next action brings it to 10,
            // below 100, so the count resets to 0 and the enemy moves. Each back-to-back extra
            // turn subtracts 100 plus tempSpeed times the streak, so chains shrink.
            if ( battleSystem.playerExtraTurn >= 100 ) {
                battleSystem.playerTurnCount++;//1st time increase
                Debug.Log("should give player Extra Turn");
                battleSystem.playerExtraTurn = (battleSystem.playerExtraTurn - (100 + (tempSpeed * battleSystem.playerTurnCount)));
                battleSystem.dialogueText.text = "Your speed grants you another turn!";
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                battleSystem.UIChange(0);
                // A new PlayerTurn object is set, with its own calcDamage and tempSpeed fields,
                // rather than reusing this one for the extra turn.
                battleSystem.SetState(new PlayerTurn(battleSystem));
                yield break;//break out of current action as we don't want the enemy to react yet

            } else {
                // Resetting the streak means the next extra turn is priced again at 100 plus one
                // tempSpeed.
                battleSystem.playerTurnCount = 0;
                // Run the enemy turn
                battleSystem.SetState(new EnemyTurn(battleSystem));
            }
        }
    }


    /// <summary>
    /// The caller decides all three flags. The messages come in the order crit, effective,
    /// resistant, each needing a click, followed by one more click before any damage is worked out.
    /// CalculateDamage takes effectiveness and crit, and resistance is applied afterwards by
    /// halving.
    /// </summary>
    public override IEnumerator PlayerAttack(bool isEffective, bool isCrit, bool isResistant) {

        if ( isCrit ) {

            battleSystem.dialogueText.text = "Your attack Crits!";
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        }

        if ( isEffective ) {
            battleSystem.dialogueText.text = "That attack was Effective against the " + battleSystem.enemyTypeString + " Enemy.";
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        }

        if ( isResistant ) {
            battleSystem.dialogueText.text = "The " + battleSystem.enemyTypeString + " Enemy was resistant to that attack.";
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        }

        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

        calcDamage = battleSystem.CalculateDamage(battleSystem.player.damage, battleSystem.player.elemPower, isEffective, isCrit);

        // Halving comes after CalculateDamage and before defence: 31 becomes 15, and AppliedDamage
        // then works on 15. If effective and resistant are both true, both apply.
        if ( isResistant ) { calcDamage = (calcDamage / 2); }

        int ActualAppliedDamage = battleSystem.AppliedDamage(calcDamage, battleSystem.enemy.defence);

        // Damage the enemy
        bool isDead = battleSystem.enemy.TakeDamage(ActualAppliedDamage);

        // The number shown is the post-defence amount that was passed to TakeDamage.
        battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + ActualAppliedDamage + " damage!";

        battleSystem.hasUsedAction = true;
        battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        battleSystem.playerExtraTurn = battleSystem.playerExtraTurn + tempSpeed;
        Debug.Log("player Extraturn is now: " + battleSystem.playerExtraTurn);
        if ( isDead ) {
            battleSystem.enemy.isDefeated = true;
            // Ends the battle with victory
            battleSystem.SetState(new Won(battleSystem));
        } else {
            // Same extra-turn rule and arithmetic as in Melee.
            if ( battleSystem.playerExtraTurn >= 100 ) {

                battleSystem.playerTurnCount++;//1st time increase
                Debug.Log("should give player Extra Turn");
                battleSystem.playerExtraTurn = (battleSystem.playerExtraTurn - (100 + (tempSpeed * battleSystem.playerTurnCount)));
                battleSystem.dialogueText.text = "Your speed grants you another turn!";
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                battleSystem.UIChange(0);
                battleSystem.SetState(new PlayerTurn(battleSystem));
                yield break;//break out of current action as we don't want the enemy to react yet

            } else {
                battleSystem.playerTurnCount = 0;
                // Run the enemy turn
                battleSystem.SetState(new EnemyTurn(battleSystem));
            }
        }
    }//End Attack





    /// <summary>
    /// attackType picks one of six element pairs, 0 to 5. Each case works out two damage halves,
    /// applies them to the enemy and, if the enemy survives, adds or refreshes one enemy status.
    /// Any other value matches no case, so no damage or status is dealt, but the action is still
    /// marked used and speed is still added.
    /// </summary>
    public override IEnumerator MixedAttack(int attackType, bool isCrit) {

        bool isDead = false;
        int fullDamage = 0;
        int firstMixDamage, secondMixDamage;

        /* The player's damage is split in two halves, one for each element of the mixed attack.
         * The First and Second Mixed Damages are calced based on the category of Attack Type
         * (Mist, Steam etc) and the enemy's element in CalculateDamage();
         * 
         * Then both halves are applied against defence and added up as the final damage.
         * This state waits for user input on the end to denote the end of the attack mechanism.
         * The player's turn is closed at the end of MixedAttack() and a decision is then made to
         * move to the EnemyTurn if the player's turn is over.
         */

        fullDamage = battleSystem.player.damage;

        // Both halves use integer division, so an odd damage stat loses a point: 25 splits into 12
        // and 12.
        firstMixDamage = (fullDamage / 2);
        secondMixDamage = fullDamage / 2;

        // In every case each half is, by enemy element, effective (true third argument, crit
        // passed), neutral (false, crit passed) or weakened (both flags false and the result
        // halved, so a weakened half never crits). If the enemy's element matches none of the four
        // checks, both halves keep raw damage/2 and go straight to AppliedDamage.
        switch ( attackType ) {
            case 0://Air2+Earth

                Debug.Log("Damage from attack thing: " + fullDamage);

                // Air and Earth: the Air half is effective against WATER and the Earth half
                // against AIR; Earth is weakened against FIRE and Air against EARTH.
                if ( battleSystem.enemy.elem == Enemy.ElementalType.WATER ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, true, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.FIRE ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, false) / 2;
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.EARTH ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, false) / 2;
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.AIR ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, true, isCrit);
                }

                // Defence is applied to each half separately, so AppliedDamage runs twice and
                // enemy defence counts against both halves before they are summed.
                firstMixDamage = battleSystem.AppliedDamage(firstMixDamage, battleSystem.enemy.defence);
                secondMixDamage = battleSystem.AppliedDamage(secondMixDamage, battleSystem.enemy.defence);
                calcDamage = firstMixDamage + secondMixDamage;

                // Damage the enemy
                isDead = battleSystem.enemy.TakeDamage(calcDamage);

                // The message shows the two post-defence halves, whose sum is what TakeDamage
                // received.
                battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + firstMixDamage + " Air Damage and " + secondMixDamage + " Earth damage";
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                // Won is set before the status step, so a killed enemy gets no Dizzy. Unlike cases
                // 1 to 5, this case has no two-second wait before Won.
                if ( isDead ) {
                    battleSystem.enemy.isDefeated = true;
                    // Ends the battle with victory
                    battleSystem.SetState(new Won(battleSystem));

                } else {
                    battleSystem.dialogueText.text = "The Air Swirls with Razor sharp rocks!";
                    
                    // The overlay and sound play on every hit, including when an already active
                    // status is only refreshed.
                    battleSystem.enemyEffectOverlayArray[5].gameObject.SetActive(true);
                    battleSystem.stunSound.Play();
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                    // eDizzyAlreadyActive keeps a single DIZZY entry: a repeat hit calls
                    // ResetTurns on the existing entry instead of adding a second. The foreach
                    // only reads the list, which stays unchanged while it is enumerated.
                    if ( battleSystem.eDizzyAlreadyActive ) {
                        foreach ( StatusEffect status in battleSystem.enemyStatuses ) {
                            if ( status.GetEffect() == StatusEffect.Effect.DIZZY ) {
                                status.ResetTurns();
                            }
                        }

                    } else {

                        // A fresh DIZZY lasts 2 turns. The enemy's name turns red, as the player's
                        // name is set back to white when a player status expires.
                        battleSystem.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.DIZZY, 2));
                        battleSystem.enemyStatusIconArray[5].gameObject.SetActive(true);
                        battleSystem.enemyNameText.color = new Color(1, 0, 0);
                        battleSystem.eDizzyAlreadyActive = true;

                    }

                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is now Dizzy!";
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                }
                break;
            case 1://Earth2+Fire

                // Earth and Fire: the Earth half is effective against AIR and the Fire half
                // against EARTH; Fire is weakened against WATER and Earth against FIRE.
                if ( battleSystem.enemy.elem == Enemy.ElementalType.WATER ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, false) / 2;
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.FIRE ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, false) / 2;
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.EARTH ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, true, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.AIR ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, true, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                }

                firstMixDamage = battleSystem.AppliedDamage(firstMixDamage, battleSystem.enemy.defence);
                secondMixDamage = battleSystem.AppliedDamage(secondMixDamage, battleSystem.enemy.defence);
                calcDamage = firstMixDamage + secondMixDamage;
                // Damage the enemy
                isDead = battleSystem.enemy.TakeDamage(calcDamage);

                battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + firstMixDamage + " Earth damage and " + secondMixDamage + " Fire Damage";
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                if ( isDead ) {
                    // The two-second wait sits between the damage click and the switch to Won.
                    yield return new WaitForSeconds(2f);
                    battleSystem.enemy.isDefeated = true;
                    // Ends the battle with victory
                    battleSystem.SetState(new Won(battleSystem));


                } else {
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is lit ablaze by scorching lava...";
                    battleSystem.enemyEffectOverlayArray[1].gameObject.SetActive(true);
                    battleSystem.burnSound.Play();

                    // Same add-or-refresh rule through eBurnAlreadyActive, and a new BURN lasts 3
                    // turns. Here the status is in place before the click, whereas cases 0 and 2
                    // wait for the click first.
                    if ( battleSystem.eBurnAlreadyActive ) {
                        Debug.Log("Burn already Active, reseting turns");
                        foreach ( StatusEffect status in battleSystem.enemyStatuses ) {

                            if ( status.GetEffect() == StatusEffect.Effect.BURN ) {
                                status.ResetTurns();
                            }

                        }


                    } else {
                        Debug.Log("Applying burn");
                        battleSystem.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.BURN, 3));
                        battleSystem.enemyStatusIconArray[1].gameObject.SetActive(true);
                        battleSystem.enemyNameText.color = new Color(1, 0, 0);
                        battleSystem.eBurnAlreadyActive = true;
                    }
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is now BURNING!";
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                }

                break;
            case 2://Water2+Earth

                // Water and Earth: against WATER and EARTH both halves are neutral. Against FIRE
                // the Water half is effective and Earth weakened, and against AIR Water is
                // weakened and Earth effective.
                if ( battleSystem.enemy.elem == Enemy.ElementalType.WATER ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.FIRE ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, true, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, false) / 2;
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.EARTH ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.AIR ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, false) / 2;
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, true, isCrit);
                }

                firstMixDamage = battleSystem.AppliedDamage(firstMixDamage, battleSystem.enemy.defence);
                secondMixDamage = battleSystem.AppliedDamage(secondMixDamage, battleSystem.enemy.defence);
                calcDamage = firstMixDamage + secondMixDamage;
                // Damage the enemy
                isDead = battleSystem.enemy.TakeDamage(calcDamage);

                battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + firstMixDamage + " Water damage and " + secondMixDamage + " Earth Damage";
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);


                if ( isDead ) {
                    yield return new WaitForSeconds(2f);
                    battleSystem.enemy.isDefeated = true;
                    // Ends the battle with victory
                    battleSystem.SetState(new Won(battleSystem));

                } else {
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is stuck in the mud that surrounds the area...";
                    battleSystem.enemyEffectOverlayArray[4].gameObject.SetActive(true);
                    battleSystem.mudSound.Play();
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                    // Add-or-refresh through eSlowAlreadyActive; a new SLOW lasts 3 turns.
                    if ( battleSystem.eSlowAlreadyActive ) {
                        foreach ( StatusEffect status in battleSystem.enemyStatuses ) {
                            if ( status.GetEffect() == StatusEffect.Effect.SLOW ) {
                                status.ResetTurns();
                            }
                        }

                    } else {
                        battleSystem.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.SLOW, 3));
                        battleSystem.enemyStatusIconArray[4].gameObject.SetActive(true);
                        battleSystem.enemyNameText.color = new Color(1, 0, 0);
                        battleSystem.eSlowAlreadyActive = true;

                    }

                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is now slowed!";
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                }
                break;
            case 3://Air2+fire

                // Air and Fire: against WATER the Air half is effective and Fire weakened, and
                // against EARTH Air is weakened and Fire effective. Against FIRE and AIR both
                // halves are neutral.
                if ( battleSystem.enemy.elem == Enemy.ElementalType.WATER ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, true, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, false) / 2;
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.FIRE ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.EARTH ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, false) / 2;
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, true, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.AIR ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                }

                firstMixDamage = battleSystem.AppliedDamage(firstMixDamage, battleSystem.enemy.defence);
                secondMixDamage = battleSystem.AppliedDamage(secondMixDamage, battleSystem.enemy.defence);
                calcDamage = firstMixDamage + secondMixDamage;
                // Damage the enemy
                isDead = battleSystem.enemy.TakeDamage(calcDamage);

                battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + firstMixDamage + " Air damage and " + secondMixDamage + " Fire Damage";
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);


                if ( isDead ) {
                    yield return new WaitForSeconds(2f);
                    battleSystem.enemy.isDefeated = true;
                    // Ends the battle with victory
                    battleSystem.SetState(new Won(battleSystem));

                } else {
                    battleSystem.dialogueText.text = "The smoke in the air is impossible to see through...";
                    battleSystem.enemyEffectOverlayArray[0].gameObject.SetActive(true);
                    battleSystem.blindSound.Play();

                    if ( battleSystem.eBlindAlreadyActive ) {
                        foreach ( StatusEffect status in battleSystem.enemyStatuses ) {
                            if ( status.GetEffect() == StatusEffect.Effect.BLIND ) {
                                status.ResetTurns();
                            }
                        }

                    } else {
                        // A new BLIND lasts 1 turn, the shortest of the six statuses applied here.
                        battleSystem.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.BLIND, 1));
                        battleSystem.enemyStatusIconArray[0].gameObject.SetActive(true);
                        battleSystem.enemyNameText.color = new Color(1, 0, 0);
                        battleSystem.eBlindAlreadyActive = true;

                    }

                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is now BLINDED!";
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                }
                break;
            case 4://Air2+Water

                // Air and Water: the Air half is effective against WATER and the Water half
                // against FIRE; Air is weakened against EARTH and Water against AIR.
                if ( battleSystem.enemy.elem == Enemy.ElementalType.WATER ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, true, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.FIRE ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, true, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.EARTH ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, false) / 2;
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.AIR ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, false) / 2;
                }

                firstMixDamage = battleSystem.AppliedDamage(firstMixDamage, battleSystem.enemy.defence);
                secondMixDamage = battleSystem.AppliedDamage(secondMixDamage, battleSystem.enemy.defence);
                calcDamage = firstMixDamage + secondMixDamage;
                // Damage the enemy
                isDead = battleSystem.enemy.TakeDamage(calcDamage);

                battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + firstMixDamage + " Air damage and " + secondMixDamage + " Water Damage";
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                if ( isDead ) {
                    yield return new WaitForSeconds(2f);
                    battleSystem.enemy.isDefeated = true;
                    // Ends the battle with victory
                    battleSystem.SetState(new Won(battleSystem));

                } else {
                    battleSystem.dialogueText.text = "A Storm forms over above them!";
                    battleSystem.enemyEffectOverlayArray[3].gameObject.SetActive(true);
                    battleSystem.stormSound.Play();

                    if ( battleSystem.eStormAlreadyActive ) {
                        foreach ( StatusEffect status in battleSystem.enemyStatuses ) {
                            if ( status.GetEffect() == StatusEffect.Effect.STORM ) {
                                status.ResetTurns();
                            }
                        }


                    } else {
                        // A new STORM lasts 5 turns, the longest applied here.
                        battleSystem.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.STORM, 5));
                        battleSystem.enemyStatusIconArray[3].gameObject.SetActive(true);
                        battleSystem.enemyNameText.color = new Color(1, 0, 0);
                        battleSystem.eStormAlreadyActive = true;

                    }

                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " is caught in a STORM!";
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                }
                break;
            case 5://Water2+fire

                // Water and Fire: the Water half is effective against FIRE and the Fire half
                // against EARTH; Fire is weakened against WATER and Water against AIR.
                if ( battleSystem.enemy.elem == Enemy.ElementalType.WATER ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, false) / 2;
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.FIRE ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, true, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.EARTH ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, isCrit);
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, true, isCrit);
                } else if ( battleSystem.enemy.elem == Enemy.ElementalType.AIR ) {
                    firstMixDamage = battleSystem.CalculateDamage(firstMixDamage, battleSystem.player.elemPower, false, false) / 2;
                    secondMixDamage = battleSystem.CalculateDamage(secondMixDamage, battleSystem.player.elemPower, false, isCrit);
                }

                firstMixDamage = battleSystem.AppliedDamage(firstMixDamage, battleSystem.enemy.defence);
                secondMixDamage = battleSystem.AppliedDamage(secondMixDamage, battleSystem.enemy.defence);
                calcDamage = firstMixDamage + secondMixDamage;
                // Damage the enemy
                isDead = battleSystem.enemy.TakeDamage(calcDamage);

                battleSystem.dialogueText.text = "The " + battleSystem.enemy.unitName + " took " + firstMixDamage + " water damage and " + secondMixDamage + " Fire Damage";
                battleSystem.enemyHUD.setHP(battleSystem.enemy.currentHP, battleSystem.enemy);
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);

                if ( isDead ) {
                    yield return new WaitForSeconds(2f);
                    battleSystem.enemy.isDefeated = true;
                    // Ends the battle with victory
                    battleSystem.SetState(new Won(battleSystem));

                } else {
                    battleSystem.dialogueText.text = "The steam everywhere makes the enemy lower their guard!";
                    battleSystem.enemyEffectOverlayArray[2].gameObject.SetActive(true);
                    battleSystem.steamSound.Play();

                    if ( battleSystem.eRelaxedAlreadyActive ) {
                        foreach ( StatusEffect status in battleSystem.enemyStatuses ) {
                            if ( status.GetEffect() == StatusEffect.Effect.RELAXED ) {
                                status.ResetTurns();
                            }
                        }

                    } else {
                        // enemyDefence is saved only when RELAXED is first added, not on a
                        // refresh. A refresh, which may come while defence is already lowered,
                        // therefore never replaces the saved pre-status value.
                        battleSystem.enemyDefence = battleSystem.enemy.defence;
                        battleSystem.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.RELAXED, 2));
                        battleSystem.enemyStatusIconArray[2].gameObject.SetActive(true);
                        battleSystem.enemyNameText.color = new Color(1, 0, 0);
                        battleSystem.eRelaxedAlreadyActive = true;

                    }

                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                    battleSystem.dialogueText.text = battleSystem.enemy.unitName + " feels Relaxed!";
                    yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                }


                break;
        }
        //The mixed attack is done, the player's action is over.
        battleSystem.hasUsedAction = true;
        // mixingAttack is cleared together with hasUsedAction, only after all of the case's clicks
        // are done.
        battleSystem.mixingAttack = false;
        yield return new WaitForSeconds(1f);
        // Speed is added even after a kill, but the isDead branch below leaves before the
        // extra-turn check, so a finishing blow never grants another turn.
        battleSystem.playerExtraTurn = battleSystem.playerExtraTurn + tempSpeed;
        Debug.Log("player Extraturn is now: " + battleSystem.playerExtraTurn);
        if ( isDead ) {
            // A killed enemy already had Won set inside its case, so the action ends here.
            battleSystem.enemy.isDefeated = true;
            yield break;
        } else {

            // Same extra-turn rule and arithmetic as in Melee.
            if ( battleSystem.playerExtraTurn >= 100 ) {

                battleSystem.playerTurnCount++;//1st time increase
                Debug.Log("should give player Extra Turn");
                battleSystem.playerExtraTurn = (battleSystem.playerExtraTurn - (100 + (tempSpeed * battleSystem.playerTurnCount)));
                battleSystem.dialogueText.text = "Your speed grants you another turn!";
                yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
                battleSystem.UIChange(0);
                battleSystem.SetState(new PlayerTurn(battleSystem));
                yield break;//break out of current action as we don't want the enemy to react yet

            } else {
                battleSystem.playerTurnCount = 0;
                // Run the enemy turn
                battleSystem.SetState(new EnemyTurn(battleSystem));
            }

        }

    }//End MixedAttack

    /// <summary>
    /// Heals by the player's healing stat, capped at max HP, then ends the action as the others do.
    /// </summary>
    public override IEnumerator Heal() {
        battleSystem.UIChange(3);
        // The message reports player.healing, the amount asked for, rather than a difference
        // measured in currentHP.
        battleSystem.player.Heal(battleSystem.player.healing);
        battleSystem.playerHUD.setHP(battleSystem.player.currentHP, battleSystem.player);
        battleSystem.dialogueText.text = "You regained " + battleSystem.player.healing + " HP!";
        battleSystem.hasUsedAction = true;
        yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
        battleSystem.playerExtraTurn = battleSystem.playerExtraTurn + tempSpeed;
        // Same extra-turn rule as the attacks, without the debug log. A heal cannot end the
        // battle, so there is no Won branch.
        if ( battleSystem.playerExtraTurn >= 100 ) {
            battleSystem.playerTurnCount++;
            battleSystem.playerExtraTurn = (battleSystem.playerExtraTurn - (100 + (tempSpeed * battleSystem.playerTurnCount)));
            battleSystem.dialogueText.text = "Your speed grants you another turn!";
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
            battleSystem.UIChange(0);
            battleSystem.SetState(new PlayerTurn(battleSystem));
        } else {
            battleSystem.playerTurnCount = 0;
            battleSystem.SetState(new EnemyTurn(battleSystem));
        }
    }

    /// <summary>
    /// If yPos ≤ −42 and xPos lies strictly between −43.4 and 28.4, the player is sent to the Ruins
    /// position, otherwise to the totem position. For example, (0, −50) matches, while (0, −40) and
    /// (30, −50) do not. No hasUsedAction or extra-turn bookkeeping happens, because the battle
    /// ends with the scene load.
    /// </summary>
    public override IEnumerator RunAway() {
        if ( battleSystem.player.yPos <= -42f && battleSystem.player.xPos < 28.4f && battleSystem.player.xPos > -43.4f ) {
            battleSystem.DisplayDialogue("You ran away! Returning you to the Ruins...");
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
            battleSystem.player.xPos = -26.4f;
            battleSystem.player.yPos = -139.5f;
        } else {
            battleSystem.DisplayDialogue("You ran away! Returning you to the totem...");
            yield return battleSystem.WaitForPlayerClick(KeyCode.Mouse0);
            battleSystem.player.xPos = 8;
            battleSystem.player.yPos = -10.5f;
        }
        // The new coordinates are written before the player is handed to StorePlayerDataTrigger,
        // so that handoff sees the new position. Both triggers fire before the scene is replaced.
        GameEvents.current.StoreInventoryTrigger(battleSystem.inventory);
        GameEvents.current.StorePlayerDataTrigger(battleSystem.player);
        // The transition trigger and the two-second wait let the animation play before LoadScene
        // swaps in MainScene.
        battleSystem.transitionAnim.SetTrigger("end");
        yield return new WaitForSeconds(2f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
    }
}//End PlayerActionState
