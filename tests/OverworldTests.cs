// The overworld (MainScene) played from a new game: walking, orbs, gems and the totem, NPCs, quests,
// pickups and the start of an encounter.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds a new game with NewGame, drives it through Play with the same key, hold and
/// click commands a player would give, and then reads state straight from scene objects found by
/// name. In the first test, holding D for 0.3 s moves 6 units, so walking covers 20 units per
/// second.
/// </summary>
public class OverworldTests : GameTest
{
    static Vector3 PlayerAt => Find<PlayerController>().transform.position;

    /// <summary>
    /// Tests write to this copy directly, for example setting currentHP, to set up a case before
    /// interacting.
    /// </summary>
    static Player Stats => Find<PlayerData>().playerCopy;

    /// <summary>
    /// Unlike Named, this also matches inactive objects, so tests can assert that a hidden object
    /// is hidden. First throws when no object has the name.
    /// </summary>
    static GameObject Any(string name) => Engine.Objects.First(go => go.name == name);

    static string TextOf(string name) => Any(name).GetComponent<Text>().text;

    static float Bar(string name) => Any(name).GetComponent<Slider>().value;

    static Interactable At(string name) => Any(name).GetComponent<Interactable>();

    static string Slot(int slot, int line) => Any("questSlot" + slot).GetComponentsInChildren<Text>()[line].text;

    /// <summary>
    /// Only x and y are compared, each rounded to two decimal places, so any difference in z
    /// between the player and the cameras does not matter.
    /// </summary>
    static void AssertAt(float x, float y, Vector3 position)
    {
        Assert.Equal(x, position.x, 2);
        Assert.Equal(y, position.y, 2);
    }

    [Fact]
    public void WalkingTeleportsAndCamerasFollowTheKeys()
    {
        NewGame();
        Play("hold D 0.3");
        // The start is (8, -10.5): 0.3 s of D adds 6 to x.
        AssertAt(14, -10.5f, PlayerAt);
        Play("hold A 0.3", "hold W 0.1", "hold S 0.2");
        // From (14, -10.5), A takes 6 off x, W adds 2 to y and S takes 4 off y, giving (8, -12.5).
        AssertAt(8, -12.5f, PlayerAt);
        Play("hold D+W 0.2");
        // Diagonal input moves 2.8 along each axis in 0.2 s, slower per axis than the 4 a single
        // key would give.
        AssertAt(10.8f, -9.7f, PlayerAt);

        Play("key 1");
        AssertAt(62, -62, PlayerAt);
        Play("key 3");
        AssertAt(-69, -15, PlayerAt);
        Play("key 4");
        AssertAt(-63, -57, PlayerAt);
        // The wait gives both cameras time to settle on the player before their positions are
        // read.
        Play("key 2", "wait 2");
        AssertAt(67, 27, PlayerAt);
        AssertAt(67, 27, Any("Main Camera").transform.position);
        AssertAt(67, 27, Any("MinimapCamera").transform.position);
        // Past 40 - 9 the main camera stops following y but still follows x; the minimap follows both.
        Play("hold W 0.5", "wait 2");
        float cameraY = Any("Main Camera").transform.position.y;
        // The player has walked up to y 37, but the main camera stays at or below 31.
        Assert.InRange(cameraY, 27f, 31f);
        Play("hold D 0.3", "wait 2");
        AssertAt(73, cameraY, Any("Main Camera").transform.position);
        AssertAt(73, 37, Any("MinimapCamera").transform.position);

        // T puts the player back at the start, and S 0.5 reaches the villager at y -20.5. Pressing
        // E starts its dialogue, which holds the player, so the D that follows leaves x at 8.
        Play("key T", "hold S 0.5", "key E", "hold D 0.3");
        AssertAt(8, -20.5f, PlayerAt);
    }

