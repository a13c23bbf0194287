// The way into a game and back out of it: the main menu, the intro, the name screen, the overworld's
// restoration of a saved game, the pause menu, the music and the LevelLoader.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// This sequence replays the intro from its first Continue through the end of the conversation.
    /// The 4 seconds cover the timeline until IntroScene loads.
    /// </summary>
    static readonly string[] Intro = { "click Continue", "click Continue", "click Continue", "click Continue", "wait 4" };

    static bool Interacted(string name) => Named(name).GetComponent<Interactable>().interacted;

    static Quest Elder => Named("Elder").GetComponent<Quest>();

    /// <summary>
    /// Counts the items in the inventoryCopy held by the player's InventoryData.
    /// </summary>
    static int Items => Find<PlayerController>().GetComponent<InventoryData>().inventoryCopy.GetItemList().Count;

    [Fact]
    public void MenuStartsTheIntroTogglesCreditsAndQuits()
    {
        Start();
        // The P key and the Play button both lead to IntroAnimScene. Start is called again before
        // each path so every check begins in a fresh menu.
        Assert.Contains("scene: IntroAnimScene", Play("key P", "wait 2"));
        Start();
        Assert.Contains("scene: IntroAnimScene", Play("click Play", "wait 2"));
        Start();
        Play("click Credits");
        Assert.NotNull(Named("creditsMenu"));
        // A second Credits click closes the panel the first one opened.
        Play("click Credits");
        Assert.Null(Named("creditsMenu"));
        Play("click Quit");
        Assert.True(Engine.QuitRequested);
    }

    // Saved arrays that do not match the scene's objects are not restored.
    [Fact]
    public void ContinueLoadsTheSavedGame()
    {
        NewGame("Cy");
        Start();
        // Every flag is set true, so any restore would show up below as Earth interacted,
        // HealthPotion1 without its collider, or the Elder active.
        GameManager.instance.interactedObjects = Enumerable.Repeat(true, 12).ToArray();
        GameManager.instance.itemsPickedUp = new[] { true, true, true };
        // The chained assignment makes all three fields share one array instance.
        GameManager.instance.questsActive = GameManager.instance.questsCompleted = GameManager.instance.dialogueInteracted = new[] { true, true, true };
        // Continue needs just over 2 seconds of transition before MainScene is loaded.
        string output = Play("click Continue", "wait 2.1");
        Assert.Contains("scene: MainScene", output);
        Assert.DoesNotContain("Exception", output);
        Assert.Equal("Cy", Find<PlayerController>().playerName.text);
        // (8, -10.5, 0) is the spawn point. The pause and restart tests check for it too.
        Assert.Equal(new Vector3(8, -10.5f, 0), Find<PlayerController>().transform.position);
        Assert.False(Interacted("Earth"));
        Assert.NotNull(Named("HealthPotion1").GetComponent<BoxCollider2D>());
        Assert.False(Elder.currentlyActive);
    }

    // The pause menu stopped time; the menu's Continue must not wait on it.
    [Fact]
    public void ContinueWorksAfterThePauseMenusMenu()
    {
        NewGame();
        // Escape pauses and sets timeScale to 0. Menu must put it back to 1, or the scene
        // transition behind Continue would not advance.
        Play("key Escape", "click Menu", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("scene: MainScene", Play("click Continue", "wait 2.1"));
    }

    [Fact]
    public void IntroTypesEachLineThenPlaysTheTimelineAndOpensTheNameScreen()
    {
        Start();
        Play("click Play", "wait 2");
        var intro = Find<IntroSceneDialogue>();
        string output = Play("click Continue");
        Assert.Contains("audio dialogueSound: Typing", output);
        Assert.Equal("Elder", intro.nameText.text);
        // Right after the click the line is only partly typed. After 3 seconds it is complete.
        Assert.StartsWith("L", intro.dialogueText.text);
        Assert.NotEqual("Long ago the four elements kept this land in balance.", intro.dialogueText.text);
        Play("wait 3");
        Assert.Equal("Long ago the four elements kept this land in balance.", intro.dialogueText.text);
        Play("click Continue", "wait 3");
        Assert.Equal("Then the gems of the totem were scattered, and the land fell to ruin.", intro.dialogueText.text);
        Play("click Continue", "wait 3");
        Assert.Equal("Gather the four gems and make the totem whole again.", intro.dialogueText.text);
        // After the last line the scene stays IntroAnimScene until the timeline ends. IntroScene
        // and its name InputField follow within 3 more seconds.
        Assert.Contains("end of convo", Play("click Continue", "wait 1"));
        Assert.Equal("IntroAnimScene", Scene);
        Assert.Contains("scene: IntroScene", Play("wait 3"));
        Assert.NotNull(Find<InputField>());
    }

    [Fact]
    public void NameEntryCreatesThePlayerAndItsSaves()
    {
        NewGame("Bea");
        // The name reaches playerData.json. The inventory is saved in JsonHelper's Items wrapper,
        // and Defeated.json holds the text Empty.
        Assert.Contains("\"unitName\":\"Bea\"", Saved("playerData.json"));
        Assert.Equal("{\"Items\":[]}", Saved("Inventory.json"));
        Assert.Equal("Empty", Saved("Defeated.json"));
        Assert.Equal("Bea", Find<PlayerController>().playerName.text);
    }

    // An orb, a gem, the Elder's quest and a potion, then a won battle against the Earth Skeleton.
    [Fact]
    public void OverworldRestoresTheSavedGame()
    {
        NewGame();
        Play("hold D 0.3", "key E", "hold A 0.3", "hold S 0.8", "key E", "click Continue", "click Continue", "wait 0.5");
        Play("hold W 0.8", "hold A 0.3", "key E", "wait 2", "hold A 1.2", "hold D 5.5");
        // The position at contact with the Earth Skeleton is recorded. After the battle the player
        // must come back 3 units to the right of it.
        Vector3 touched = Find<PlayerController>().transform.position;
        // These battle inputs end in a win, after which MainScene reloads.
        Play("wait 3", "key K", "wait 1", "key Mouse0");
        Assert.Contains("scene: MainScene", Play("wait 3"));
        Assert.Equal("Ann", Find<PlayerController>().playerName.text);
        Assert.Equal(touched + new Vector3(3, 0, 0), Find<PlayerController>().transform.position);
        // The XP, the earth slider and the single inventory item reflect the orb, the quest and
        // the potion gained before the fight.
        Assert.Equal(60, Find<ResourceManager>().playerXP.value);
        Assert.Equal(8, Named("earthSlider").GetComponent<Slider>().value);
        Assert.Equal(1, Items);
        // The beaten Earth Skeleton is gone, while the FireBoss that was never fought is still
        // there.
        Assert.Null(Named("EarthSkeleton"));
        Assert.NotNull(Named("FireBoss"));
        Assert.True(Interacted("Earth") && Interacted("GreenGem"));
        Assert.False(Interacted("Water"));
        Assert.NotNull(Named("greenGem"));
        // A picked-up potion keeps its object but loses its BoxCollider2D. The untouched
        // HealthPotion2 keeps its collider.
        Assert.Null(Named("HealthPotion1").GetComponent<BoxCollider2D>());
        Assert.NotNull(Named("HealthPotion2").GetComponent<BoxCollider2D>());
        Assert.True(Elder.currentlyActive && Elder.isComplete);
        Assert.Equal("Wake the Earth", Named("questName").GetComponent<Text>().text);
    }

    [Fact]
    public void EscapePausesAndResumesAndThePauseMenuTogglesCreditsAndQuits()
    {
        NewGame();
        // Holding D while paused does not move the player, as the unchanged spawn position shows.
        Play("key Escape", "hold D 0.3");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Named("pauseMenuUI"));
        Assert.Equal(new Vector3(8, -10.5f, 0), Find<PlayerController>().transform.position);
        Play("click Credits");
        Assert.NotNull(Named("creditsMenu"));
        Play("click Credits");
        Assert.Null(Named("creditsMenu"));
        // Escape resumes just as Resume does. Both restore timeScale to 1 and remove the pause
        // menu.
        Play("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Named("pauseMenuUI"));
        Play("key Escape", "click Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Named("pauseMenuUI"));
        Play("key Escape", "click Quit");
        Assert.True(Engine.QuitRequested);
    }

    // An orb, the Elder's quest and a potion; the enemy's touch stores them all, the potion in the
    // inventory file. After Restart none is left and Escape pauses again.
    [Fact]
    public void RestartResetsTheGame()
    {
        NewGame();
        Play("hold D 0.3", "key E", "hold A 0.3", "hold S 0.8", "key E", "click Continue", "click Continue", "wait 0.5");
        // Escape after the enemy's touch opens the pause menu, whose Restart is clicked next.
        Play("hold W 0.8", "hold A 1.5", "hold D 5.5", "key Escape");
        PlayerController before = Find<PlayerController>();
        Play("click Restart", "wait 1");
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // detect.
        Assert.True(before == null);
        Assert.Equal(new Vector3(8, -10.5f, 0), Find<PlayerController>().transform.position);
        Assert.Equal(0, Named("earthSlider").GetComponent<Slider>().value);
        Assert.False(Interacted("Earth"));
        Assert.NotNull(Named("HealthPotion1").GetComponent<BoxCollider2D>());
        Assert.False(Elder.currentlyActive);
        // Restart clears the saved progress too: Defeated.json is back to Empty and the inventory
        // holds no items.
        Assert.Equal("Empty", Saved("Defeated.json"));
        Assert.Equal(0, Items);
        // The pause menu must open again after Restart.
        Play("key Escape");
        Assert.NotNull(Named("pauseMenuUI"));
    }

    [Fact]
    public void ANewGameAfterThePauseMenusMenuStartsAndSavesTheNewName()
    {
        NewGame("Ann");
        // Menu from the pause menu goes back to MainMenu, and a full new game from there must
        // replace the name Ann.
        Assert.Contains("scene: MainMenu", Play("key Escape", "click Menu", "wait 0.1"));
        Assert.Contains("scene: IntroAnimScene", Play("click Play", "wait 2"));
        Play(Intro);
        // The typed name is entered in IntroScene's InputField, and MainScene is loaded within 2
        // seconds.
        Play("type Bob", "wait 2");
        Assert.Equal("MainScene", Scene);
        Assert.Contains("\"unitName\":\"Bob\"", Saved("playerData.json"));
        Assert.Equal("Bob", Find<PlayerController>().playerName.text);
    }

    [Fact]
    public void MenuMusicLastsUntilTheOverworldWhoseMusicAlternatesItsTwoClips()
    {
        Start();
        Play("click Play", "wait 2");
        Play(Intro);
        Assert.Equal("IntroScene", Scene);
        // MenuMusic keeps playing through the intro and is gone once MainScene loads.
        Assert.True(Named("MenuMusic").GetComponent<AudioSource>().isPlaying);
        Play("type Ann", "wait 2");
        Assert.Null(Named("MenuMusic").GetComponent<AudioSource>());
        Assert.Equal("InCircles", Named("AudioManager").GetComponent<AudioSource>().clip.name);
        // The overworld starts on InCircles and switches clips every 21 seconds.
        Assert.Contains("audio AudioManager: CycadConga", Play("wait 21"));
        Assert.Contains("audio AudioManager: InCircles", Play("wait 21"));
    }

    // The boss in the ruins, then BattleMenu's Run, T back to the spawn and the Earth Skeleton.
    [Fact]
    public void BattlesPlayBossOrRegularMusic()
    {
        NewGame();
        // Walking south into the ruins starts a boss battle with bossMusic and no regularMusic.
        Assert.Contains("audio bossMusic: BossBattle", Play("hold S 2.4", "wait 3"));
        Assert.Null(Named("regularMusic"));
        // Run leaves the boss fight, T returns to the spawn, and the walk east reaches the Earth
        // Skeleton's regular battle.
        Assert.Contains("audio regularMusic: Battle", Play("click Run", "wait 0.1", "key T", "hold D 5.5", "wait 3"));
        Assert.Null(Named("bossMusic"));
    }

    [Fact]
    public void LevelLoaderClickOpensTheBattleAfterItsTransition()
    {
        NewGame();
        Play("hold D 5.5");
        Start("LevelLoader");
        // The click starts the transition, but BattleScene is loaded only once it has run, within
        // 1.1 seconds.
        Assert.DoesNotContain("scene: BattleScene", Play("key Mouse0"));
        string output = Play("wait 1.1");
        Assert.Contains("scene: BattleScene", output);
        Assert.Contains("Earth Skeleton picks a fight.", output);
    }
}
