// The battle: played from the overworld by walking into an enemy, or started on the saves an encounter
// writes. A left click advances each message; buttons are clicked by name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : GameTest
{
    // A new game, then a walk into the ordinary enemy (east) or the boss (south).
    BattleSystem Encounter(bool boss = false)
    {
        NewGame();
        // The walks start from the new game's spawn, so their length alone decides which enemy is
        // reached, and the three-second wait covers the load into the battle scene.
        Play(boss ? "hold S 2.4" : "hold D 3.8", "wait 3");
        Assert.Equal("BattleScene", Scene);
        return Find<BattleSystem>();
    }

    // The battle started on saves as an encounter writes them: the new player, the enemy as changed, no items.
    BattleSystem FromSaves(string enemyAsset, Action<Enemy> change = null)
    {
        var enemy = ScriptableObject.CreateInstance<Enemy>();
        // The asset is read into a fresh instance and then changed, so the battle reads the
        // changed enemy from the written save and never sees the asset itself.
        JsonUtility.FromJsonOverwrite(Asset(enemyAsset), enemy);
        change?.Invoke(enemy);
        File.WriteAllText(Path.Combine(saves, "enemyData.json"), JsonUtility.ToJson(enemy));
        File.WriteAllText(Path.Combine(saves, "playerData.json"), Asset("Player.json"));
        // An empty string array makes the inventory save hold no items, so no potion can skew a
        // fight started this way.
        File.WriteAllText(Path.Combine(saves, "Inventory.json"), JsonHelper.ToJson(new string[0]));
        Start("BattleScene");
        return Find<BattleSystem>();
    }

    /// <summary>
    /// Assets are JSON files found in an assets folder beside the test binaries.
    /// </summary>
    static string Asset(string file) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "assets", file));

    // Left clicks until the battle's message contains the text; what they printed.
    string Until(string text)
    {
        string printed = "";
        BattleSystem battle = Find<BattleSystem>();
        // This allows at most 100 clicks, and if the text never appears the assertion below fails
        // instead of the loop running on.
        for (int i = 0; i < 100 && !battle.dialogueText.text.Contains(text); i++)
        {
            // Each Play returns what its frames printed, so the clicks' output is gathered for
            // checks on messages that pass by before the target text.
            printed += Play("key Mouse0");
        }
        Assert.Contains(text, battle.dialogueText.text);
        return printed;
    }

    // The damage the message names (both halves of a mixed attack).
    static int Took(BattleSystem battle) => Regex.Matches(battle.dialogueText.text, @"\d+").Sum(m => int.Parse(m.Value));

    /// <summary>
    /// The state is a private field declared on StateMachine, so BattleSystem must extend it, and
    /// the name of the field value's runtime type, such as PlayerTurn or EnemyTurn, is the state.
    /// </summary>
    static string StateOf(BattleSystem battle) => typeof(StateMachine).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(battle).GetType().Name;

    // Seeds the engine's Random (System.Random underneath) so that its next draws come out near the
    // given values: for an enemy's turn, its crit roll, its move roll and its mixed-attack roll.
    static void Rolls(params double[] draws)
    {
        // This tries seeds from 0 upward and keeps the first whose System.Random gives each wanted
        // draw within 0.02, so 0.3 means a draw between 0.28 and 0.32; about one seed in 625 fits
        // two draws and one in 15,625 fits three.
        int seed = Enumerable.Range(0, int.MaxValue).First(s =>
        {
            var random = new System.Random(s);
            return draws.All(d => Math.Abs(random.NextDouble() - d) < 0.02);
        });
        // This works because the stub's Random.value is generator.NextDouble(), so the game's next
        // draws come from this seeded generator in the same order.
        UnityEngine.Random.InitState(seed);
    }

    [Fact]
    public void BattleStartLoadsTheSavesAndFollowsTheEnemy()
    {
        NewGame();
        // Stopping at the enemy without waiting leaves time to change the saves the encounter has
        // just written before the battle scene reads them.
        Play("hold D 3.8");
        var saved = ScriptableObject.CreateInstance<Player>();
        JsonUtility.FromJsonOverwrite(Saved("playerData.json"), saved);
        // HP 70 and a potion that the overworld never had show that the battle takes both from the
        // files.
        saved.currentHP = 70;
        File.WriteAllText(Path.Combine(saves, "playerData.json"), JsonUtility.ToJson(saved));
        File.WriteAllText(Path.Combine(saves, "Inventory.json"), JsonHelper.ToJson(new[] { Asset("HealthPotion.json") }));
        string start = Play("wait 3");
        BattleSystem battle = Find<BattleSystem>();
        Assert.Equal(("Ann", 70), (battle.player.unitName, battle.player.currentHP));
        // The HUD writes current and maximum HP with a space after the slash.
        Assert.Equal("70/ 100", battle.playerHUD.healthText.text);
        Assert.Equal("Health Potion", battle.inventory.GetItemList().Single().itemName);
        Assert.True(battle.earthSprite.activeSelf && battle.earthBkg.gameObject.activeSelf);
        Assert.False(battle.earthBossSprite.activeSelf || battle.fireBkg.gameObject.activeSelf);
        // The printed output names the audio source and its clip, so the music is checked from the
        // text: regular music for the skeleton, and no boss clip.
        Assert.Contains("audio regularMusic: Battle", start);
        Assert.DoesNotContain("BossBattle", start);
        Assert.Equal("Earth Skeleton picks a fight.", battle.dialogueText.text);
        Play("key Mouse0");
        Assert.Equal(("PlayerTurn", "What will you do?"), (StateOf(battle), battle.dialogueText.text));

        // The boss, as its encounter saves it: it acts first.
        File.WriteAllText(Path.Combine(saves, "enemyData.json"), Asset("FireBoss.json"));
        // The boss save is written straight from its asset, and the game then restarts in
        // LevelLoader, which needs a click and 1.5 seconds to reach the battle.
        Start("LevelLoader");
        start = Play("key Mouse0", "wait 1.5");
        battle = Find<BattleSystem>();
        Assert.True(battle.fireBossSprite.activeSelf && battle.fireBkg.gameObject.activeSelf);
        Assert.False(battle.fireSprite.activeSelf || battle.earthBkg.gameObject.activeSelf);
        Assert.Contains("audio bossMusic: BossBattle", start);
        Assert.Equal("Fire Boss picks a fight.", battle.dialogueText.text);
        Play("key Mouse0");
        Assert.Equal("EnemyTurn", StateOf(battle));
    }

    [Fact]
    public void PlayersTurnAttacksMixesAndPassesToTheEnemy()
    {
        BattleSystem battle = Encounter();
        // At 1000 HP the enemy survives every attack below, so no victory cuts the sequence short.
        battle.enemy.currentHP = battle.enemy.maxHP = 1000;
        // R sets each resource to five (see BattleKeysWinAddResourcesAndHeal), which the elemental
        // and mixed attacks below spend.
        Play("key Mouse0", "key R", "click AttackButton");
        Assert.True(battle.UseFire.gameObject.activeSelf);
        Play("click BackButton");
        Assert.Equal("What will you do?", battle.dialogueText.text);
        Assert.False(battle.UseFire.gameObject.activeSelf);

        // Each action with the speed meter full grants another turn, so the enemy waits.
        foreach ((string action, string message) in new[] { ("UseFire", "Effective against the Earth Enemy"), ("UseAir", "Earth Enemy was resistant"), ("", "You punched Earth Skeleton!") })
        {
            battle.playerExtraTurn = 100;
            int hp = battle.enemy.currentHP;
            string printed = (action == "" ? Play("click MeleeButton") : Play("click AttackButton", "click " + action)) + Until("took");
            Assert.Contains(message, printed);
            // The HP before, less the numbers in the hit message, must equal the HP after, so the
            // reported damage is what was really taken.
            Assert.Equal(hp - Took(battle), battle.enemy.currentHP);
            Play("key Mouse0");
            Assert.Equal("Your speed grants you another turn!", battle.dialogueText.text);
            Until("What will you do?");
        }

        Play("click MixAttackButton", "click MixEarth", "click MixAir");
        Assert.True(battle.Earth1.gameObject.activeSelf);
        Play("click ClearButton");
        Assert.False(battle.Earth1.gameObject.activeSelf);
        Assert.True(battle.MixEarth.interactable);
        // With no element picked, the printed output says the button is not active instead of an
        // attack happening.
        Assert.Contains("no active button", Play("click DoMixedAttackButton"));
        var mixes = new[] { ("Earth", "Air", StatusEffect.Effect.DIZZY), ("Earth", "Fire", StatusEffect.Effect.BURN), ("Earth", "Water", StatusEffect.Effect.SLOW), ("Air", "Fire", StatusEffect.Effect.BLIND), ("Air", "Water", StatusEffect.Effect.STORM), ("Fire", "Water", StatusEffect.Effect.RELAXED) };
        foreach ((string first, string second, StatusEffect.Effect status) in mixes)
        {
            battle.playerExtraTurn = 100;
            Play("click MixAttackButton", "click Mix" + first, "click Mix" + second, "click DoMixedAttackButton");
            Until("another turn");
            Assert.Equal(status, battle.enemyStatuses.Last().GetEffect());
            Until("What will you do?");
        }
        // Each mix spent one of each of its two elements, three mixes per element, and UseFire and
        // UseAir spent one more each, so from five this leaves Earth 2, Air 1, Fire 1 and Water 2;
        // the cleared pick cost nothing.
        Assert.Equal(new[] { 2, 1, 1, 2 }, new[] { battle.player.earthResources, battle.player.airResources, battle.player.fireResources, battle.player.waterResources });

        // With an empty meter the melee grants no extra turn, so after its damage message the
        // state moves to EnemyTurn.
        battle.playerExtraTurn = 0;
        Play("click MeleeButton");
        Until("took");
        Play("key Mouse0");
        Assert.Equal("EnemyTurn", StateOf(battle));
    }

    [Fact]
    public void EnemysTurnFollowsItsTableAndStatusesActAndExpire()
    {
        BattleSystem battle = Encounter(boss: true);
        // Speed 0 keeps both meters from growing, so turns alternate and each Rolls call falls on
        // the enemy turn it is set up for.
        battle.enemy.speed = battle.player.speed = 0;
        battle.player.maxHP = battle.player.currentHP = 1000;
        battle.enemy.maxHP = 1000;
        // At 500 of 1000 HP there is room for the boss's 20 HP heal to show in full.
        battle.enemy.currentHP = 500;

        // The Fire Boss attacks below 0.65.
        Rolls(0.5, 0.3);
        Play("key Mouse0");
        Assert.Equal("Fire Boss uses a FIRE attack!", battle.dialogueText.text);
        Play("key Mouse0");
        // The hit is the player's 1000 HP less the numbers the damage message names.
        Assert.Equal(1000 - Took(battle), battle.player.currentHP);
        Until("What will you do?");

        // Lava burns it; from 0.65 to 0.8 it charges, after its burn.
        Play("key R", "click MixAttackButton", "click MixEarth", "click MixFire", "click DoMixedAttackButton");
        Until("is now BURNING!");
        Rolls(0.5, 0.7);
        int hp = battle.enemy.currentHP;
        // The burn acts before the move, so the HP is read after the rolls and compared at the
        // burn message, before the charge message.
        Until("burn damage");
        Assert.Equal(hp - Took(battle), battle.enemy.currentHP);
        Until("is charging a powerful attack!");
        Assert.True(battle.enemyCharging);

        // A charged boss attacks whatever the roll.
        Until("What will you do?");
        Play("click MeleeButton");
        Until("took");
        Rolls(0.5, 0.9);
        // The burn message appears among the clicks before the strong attack, so statuses still
        // act first on a charged turn.
        Assert.Contains("burn damage", Until("uses an extra strong FIRE attack!"));
        Until("What will you do?");
        Assert.False(battle.enemyCharging);

        // From 0.8 to 0.85 it heals, after its third and last burn.
        Play("click MeleeButton");
        Until("took");
        Rolls(0.5, 0.82);
        Until("Regens");
        hp = battle.enemy.currentHP;
        Play("key Mouse0");
        // The heal is checked against the HP read at the Regens message, one click earlier.
        Assert.Equal(("Fire Boss regained 20 HP!", hp + 20), (battle.dialogueText.text, battle.enemy.currentHP));
        Until("What will you do?");

        // From 0.85 a mixed attack, Fire and Air between 0.33 and 0.66: the player is blinded.
        Play("click MeleeButton");
        Until("took");
        Rolls(0.5, 0.9, 0.5);
        // A status after an expiring one still acts that turn.
        battle.enemyStatuses.Add(new StatusEffect(StatusEffect.Effect.SLOW, 1));
        Until("Fire Boss is no longer BURNING.");
        Play("key Mouse0", "wait 1");
        Assert.Equal("Fire Boss is SLOWED and may attack less often!", battle.dialogueText.text);
        Until("You are now Blinded!");
        // SLOW was added with one turn and shows 0 turns left after acting, while the expired burn
        // is no longer in the list.
        Assert.Equal(0, battle.enemyStatuses.Single().GetTurnsLeft());
        Assert.Equal(StatusEffect.Effect.BLIND, battle.playerStatuses.Single().GetEffect());
        Until("You are blind and unable to attack!");
        // The blind turn passes straight to the enemy, so these rolls set up the enemy's attack
        // before the blind status expires on the player's next turn.
        Rolls(0.5, 0.3);
        Assert.Contains("You are no longer BLIND.", Until("What will you do?"));
        Assert.Empty(battle.playerStatuses);
    }

    [Fact]
    public void WinningGivesXpAndResourcesAndRemovesTheEnemy()
    {
        BattleSystem battle = Encounter();
        // With 40 XP, the skeleton's 60 makes exactly the 100 needed, so the player reaches level
        // 2 with 0 left over and 2100 needed next.
        battle.player.currentXp = 40;
        // One HP lets a single melee hit win.
        battle.enemy.currentHP = 1;
        Play("key Mouse0", "click MeleeButton");
        Until("You are victorious!");
        Assert.Equal("Earned 60 XP\nEarned 5 EARTH resources", battle.rewardsText.text);
        Play("key Mouse0", "wait 2.5");
        Assert.Equal("MainScene", Scene);
        Player player = Find<PlayerData>().playerCopy;
        Assert.Equal((2, 0, 2100, 5), (player.unitLevel, player.currentXp, player.xpToNextLevel, player.earthResources));
        // The defeated enemy is named in Defeated.json and its overworld object is gone, while the
        // boss remains.
        Assert.Contains("Earth Skeleton", Saved("Defeated.json"));
        Assert.Null(Named("EarthSkeleton"));
        Assert.NotNull(Named("FireBoss"));
    }

    [Fact]
    public void LosingReturnsToTheTotemOrTheRuinsWithHalfHp()
    {
        BattleSystem battle = Encounter();
        // One HP means the enemy's attack, forced by the rolls after the melee, ends the battle.
        battle.player.currentHP = 1;
        Play("key Mouse0", "click MeleeButton");
        Until("took");
        Rolls(0.5, 0.3);
        Until("You lost! Returning you to the totem...");
        Play("key Mouse0", "wait 2.5");
        Assert.Equal("MainScene", Scene);
        Assert.Equal(new Vector3(8, -10.5f, 0), Find<PlayerData>().transform.position);
        // Half of the 100 maximum HP is restored on the way back.
        Assert.Equal(50, Find<PlayerData>().playerCopy.currentHP);

        // The boss lies in the ruins.
        Play("hold S 2.4", "wait 3");
        battle = Find<BattleSystem>();
        battle.player.currentHP = 1;
        // The boss acts first, so these rolls apply to its turn right after the intro click that
        // Until makes.
        Rolls(0.5, 0.3);
        Until("You lost! Returning you to the Ruins...");
        Play("key Mouse0", "wait 2.5");
        Assert.Equal("MainScene", Scene);
        Assert.Equal(new Vector3(-26.4f, -139.5f, 0), Find<PlayerData>().transform.position);
        Assert.Equal(50, Find<PlayerData>().playerCopy.currentHP);
    }

    [Fact]
    public void RunningAwayReturnsToTheTotemOrTheRuinsButNotFromABoss()
    {
        Encounter();
        Play("key Mouse0", "click RunAwayButton");
        Until("You ran away! Returning you to the totem...");
        Play("key Mouse0", "wait 2.5");
        Assert.Equal(new Vector3(8, -10.5f, 0), Find<PlayerData>().transform.position);

        // Met where the saved position lies in the ruins.
        Play("hold D 3.8", "wait 3");
        BattleSystem battle = Find<BattleSystem>();
        (battle.player.xPos, battle.player.yPos) = (0, -50);
        Play("key Mouse0", "click RunAwayButton");
        Until("You ran away! Returning you to the Ruins...");
        Play("key Mouse0", "wait 2.5");
        Assert.Equal(new Vector3(-26.4f, -139.5f, 0), Find<PlayerData>().transform.position);

        Play("key T", "hold S 2.4", "wait 3");
        battle = Find<BattleSystem>();
        Play("key Mouse0");
        Until("What will you do?");
        // Against the boss the run button is disabled, and clicking it prints that no active
        // button was found instead of running.
        Assert.False(battle.RunAwayButton.interactable);
        Assert.Contains("no active button RunAwayButton", Play("click RunAwayButton"));
        Play("click Run");
        Assert.Equal("MainScene", Scene);
    }

    [Fact]
    public void HealthPotionHealsInBattle()
    {
        NewGame();
        // The battle must start with a potion in the inventory, which the walk and T before the
        // usual walk east provide.
        Play("hold A 1.5", "key T", "hold D 3.8", "wait 3");
        BattleSystem battle = Find<BattleSystem>();
        battle.player.currentHP = 50;
        Play("key Mouse0", "click UseItemMenuButton");
        Assert.Equal("Which item will you use?", battle.dialogueText.text);
        Assert.Equal("Health Potion", Named("ItemName").GetComponent<Text>().text);
        Play("click itemSlotTemplate(Clone)");
        // The potion gives 25 HP, so 50 becomes 75, and the HUD follows.
        Assert.Equal(75, battle.player.currentHP);
        Assert.Equal("75/ 100", battle.playerHUD.healthText.text);
        Assert.Empty(battle.inventory.GetItemList());
        // Using the only potion empties the inventory and removes its slot from the menu.
        Assert.Null(Named("ItemName"));
    }

    [Fact]
    public void BattleKeysWinAddResourcesAndHeal()
    {
        BattleSystem battle = Encounter();
        battle.player.currentHP = 40;
        // H heals to full, R sets each resource to 5 and K wins at once, all during the battle.
        Play("key Mouse0", "key H");
        Assert.Equal((100, "100/ 100"), (battle.player.currentHP, battle.playerHUD.healthText.text));
        Play("click AttackButton");
        // The open menu's UseWater button is disabled until R gives resources, which shows that
        // the key refreshes the menu.
        Assert.False(battle.UseWater.interactable);
        Play("key R");
        Assert.True(battle.UseWater.interactable);
        Assert.Equal(new[] { 5, 5, 5, 5 }, new[] { battle.player.earthResources, battle.player.airResources, battle.player.fireResources, battle.player.waterResources });
        Assert.Equal("5", battle.waterNum.text);
        Play("key K");
        Assert.Equal("You are victorious!", battle.dialogueText.text);
        Play("key Mouse0", "wait 2.5");
        Assert.Equal("MainScene", Scene);
        Assert.Null(Named("EarthSkeleton"));
    }

    [Fact]
    public void BattleHealRestoresTheHealingStatAndPassesTheTurn()
    {
        BattleSystem battle = Encounter();
        battle.player.currentHP = 50;
        Play("key Mouse0", "click HealButton");
        // 50 plus 15 gives 65, and the heal then passes the turn to the enemy.
        Assert.Equal(("You regained 15 HP!", 65, "65/ 100"), (battle.dialogueText.text, battle.player.currentHP, battle.playerHUD.healthText.text));
        Play("key Mouse0");
        Assert.Equal("EnemyTurn", StateOf(battle));
        Until("What will you do?");
        battle.player.currentHP = 95;
        Play("click HealButton");
        // From 95 the 15 HP heal stops at the 100 maximum.
        Assert.Equal(100, battle.player.currentHP);
    }

    [Fact]
    public void ElementsAreEffectiveAndResistedInTheirCircle()
    {
        foreach ((Enemy.ElementalType element, string type, string beats, string resisted) in new[] { (Enemy.ElementalType.FIRE, "Fire", "Water", "Earth"), (Enemy.ElementalType.EARTH, "Earth", "Fire", "Air"), (Enemy.ElementalType.WATER, "Water", "Air", "Fire"), (Enemy.ElementalType.AIR, "Air", "Earth", "Water") })
        {
            // Each element starts a fresh battle against a skeleton of that element with 500 HP.
            BattleSystem battle = FromSaves("EarthSkeleton.json", e => (e.elem, e.currentHP, e.maxHP) = (element, 500, 500));
            // "beats" is the element effective against this type and "resisted" is the one it
            // resists: Water beats Fire and Earth is resisted by Fire, Fire beats Earth and Air is
            // resisted by Earth, and so on around the circle.
            string printed = Play("key Mouse0", "key R", "click AttackButton", "click Use" + beats) + Until("took");
            Assert.Contains("That attack was Effective against the " + type + " Enemy.", printed);
            Assert.Equal(500 - Took(battle), battle.enemy.currentHP);
            Until("What will you do?");
            int hp = battle.enemy.currentHP;
            printed = Play("click AttackButton", "click Use" + resisted) + Until("took");
            Assert.Contains("The " + type + " Enemy was resistant to that attack.", printed);
            // Halved: at most 16 where a plain hit does at least 18.
            Assert.InRange(Took(battle), 1, 16);
            Assert.Equal(hp - Took(battle), battle.enemy.currentHP);
        }
    }

    [Fact]
    public void ExtraTurnsInARowCostMore()
    {
        BattleSystem battle = FromSaves("EarthSkeleton.json");
        Play("key Mouse0");
        battle.playerExtraTurn = 80;
        Play("click MeleeButton");
        Until("Your speed grants you another turn!");
        // At the end the meter rises from -40 to -10, 30 with no extra turn; at that rise the
        // first extra turn cost 130 (80 plus 30 down to -20) and the second 160 (90 plus 30 down
        // to -40).
        Assert.Equal((-20, 1), (battle.playerExtraTurn, battle.playerTurnCount));
        Until("What will you do?");
        battle.playerExtraTurn = 90;
        Play("click MeleeButton");
        Until("Your speed grants you another turn!");
        Assert.Equal((-40, 2), (battle.playerExtraTurn, battle.playerTurnCount));
        Until("What will you do?");
        Play("click MeleeButton");
        Until("took");
        Play("key Mouse0");
        // Passing the turn to the enemy resets the count of extra turns in a row to 0.
        Assert.Equal((-10, 0, "EnemyTurn"), (battle.playerExtraTurn, battle.playerTurnCount, StateOf(battle)));
    }

    // The player's turn starting with only the given status.
    static void TurnWith(BattleSystem battle, StatusEffect.Effect effect)
    {
        // Setting PlayerTurn again reruns the start of the turn, where statuses act, with only
        // this one status for a single turn.
        battle.playerStatuses.Clear();
        battle.playerStatuses.Add(new StatusEffect(effect, 1));
        battle.SetState(new PlayerTurn(battle));
    }

    [Fact]
    public void PlayerStatusesActOnThePlayersTurn()
    {
        BattleSystem battle = FromSaves("EarthSkeleton.json", e => (e.currentHP, e.maxHP) = (1000, 1000));
        battle.player.maxHP = battle.player.currentHP = 1000;
        Play("key Mouse0");
        TurnWith(battle, StatusEffect.Effect.BLIND);
        // Status messages start with a space.
        Assert.Equal(" You are blind and unable to attack!", battle.dialogueText.text);
        // Blindness passes the turn, so these rolls make the enemy's next move an attack.
        Rolls(0.5, 0.3);
        Play("key Mouse0");
        Assert.Equal("EnemyTurn", StateOf(battle));
        // A status after an expiring one still acts that turn.
        battle.playerStatuses.Add(new StatusEffect(StatusEffect.Effect.BURN, 1));
        Until("You are no longer BLIND.");
        int hp = battle.player.currentHP;
        Until("burn damage");
        Assert.Equal(hp - Took(battle), battle.player.currentHP);
        Until("What will you do?");
        Assert.Equal(StatusEffect.Effect.BURN, battle.playerStatuses.Single().GetEffect());

        hp = battle.player.currentHP;
        // One draw near 0.1 makes the storm strike.
        Rolls(0.1);
        TurnWith(battle, StatusEffect.Effect.STORM);
        Assert.Equal(" You got struck by lighting!", battle.dialogueText.text);
        Play("key Mouse0");
        Assert.Contains("Storm damage", battle.dialogueText.text);
        Assert.Equal(hp - Took(battle), battle.player.currentHP);
        Until("What will you do?");

        TurnWith(battle, StatusEffect.Effect.SLOW);
        Until("What will you do?");
        int meter = battle.playerExtraTurn;
        Play("click MeleeButton");
        Until("took");
        Play("key Mouse0");
        // While slowed, the meter gains half the player's speed over the turn.
        Assert.Equal(meter + battle.player.speed / 2, battle.playerExtraTurn);
        Until("What will you do?");

        hp = battle.player.currentHP;
        // A draw near 0.7 makes the dizzy player hit itself, and the turn then passes to the
        // enemy.
        Rolls(0.7);
        TurnWith(battle, StatusEffect.Effect.DIZZY);
        Assert.Equal(" You are DIZZY and attack yourself in the confusion!", battle.dialogueText.text);
        Play("key Mouse0");
        Assert.Equal(hp - Took(battle), battle.player.currentHP);
        Play("key Mouse0");
        Assert.Equal("EnemyTurn", StateOf(battle));
    }

    [Fact]
    public void RelaxedHalvesDefenceUntilItExpires()
    {
        // A water enemy's Water-Fire mix relaxes the player for five turns.
        BattleSystem battle = FromSaves("EarthSkeleton.json", e => e.elem = Enemy.ElementalType.WATER);
        battle.player.maxHP = battle.player.currentHP = 1000;
        Play("key Mouse0", "click MeleeButton");
        Until("took");
        // The three draws are the crit roll, 0.9 for a mixed attack, and 0.7 for the Water-Fire
        // pair that relaxes.
        Rolls(0.5, 0.9, 0.7);
        Until("You are now Relaxed!");
        Until("What will you do?");
        // Relaxed halves the defence of 10 to 5.
        Assert.Equal(5, battle.player.defence);
        StatusEffect relaxed = battle.playerStatuses.Single();
        // Three turns are taken off by hand instead of playing three rounds.
        relaxed.DecreaseTurns();
        relaxed.DecreaseTurns();
        relaxed.DecreaseTurns();
        battle.SetState(new PlayerTurn(battle));
        Until("What will you do?");
        // The next turn start halves it again, 5 to 2 by integer division, and the one after that
        // removes the status and restores 10.
        Assert.Equal(2, battle.player.defence);
        battle.SetState(new PlayerTurn(battle));
        Until("What will you do?");
        Assert.Empty(battle.playerStatuses);
        Assert.Equal(10, battle.player.defence);
    }

    [Fact]
    public void ChargedEnemyAttackDoublesItsDamage()
    {
        // Uncharged, damage 100 hits for at most 127 through the player's defence; doubled, at least 142.
        BattleSystem battle = FromSaves("FireBoss.json", e => (e.damage, e.elemPower) = (100, 0));
        // The charge is set by hand so that the boss's first turn, right after its intro, uses it.
        battle.enemyCharging = true;
        battle.player.maxHP = battle.player.currentHP = 1000;
        Rolls(0.5, 0.3);
        Play("key Mouse0");
        Assert.Equal("Fire Boss uses an extra strong FIRE attack!", battle.dialogueText.text);
        Play("key Mouse0");
        Assert.InRange(Took(battle), 142, 255);
        Assert.Equal(1000 - Took(battle), battle.player.currentHP);
        Play("key Mouse0");
        // A charged attack uses the charge up.
        Assert.False(battle.enemyCharging);
    }

    [Fact]
    public void LevelUpAtTheThresholdKeepsTheLeftoverXp()
    {
        Start();
        var player = ScriptableObject.CreateInstance<Player>();
        (player.unitLevel, player.maxHP, player.currentHP, player.xpToNextLevel, player.currentXp) = (1, 100, 40, 100, 70);
        // 70 plus 20 is 90, short of the 100 needed, so the level stays 1.
        player.GainXp(20);
        Assert.Equal((1, 90), (player.unitLevel, player.currentXp));
        // 90 plus 40 is 130, so the player reaches level 2 with 30 left over and 2100 needed next,
        // and current HP rises from 40 to the new maximum of 110.
        player.GainXp(40);
        Assert.Equal((2, 30, 2100, 110, 110), (player.unitLevel, player.currentXp, player.xpToNextLevel, player.maxHP, player.currentHP));
    }
}