    [Fact]
    public void OrbsSpendersHealAndKeysMoveTheHud()
    {
        NewGame();
        Play("hold D 0.3", "key E");
        Assert.Equal(3f, Bar("earthSlider"));
        Assert.Equal("Gained 3 earth resources.", TextOf("informationText"));
        Play("hold D 1.2", "key E");
        // From 3 earth, the spender at x 38 takes 2, leaving 1.
        Assert.Equal(1f, Bar("earthSlider"));
        Assert.Equal("Used 2 earth resources.", TextOf("informationText"));
        Assert.True(At("SpendEarth").interacted);

        Stats.currentHP = 50;
        Play("hold D 0.9", "key E");
        // The Heal object adds 10 HP (50 to 60) and then hides itself.
        Assert.Equal(60f, Bar("playerHealth"));
        Assert.Equal("60/ 100", TextOf("currentHealth"));
        Assert.Equal("You gained 10 HP!", TextOf("informationText"));
        Assert.False(Any("Heal").activeSelf);

        Play("key R");
        // R adds 3 to each element: earth goes from 1 to 4 and the others from 0 to 3.
        Assert.Equal(new[] { 4f, 3f, 3f, 3f }, new[] { "earthSlider", "airSlider", "fireSlider", "waterSlider" }.Select(Bar));
        Play("key H");
        Assert.Equal(100f, Bar("playerHealth"));
        Play("hover ElementHUD on");
        Assert.Equal("4/ 10", TextOf("earthHover"));
        Assert.Equal("3/ 10", TextOf("waterHover"));
        Play("hover ElementHUD off");
        // Hovering off leaves a single space, not an empty string.
        Assert.Equal(" ", TextOf("earthHover"));
    }

    [Fact]
    public void FourGemsCompleteTheTotemWhichEndsTheLevel()
    {
        NewGame();
        foreach (string gem in new[] { "GreenGem", "BlueGem", "RedGem", "YellowGem" })
        {
            // Each pass steps 6 units left and presses E on the next gem. The totem stays unusable
            // until all four gems are taken.
            Assert.False(At("Totem").enabled);
            Play("hold A 0.3", "key E");
            Assert.False(Any(gem).GetComponent<SpriteRenderer>().enabled);
            Assert.False(Any(gem).GetComponent<Collider2D>().enabled);
            Play("wait 3");
            // For example, "GreenGem" maps to the active HUD object "greenGem", which appears
            // after the 3 s wait.
            Assert.True(Any(char.ToLower(gem[0]) + gem.Substring(1)).activeSelf);
        }
        Assert.True(At("Totem").enabled);

        Play("key T", "hold W 0.2", "key E");
        Assert.True(Any("levelCompleteUI").activeSelf);
        // The game is paused at time scale 0, yet the Credits button still toggles its menu on
        // each click.
        Assert.Equal(0f, Time.timeScale);
        GameObject credits = Any("levelCompleteUI").transform.Find("creditsMenu").gameObject;
        Play("click Credits");
        Assert.True(credits.activeSelf);
        Play("click Credits");
        Assert.False(credits.activeSelf);
    }

    [Fact]
    public void TalkingToAnNpcTypesItsLinesAndHoldsThePlayer()
    {
        NewGame();
        PlayerController player = Find<PlayerController>();
        string printed = Play("hold S 0.5", "key E");
        Assert.Contains("audio dialogueSound: Typing", printed);
        Assert.False(player.canMove);
        Assert.Equal("Villager", TextOf("nameText"));
        string typed = TextOf("dialogueText");
        // Right after E, only the first few characters have been typed. StartsWith checks that the
        // full line begins with what is shown so far.
        Assert.InRange(typed.Length, 1, 5);
        Assert.StartsWith(typed, "Welcome, traveller.");
        Play("wait 1");
        Assert.Equal("Welcome, traveller.", TextOf("dialogueText"));
        Play("click Continue", "wait 2");
        Assert.Equal("The totem lies just north of here.", TextOf("dialogueText"));
        Play("click Continue");
        Assert.True(player.canMove);

        // A second talk gives a different line and ends after a single Continue.
        Play("key E", "wait 1");
        Assert.False(player.canMove);
        Assert.Equal("Good luck out there.", TextOf("dialogueText"));
        Play("click Continue");
        Assert.True(player.canMove);
    }

