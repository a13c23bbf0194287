// The battle. The BattleSystem's buttons are named after its fields and wired to its handlers.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class Scenes
{
    /// <summary>
    /// Builds the battle from code: every object is created, named after the BattleSystem field it
    /// fills, and assigned to that field, so the battle reaches it through the field and the host's
    /// commands can find it by that name.
    /// </summary>
    void BattleScene()
    {
        Transform canvas = Ui("Canvas", null).transform;
        // The BattleSystem sits on its own object, outside the canvas; the rest of the method
        // fills its public fields one by one.
        BattleSystem battle = Make("BattleSystem").AddComponent<BattleSystem>();
        // The player prefab comes from PlayerPrefab, so its PlayerController is already disabled.
        battle.playerPrefab = PlayerPrefab();
        GameObject enemy = Make("Enemy");
        // The battle enemy always carries the Skeleton asset here; the Boss asset is only placed
        // in the overworld by MainScene.
        enemy.AddComponent<EnemyData>().enemy = assets.Skeleton;
        // Only the object returned by Engine.Prefab is kept; the battle receives that, not the
        // enemy object built above.
        battle.enemyPrefab = Engine.Prefab(enemy);
        GameObject item = Make("Item");
        item.AddComponent<ItemData>().item = assets.HealthPotion;
        battle.itemPrefab = Engine.Prefab(item);
        // The two stand positions are 1000 units apart on the x axis: the player at -500 and the
        // enemy at 500, both with no parent.
        battle.playerBattleLocation = Make("playerBattleLocation", null, -500, 0).transform;
        battle.enemyBattleLocation = Make("enemyBattleLocation", null, 500, 0).transform;

        battle.playerHUD = Hud("playerHUD", canvas);
        // Only the player's HUD and its health slider are tagged; the enemy HUD gets no tags.
        // MainScene tags its own health bar HealthBar as well, so each scene has one object with
        // that tag.
        battle.playerHUD.tag = "PlayerHUD";
        battle.playerHUD.healthSlider.tag = "HealthBar";
        battle.enemyHUD = Hud("enemyHUD", canvas);
        battle.dialogueText = Label("dialogueText", canvas);
        battle.rewardsText = Label("rewardsText", canvas);
        // rewardsText starts inactive, and Game reports only active Text, so its value is not
        // printed until something activates it.
        battle.rewardsText.gameObject.SetActive(false);

        // Each button's name is the field name, so a command such as "click AttackButton" finds
        // it. Its one listener is the matching BattleSystem handler.
        battle.AttackButton = Press("AttackButton", canvas, battle.OnAttackButton);
        battle.MixAttackButton = Press("MixAttackButton", canvas, battle.OnMixedAttackButton);
        battle.MixBuffButton = Press("MixBuffButton", canvas, battle.OnMixedBuffButton);
        battle.HealButton = Press("HealButton", canvas, battle.OnHealButton);
        battle.UseItemMenuButton = Press("UseItemMenuButton", canvas, battle.OnUseItemMenuButton);
        battle.UseItemButton = Press("UseItemButton", canvas, battle.OnUseItemButton);
        battle.RunAwayButton = Press("RunAwayButton", canvas, battle.OnRunButton);
        battle.MeleeButton = Press("MeleeButton", canvas, battle.OnMeleeButton);
        battle.BackButton = Press("BackButton", canvas, battle.OnBackButton);
        battle.DoMixedAttackButton = Press("DoMixedAttackButton", canvas, battle.OnExecuteMixedAttackOrBuff);
        battle.ClearButton = Press("ClearButton", canvas, battle.OnClearButton);
        battle.UseEarth = Press("UseEarth", canvas, battle.OnUseEarthButton);
        battle.UseAir = Press("UseAir", canvas, battle.OnUseAirButton);
        battle.UseFire = Press("UseFire", canvas, battle.OnUseFireButton);
        battle.UseWater = Press("UseWater", canvas, battle.OnUseWaterButton);
        // MixButton is Press plus an Outline component; only the four Mix buttons get one.
        battle.MixEarth = MixButton("MixEarth", canvas, battle.OnMixEarth);
        battle.MixAir = MixButton("MixAir", canvas, battle.OnMixAir);
        battle.MixFire = MixButton("MixFire", canvas, battle.OnMixFire);
        battle.MixWater = MixButton("MixWater", canvas, battle.OnMixWater);

        // Blank, active Images named after their fields; nothing sets their sprites.
        battle.EnemyBackground = Picture("EnemyBackground", canvas);
        battle.Earth1 = Picture("Earth1", canvas);
        battle.Earth2 = Picture("Earth2", canvas);
        battle.Air1 = Picture("Air1", canvas);
        battle.Air2 = Picture("Air2", canvas);
        battle.Fire1 = Picture("Fire1", canvas);
        battle.Fire2 = Picture("Fire2", canvas);
        battle.Water1 = Picture("Water1", canvas);
        battle.Water2 = Picture("Water2", canvas);
        // The icon groups get plain Images. The overlay groups also give each of their six child
        // images its own Animator.
        battle.playerEffectIcon = Effects("playerEffectIcon", canvas, false);
        battle.enemyEffectIcon = Effects("enemyEffectIcon", canvas, false);
        battle.playerEffectOverlay = Effects("playerEffectOverlay", canvas, true);
        battle.enemyEffectOverlay = Effects("enemyEffectOverlay", canvas, true);

        // The eight sprites are inactive, empty objects without an Image, unlike the backgrounds
        // below, which are active Images.
        battle.fireSprite = Hidden("fireSprite", canvas);
        battle.waterSprite = Hidden("waterSprite", canvas);
        battle.airSprite = Hidden("airSprite", canvas);
        battle.earthSprite = Hidden("earthSprite", canvas);
        battle.fireBossSprite = Hidden("fireBossSprite", canvas);
        battle.waterBossSprite = Hidden("waterBossSprite", canvas);
        battle.airBossSprite = Hidden("airBossSprite", canvas);
        battle.earthBossSprite = Hidden("earthBossSprite", canvas);
        battle.earthBkg = Picture("earthBkg", canvas);
        battle.airBkg = Picture("airBkg", canvas);
        battle.fireBkg = Picture("fireBkg", canvas);
        battle.waterBkg = Picture("waterBkg", canvas);

        battle.enemyNameText = Label("enemyNameText", canvas);
        battle.playerNameText = Label("playerNameText", canvas);
        battle.playerHPVal = Label("playerHPVal", canvas);
        battle.enemyHPVal = Label("enemyHPVal", canvas);
        battle.mainBKG = Ui("mainBKG", canvas);
        // The four element counts are children of elemAmounts, so deactivating that one object
        // hides all four.
        battle.elemAmounts = Ui("elemAmounts", canvas);
        battle.earthNum = Label("earthNum", battle.elemAmounts.transform);
        battle.airNum = Label("airNum", battle.elemAmounts.transform);
        battle.fireNum = Label("fireNum", battle.elemAmounts.transform);
        battle.waterNum = Label("waterNum", battle.elemAmounts.transform);
        battle.inventorySlots = Ui("inventorySlots", canvas);
        battle.transitionAnim = Anim("transitionAnim", canvas);
        battle.clickThroughImage = Picture("clickThroughImage", canvas);
        // Builds the same inventory panel as MainScene, with the same inactive slot template.
        battle.uI_Inventory = InventoryPanel(canvas);

        // Inactive until BattleSystem picks one, so only that one plays on waking.
        BattleMusicManager music = Make("BattleMusicManager").AddComponent<BattleMusicManager>();
        // The chained assignment gives BattleMusicManager and BattleSystem the same AudioSource.
        // Sound's music flag makes it loop and play on awake, over a 90-second clip.
        battle.bossMusic = music.bossMusic = Sound(Hidden("bossMusic", music.transform), "BossBattle", 90f, true);
        battle.regularMusic = music.regularMusic = Sound(Hidden("regularMusic", music.transform), "Battle", 90f, true);
        // One-second effect sounds on active objects. They neither loop nor play on awake, so they
        // are heard only when something plays them.
        battle.blindSound = Sound(Make("blindSound", canvas), "Blind", 1f);
        battle.burnSound = Sound(Make("burnSound", canvas), "Burn", 1f);
        battle.stunSound = Sound(Make("stunSound", canvas), "Stun", 1f);
        battle.steamSound = Sound(Make("steamSound", canvas), "Steam", 1f);
        battle.stormSound = Sound(Make("stormSound", canvas), "Storm", 1f);
        battle.mudSound = Sound(Make("mudSound", canvas), "Mud", 1f);
        battle.struckSound = Sound(Make("struckSound", canvas), "Struck", 1f);
        battle.hitSound1 = Sound(Make("hitSound1", canvas), "Hit", 1f);

        // The menu's Run button is a child of BattleMenu and is separate from RunAwayButton. A
        // click names only the object, so "Run" reaches this one.
        BattleMenu menu = Ui("BattleMenu", canvas).AddComponent<BattleMenu>();
        Press("Run", menu.transform, menu.RunButton);
    }

    /// <summary>
    /// Builds a BattleHUD with its labels and two sliders as children, each named after its field.
    /// Both HUDs share this layout.
    /// </summary>
    static BattleHUD Hud(string name, Transform canvas)
    {
        BattleHUD hud = Ui(name, canvas).AddComponent<BattleHUD>();
        hud.nameText = Label("nameText", hud.transform);
        hud.levelText = Label("levelText", hud.transform);
        hud.healthSlider = Bar("healthSlider", hud.transform);
        hud.xpSlider = Bar("xpSlider", hud.transform);
        hud.healthText = Label("healthText", hud.transform);
        hud.xpText = Label("xpText", hud.transform);
        return hud;
    }

    /// <summary>
    /// Same as Press, plus an Outline on the button's object.
    /// </summary>
    static Button MixButton(string name, Transform canvas, UnityAction onClick)
    {
        Button button = Press(name, canvas, onClick);
        button.gameObject.AddComponent<Outline>();
        return button;
    }

    // Six status images, in the order the battle indexes them: blind, burn, relaxed, storm, slow, dizzy.
    static GameObject Effects(string name, Transform canvas, bool animated)
    {
        // The group object is what the battle receives. The six images are its children, created
        // in the listed order.
        GameObject group = Ui(name, canvas);
        foreach (string effect in new[] { "Blind", "Burn", "Relaxed", "Storm", "Slow", "Dizzy" })
        {
            Image image = Picture(effect, group.transform);
            if (animated)
            {
                // The Animator goes on each child image, not on the group.
                image.gameObject.AddComponent<Animator>();
            }
        }
        return group;
    }
}