    [Fact]
    public void QuestsEnterTheLogCompleteAndClear()
    {
        NewGame();
        QuestManager quests = Find<QuestManager>();
        Play("hold S 0.8", "key E", "click Continue", "click Continue");
        Assert.True(quests.questUI.activeSelf);
        // S 0.8 reaches y -26.5, where the NPC hands out "Wake the Earth".
        Assert.Equal(new[] { "Wake the Earth", "Press E at the earth orb east of the totem.", "Incomplete!" }, new[] { 0, 1, 2 }.Select(i => Slot(1, i)));
        Play("hold S 0.3", "key E", "click Continue");
        // A further 0.3 south, at y -32.5, a second NPC adds "Meet the Villager" to slot 2.
        Assert.Equal(2, quests.numQuests);
        Assert.Equal("Meet the Villager", Slot(2, 0));
        Play("key Q");
        Assert.False(quests.questUI.activeSelf);
        Play("key Q");
        Assert.True(quests.questUI.activeSelf);

        Play("hold W 0.6", "key E", "click Continue", "click Continue");
        Assert.Equal("Complete!", Slot(2, 2));
        // Talking to the villager at y -20.5 completes only the second quest. The orb quest stays
        // incomplete until its orb is used.
        Assert.Equal("Incomplete!", Slot(1, 2));
        Play("key T", "hold D 0.3", "key E");
        Assert.Equal("Complete!", Slot(1, 2));
        // On completion, the description changes to the hand-in instruction.
        Assert.Equal("Tell the Elder the orb is awake.", Slot(1, 1));

        Play("key T", "hold S 0.8", "key E", "click Continue");
        Assert.Equal(1, quests.numQuests);
        Assert.Equal(new[] { "Meet the Villager", "Talk to the villager south of the totem.", "Complete!" }, new[] { 0, 1, 2 }.Select(i => Slot(1, i)));
        // Handing in at the NPC at y -26.5 clears "Wake the Earth", the remaining quest moves up
        // into slot 1, and slot 2 hides.
        Assert.False(Any("questSlot2").activeSelf);

        // After a battle the cleared quest stays out of the log and the active one stays in.
        Play("key T", "hold D 3.8", "wait 3", "key Mouse0", "key K", "key Mouse0", "wait 3", "key T", "hold S 0.8");
        // The manager is looked up again because the scene has changed twice since quests was
        // taken.
        Assert.Equal(1, Find<QuestManager>().numQuests);
        Assert.Equal("Meet the Villager", Slot(1, 0));
    }

    [Fact]
    public void PotionsArePickedUpAndHealFromTheInventory()
    {
        NewGame();
        Inventory inventory = Find<InventoryData>().inventoryCopy;
        // A 1.5 walks 30 units west, to x -22, onto the first potion.
        Play("hold A 1.5");
        Assert.Single(inventory.itemList);
        // A picked-up potion loses its SpriteRenderer component altogether.
        Assert.Null(Any("HealthPotion1").GetComponent<SpriteRenderer>());
        Play("hold A 0.3");
        Assert.Equal(2, inventory.itemList.Count);
        Play("key I");
        Assert.Equal(2, Engine.Objects.Count(go => go.name == "itemSlotTemplate(Clone)" && go.activeInHierarchy));
        Assert.Equal("Health Potion", Named("itemSlotTemplate(Clone)").GetComponentsInChildren<Text>()[0].text);

        Stats.currentHP = 60;
        Play("click itemSlotTemplate(Clone)");
        Assert.Equal(85, Stats.currentHP);
        Assert.Single(inventory.itemList);
        Assert.Equal(85f, Bar("playerHealth"));
        Assert.Equal("85/ 100", TextOf("currentHealth"));
        Play("click itemSlotTemplate(Clone)");
        Assert.Equal(100, Stats.currentHP);
        Assert.Empty(inventory.itemList);
        // Once the last item is used, its slot object is gone.
        Assert.Null(Named("itemSlotTemplate(Clone)"));
        Play("key I");
        Assert.False(Any("UI_Inventory").activeSelf);
    }

    [Fact]
    public void AnEnemyChasesAndTouchingItSavesTheGameAndStartsABattle()
    {
        NewGame();
        EnemyAI enemy = Any("EarthSkeleton").GetComponent<EnemyAI>();
        Play("hold D 0.3", "key E", "hold D 3.2");
        // After the orb, D 3.2 takes the player to x 78, and the enemy at x 84 has not moved yet.
        AssertAt(84, -10.5f, enemy.transform.position);
        Play("hold D 0.1");
        Assert.True(enemy.alertSprite.gameObject.activeSelf);
        // At x 80 the enemy shows its alert and moves toward the player.
        Assert.True(enemy.transform.position.x < 84);
        Play("hold A 0.5", "wait 3");
        AssertAt(84, -10.5f, enemy.transform.position);
        // After the player backs off to x 70, the enemy returns to its post and counts as unseen
        // again.
        Assert.True(enemy.playerNotYetSeen);

        Find<InventoryData>().inventoryCopy.AddItem(Any("HealthPotion1").GetComponent<ItemData>().item);
        Play("hold D 0.6", "wait 0.5");
        Assert.False(enemy.canMove);
        Player saved = ScriptableObject.CreateInstance<Player>();
        JsonUtility.FromJsonOverwrite(Saved("playerData.json"), saved);
        // The saved x is the player's x plus 3, and y is the path's -10.5. The 3 earth comes from
        // the orb used at the start.
        Assert.Equal(PlayerAt.x + 3, saved.xPos, 2);
        Assert.Equal(-10.5f, saved.yPos);
        Assert.Equal(3, saved.earthResources);
        Assert.Contains("\"unitName\":\"Earth Skeleton\"", Saved("enemyData.json"));
        Assert.Contains("Health Potion", Saved("Inventory.json"));
        // Slot 0 of interactedObjects is set by the orb used at the start.
        Assert.True(GameManager.instance.interactedObjects[0]);
        Assert.Equal(2, GameManager.instance.itemsPickedUp.Length);
        Assert.Equal(2, GameManager.instance.questsActive.Length);
        Play("wait 2");
        // The battle scene loads about 2 s after contact.
        Assert.Equal("BattleScene", Scene);
    }

    [Fact]
    public void ASpendThatFailsAfterAnOrbLeavesTheSpenderUnused()
    {
        NewGame();
        // The walk ends at x 50, the fire spender, with 0 fire.
        Play("hold D 0.3", "key E", "hold D 1.8", "key E");
        Assert.Equal("Insufficient resources!", TextOf("informationText"));
        // A failed spend leaves the spender unmarked, so it can be used again later.
        Assert.False(At("SpendFire").interacted);
        Assert.Equal(0f, Bar("fireSlider"));
        Play("hold D 0.3", "key E");
        // At x 56, with HP already at 100, Heal neither heals nor hides.
        Assert.True(Any("Heal").activeSelf);
        Assert.False(At("Heal").interacted);
        Assert.Equal(100, Stats.currentHP);
    }

    [Fact]
    public void ResourcesStayWithinTheirCapAndASpendNeedsTwo()
    {
        NewGame();
        Play("key R", "key R", "key R", "key R");
        // Four presses of R would give 12 of each, but every bar stops at 10.
        Assert.Equal(new[] { 10f, 10f, 10f, 10f }, new[] { "earthSlider", "airSlider", "fireSlider", "waterSlider" }.Select(Bar));
        Play("hold D 0.3", "key E");
        Assert.Equal(10, Stats.earthResources);
        // An orb used at the cap adds nothing and shows no message.
        Assert.Equal("", TextOf("informationText"));

        Stats.waterResources = 1;
        Play("hold D 1.5", "key E");
        Assert.Equal("Insufficient resources!", TextOf("informationText"));
        Assert.Equal(1, Stats.waterResources);
        Assert.False(At("SpendWater").interacted);
        Play("key R", "key E");
        // R raises water from 1 to 4, and the retried spend takes 2.
        Assert.Equal(2, Stats.waterResources);
        Assert.Equal(2f, Bar("waterSlider"));
        Assert.True(At("SpendWater").interacted);
    }

    [Fact]
    public void PressingEAwayFromEveryObjectDoesNothing()
    {
        NewGame();
        // Play returns the host's printed output for the commands, which is empty here.
        Assert.Equal("", Play("key E"));
        Assert.True(Find<PlayerController>().canMove);
        Assert.DoesNotContain(Engine.Objects.SelectMany(go => go.GetComponents<Interactable>()), i => i.interacted);
        Assert.Equal(0, Stats.earthResources + Stats.airResources + Stats.fireResources + Stats.waterResources);
    }

    static Quest Extra(string name)
    {
        // Builds a quest with no NPC behind it, pointing at the totem, so the log can be filled
        // directly.
        Quest quest = new GameObject(name).AddComponent<Quest>();
        quest.questName = name;
        quest.target = Any("Totem");
        return quest;
    }

    [Fact]
    public void QuestSlotsShiftUpWhenAMiddleOneClearsAndHoldAtMostFour()
    {
        NewGame();
        QuestManager quests = Find<QuestManager>();
        quests.ReceiveQuest(Extra("First"));
        quests.ReceiveQuest(Extra("Second"));
        Play("hold S 1.1", "key E", "click Continue");
        quests.ReceiveQuest(Extra("Fourth"));
        // The two extra quests take slots 1 and 2, so the NPC's quest lands in slot 3.
        Assert.Equal("Meet the Villager", Slot(3, 0));

        Play("hold W 0.3", "key E", "click Continue", "click Continue");
        // With four quests in the log, the Elder's offer is refused, its quest stays unclaimed and
        // its icon stays up.
        Assert.Equal(4, quests.numQuests);
        Assert.False(Any("Elder").GetComponent<Quest>().interacted);
        Assert.True(Any("Elder").transform.Find("questIcon").gameObject.activeSelf);

        Play("hold W 0.3", "key E", "click Continue", "click Continue", "hold S 0.6", "key E", "click Continue");
        Assert.Equal(3, quests.numQuests);
        // Clearing slot 3 moves "Fourth" up into slot 3 and hides slot 4.
        Assert.Equal(new[] { "First", "Second", "Fourth" }, new[] { 1, 2, 3 }.Select(i => Slot(i, 0)));
        Assert.False(Any("questSlot4").activeSelf);
        Play("hold W 0.3");
        // Walking back to the Elder with room in the log puts "Wake the Earth" into slot 4 without
        // pressing E.
        Assert.Equal("Wake the Earth", Slot(4, 0));
    }

    [Fact]
    public void AFullInventoryLeavesThePickupInTheWorld()
    {
        NewGame();
        Inventory inventory = Find<InventoryData>().inventoryCopy;
        Item potion = Any("HealthPotion1").GetComponent<ItemData>().item;
        // Fourteen potions fill the inventory, so the walk onto the world potion must leave it
        // where it is.
        for (int i = 0; i < 14; i++)
        {
            inventory.AddItem(potion);
        }
        Play("hold A 1.5");
        Assert.Equal(14, inventory.itemList.Count);
        Assert.NotNull(Any("HealthPotion1").GetComponent<SpriteRenderer>());
        Assert.NotNull(Any("HealthPotion1").GetComponent<Collider2D>());
        Assert.False(Any("HealthPotion1").GetComponent<ItemData>().itemCopy.pickedUp);
    }
}
