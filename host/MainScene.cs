// The overworld. From the spawn beside the totem (8, -10.5): the orbs, spenders and the Heal object lie
// east along y -10.5 six units apart, the gems and then the pickups west, the NPCs south, the ordinary
// enemy far east and the boss far south in the ruins. Walking speed is 20 units a second.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Scenes
{
    void MainScene()
    {
        // Starts run in creation order: the interactables first, so that what SceneSetup restores finds them
        // set up, then SceneSetup, before the player, the HUD and the rest read the restored player.
        // The totem's Interactable comes before TotemBehavior, whose Start disables it.
        GameObject totemObject = Thing("Totem", "Totem", 8, -6, 3f);
        // Collects the Interactables so the loop near the end gives each one the same resources,
        // totem, text and level-complete UI. Index 0 is the totem's and index 1 is the Earth
        // orb's.
        var interactables = new List<Interactable> { totemObject.AddComponent<Interactable>() };
        TotemBehavior totem = totemObject.AddComponent<TotemBehavior>();
        // Offset of 0, 0, -10, the same value the camera and minimap use.
        totem.offset = new Vector3(0, 0, -10);
        // The four gem objects are inactive children of the totem.
        totem.greenGem = Hidden("greenGem", totem.transform);
        totem.blueGem = Hidden("blueGem", totem.transform);
        totem.redGem = Hidden("redGem", totem.transform);
        totem.yellowGem = Hidden("yellowGem", totem.transform);
        string[] tags = { "Earth", "Water", "Air", "Fire", "SpendEarth", "SpendWater", "SpendFire", "Heal" };
        for (int i = 0; i < tags.Length; i++)
        {
            // Each object is named and tagged with the same word, at x = 14 + 6i: Earth 14, Water
            // 20, Air 26, Fire 32, SpendEarth 38, SpendWater 44, SpendFire 50, Heal 56.
            interactables.Add(Thing(tags[i], tags[i], 14 + 6 * i, -10.5f, 2f).AddComponent<Interactable>());
        }
        string[] gems = { "GreenGem", "BlueGem", "RedGem", "YellowGem" };
        for (int i = 0; i < gems.Length; i++)
        {
            // Each gem is named by colour but tagged "Gem", at x = 2 - 6i: GreenGem 2, BlueGem -4,
            // RedGem -10, YellowGem -16. Each gets a SpriteRenderer in addition to its outline's.
            GameObject gem = Thing(gems[i], "Gem", 2 - 6 * i, -10.5f, 2f);
            gem.AddComponent<SpriteRenderer>();
            interactables.Add(gem.AddComponent<Interactable>());
        }
        SceneSetup setup = Make("SceneSetup").AddComponent<SceneSetup>();
        Transform canvas = Ui("Canvas", null).transform;
        Text interactionText = Label("interactionText", canvas);
        Animator transition = Anim("transitionAnim", canvas);

        // Starts at (8, -10.5), the same point as IntroScene's spawnLocation.
        GameObject playerObject = Make("Player", null, 8, -10.5f);
        PlayerParts(playerObject);
        PlayerController player = playerObject.GetComponent<PlayerController>();
        // The Animator and SpriteRenderer are added only here; the battle prefab from PlayerPrefab
        // has neither.
        player.animator = playerObject.AddComponent<Animator>();
        playerObject.AddComponent<SpriteRenderer>();
        player.playerName = Label("playerName", canvas);
        player.transitionAnim = transition;
        // The footsteps are private fields, so they are set by reflection, each with its own
        // 0.3-second clip.
        SetField(player, "footstep1", Sound(Make("footstep1", playerObject.transform), "Footstep1", 0.3f));
        SetField(player, "footstep2", Sound(Make("footstep2", playerObject.transform), "Footstep2", 0.3f));

        // Named "Main Camera", the name Game's show command looks for.
        SmoothCamera2D camera = Make("Main Camera").AddComponent<SmoothCamera2D>();
        camera.target = playerObject.transform;
        camera.offset = new Vector3(0, 0, -10);
        // Boundaries in the order left, right, top, bottom: x -100 and 110, y 40 and -160.
        camera.boundaries = new[] { Make("LeftBoundary", null, -100, 0).transform, Make("RightBoundary", null, 110, 0).transform, Make("TopBoundary", null, 0, 40).transform, Make("BottomBoundary", null, 0, -160).transform };
        camera.horizontalBuffer = 16;
        camera.verticalBuffer = 9;
        player.playerCam = camera;
        totem.playerCam = camera;
        CameraController minimap = Make("MinimapCamera").AddComponent<CameraController>();
        minimap.player = playerObject.transform;
        minimap.offset = new Vector3(0, 0, -10);

        ResourceManager resources = Ui("ResourceManager", canvas).AddComponent<ResourceManager>();
        resources.tag = "ResourceManager";
        ElementHUD elements = Ui("ElementHUD", canvas).AddComponent<ElementHUD>();
        elements.earthSlider = Bar("earthSlider", elements.transform);
        elements.airSlider = Bar("airSlider", elements.transform);
        elements.fireSlider = Bar("fireSlider", elements.transform);
        elements.waterSlider = Bar("waterSlider", elements.transform);
        // Both hover entries go on the ElementHUD object, so "hover ElementHUD on" shows the hover
        // text and "hover ElementHUD off" hides it.
        Hover(elements.gameObject, EventTriggerType.PointerEnter, resources.ShowHoverText);
        Hover(elements.gameObject, EventTriggerType.PointerExit, resources.HideHoverText);
        resources.elementHUD = elements;
        resources.playerHealth = Bar("playerHealth", canvas);
        resources.playerHealth.tag = "HealthBar";
        resources.playerXP = Bar("playerXP", canvas);
        resources.level = Label("level", canvas);
        resources.xpProgress = Label("xpProgress", canvas);
        resources.currentHealth = Label("currentHealth", canvas);
        resources.player = player;
        resources.informationText = Label("informationText", canvas);
        resources.earthHover = Label("earthHover", elements.transform);
        resources.airHover = Label("airHover", elements.transform);
        resources.fireHover = Label("fireHover", elements.transform);
        resources.waterHover = Label("waterHover", elements.transform);

        // The player and SceneSetup share the same panel instance.
        UI_Inventory inventory = InventoryPanel(canvas);
        player.uiInventory = inventory;
        setup.uI_Inventory = inventory;

        DialogueManager dialogue = Ui("DialogueManager", canvas).AddComponent<DialogueManager>();
        dialogue.nameText = Label("nameText", dialogue.transform);
        dialogue.dialogueText = Label("dialogueText", dialogue.transform);
        dialogue.interactionText = interactionText;
        dialogue.animator = dialogue.gameObject.AddComponent<Animator>();
        SetField(dialogue, "dialogueSound", Sound(Make("dialogueSound", dialogue.transform), "Typing", 0.05f));
        // The dialogue only advances when the Continue button is clicked.
        Press("Continue", dialogue.transform, dialogue.DisplayNextSentence);

        QuestManager quests = Ui("QuestManager", canvas).AddComponent<QuestManager>();
        // The quest panel is created inactive; its slots are children of it.
        quests.questUI = Ui("questUI", quests.transform, false);
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Ui("questSlot" + (i + 1), quests.questUI.transform);
            Label("questName", slot.transform);
            Label("questDescription", slot.transform);
            Label("questStatus", slot.transform);
            slot.SetActive(false);
            // Writes the first four entries of questSlots, so that array must already hold at
            // least four. Each slot starts inactive and has name, description and status labels.
            quests.questSlots[i] = slot;
        }

        PauseMenu pause = Ui("PauseMenu", canvas).AddComponent<PauseMenu>();
        pause.pauseMenuUI = Ui("pauseMenuUI", canvas);
        pause.creditsMenu = Credits(canvas);
        Press("Resume", pause.pauseMenuUI.transform, pause.Resume);
        Press("Menu", pause.pauseMenuUI.transform, pause.LoadMenu);
        Press("Restart", pause.pauseMenuUI.transform, pause.RestartGame);
        Press("Quit", pause.pauseMenuUI.transform, pause.QuitGame);
        Press("Credits", pause.pauseMenuUI.transform, pause.ToggleCredits);
        // Deactivated only after its buttons are created as its children.
        pause.pauseMenuUI.SetActive(false);

        GameObject levelComplete = Ui("levelCompleteUI", canvas);
        LevelComplete complete = levelComplete.AddComponent<LevelComplete>();
        complete.creditsMenu = Credits(levelComplete.transform);
        Press("Credits", levelComplete.transform, complete.ToggleCredits);
        // The level-complete Menu and Quit buttons call the pause menu's handlers.
        Press("Menu", levelComplete.transform, pause.LoadMenu);
        Press("Quit", levelComplete.transform, pause.QuitGame);
        levelComplete.SetActive(false);

        // Runs after every Interactable exists, including the gems.
        foreach (Interactable interactable in interactables)
        {
            interactable.rm = resources;
            interactable.totem = totem;
            interactable.interactionText = interactionText;
            interactable.levelCompleteUI = levelComplete;
        }
        for (int i = 0; i < 2; i++)
        {
            // Two potions at x -22 and -28, west of the last gem at -16. Each has a 2-unit trigger
            // and a PickUp tied to the shared inventory panel.
            GameObject pickup = Make("HealthPotion" + (i + 1), null, -22 - 6 * i, -10.5f);
            pickup.tag = "Item";
            Box(pickup, 2f, true);
            pickup.AddComponent<SpriteRenderer>();
            pickup.AddComponent<ItemData>().item = assets.HealthPotion;
            pickup.AddComponent<PickUp>().uiInventory = inventory;
        }

        // The Villager is 10 units south of the spawn. It is kept because the Scout's quest
        // targets it.
        GameObject npc = Npc("Villager", "NPC", 8, -20.5f, interactionText, new Dialogue
        {
            name = "Villager",
            sentences = new[] { "Welcome, traveller.", "The totem lies just north of here." },
            sentencesTwo = new[] { "Good luck out there." },
        });
        // The Elder's quest target is interactables[1], the Earth orb at x 14.
        Questgiver(Npc("Elder", "QuestNPC", 8, -26.5f, interactionText, new Dialogue
        {
            name = "Elder",
            sentences = new[] { "The earth orb to the east has gone quiet.", "Wake it for me." },
            sentencesTwo = new[] { "Have you woken the earth orb yet?" },
            sentencesThree = new[] { "The earth hums again. Thank you." },
        }), quests, "Wake the Earth", "Press E at the earth orb east of the totem.", "Tell the Elder the orb is awake.", interactables[1].gameObject);
        // The Scout's quest has an empty post-completion text.
        Questgiver(Npc("Scout", "QuestNPC", 8, -32.5f, interactionText, new Dialogue
        {
            name = "Scout",
            sentences = new[] { "Have you met the villager yet?" },
            sentencesTwo = new[] { "Go and talk to the villager." },
            sentencesThree = new[] { "So you have met. Good." },
        }), quests, "Meet the Villager", "Talk to the villager south of the totem.", "", npc);

        // The skeleton is on the spawn row at x 84, 28 units east of the Heal object. The boss is
        // 45.5 units south of the spawn.
        EnemyAt(assets.Skeleton, 84, -10.5f);
        EnemyAt(assets.Boss, 8, -56);

        GameObject music = Make("AudioManager");
        // Sound with music off leaves looping off; playOnAwake is then turned on by hand, so the
        // track plays once on waking.
        Sound(music, "InCircles", 20f).playOnAwake = true;
        AudioManager audioManager = music.AddComponent<AudioManager>();
        // Assets.Clip caches by name, so this is the same AudioClip the source above was given.
        audioManager.inCircles = assets.Clip("InCircles", 20f);
        audioManager.cycadConga = assets.Clip("CycadConga", 20f);
        Make("StopAudio").AddComponent<StopAudio>();
    }

    // A world object with a trigger, an outline as its first child and an Animator.
    static GameObject Thing(string name, string tag, float x, float y, float size)
    {
        // The outline child comes from Hidden, so it starts inactive. The Animator goes on the
        // object itself.
        GameObject thing = Make(name, null, x, y);
        thing.tag = tag;
        Box(thing, size, true);
        Hidden("outline", thing.transform).AddComponent<SpriteRenderer>();
        thing.AddComponent<Animator>();
        return thing;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        // The object is deactivated right after creation. For world objects this starts them
        // hidden; in UI it hides them until something activates them.
        GameObject hidden = Make(name, parent);
        hidden.SetActive(false);
        return hidden;
    }

    static GameObject Npc(string name, string tag, float x, float y, Text interactionText, Dialogue dialogue)
    {
        GameObject npc = Make(name, null, x, y);
        npc.tag = tag;
        Box(npc, 2f, true);
        // Unlike Thing's outline, the NPC's outline gets no SpriteRenderer.
        Hidden("outline", npc.transform);
        npc.AddComponent<DialogueTrigger>().dialogue = dialogue;
        NPCInteraction talk = npc.AddComponent<NPCInteraction>();
        talk.interactionText = interactionText;
        talk.NPCName = Label("NPCName", npc.transform);
        return npc;
    }

    static void Questgiver(GameObject npc, QuestManager quests, string title, string description, string afterwards, GameObject target)
    {
        Quest quest = npc.AddComponent<Quest>();
        quest.questName = title;
        quest.questDescription = description;
        quest.postCompletionDescription = afterwards;
        quest.target = target;
        quest.qManager = quests;
        // The quest icon is an active, empty child of the NPC.
        quest.questIcon = Make("questIcon", npc.transform);
    }

    // The third child marks the enemy's home.
    static void EnemyAt(Enemy asset, float x, float y)
    {
        // The object is named after the asset, which Assets.Load names from its file:
        // EarthSkeleton or FireBoss.
        GameObject enemy = Make(asset.name, null, x, y);
        enemy.tag = "Enemy";
        Box(enemy, 1f, true);
        enemy.AddComponent<EnemyData>().enemy = asset;
        EnemyController controller = enemy.AddComponent<EnemyController>();
        EnemyAI ai = enemy.AddComponent<EnemyAI>();
        ai.alertSprite = Hidden("alertSprite", enemy.transform).AddComponent<SpriteRenderer>();
        Transform label = Ui("enemyLabel", enemy.transform).transform;
        controller.enemyName = Label("enemyName", label);
        controller.enemyLevel = Label("enemyLevel", label);
        // The children are created in the order alertSprite, enemyLabel, homePos; a child added
        // before this one would shift it from third place.
        Make("homePos", enemy.transform);
        // Slow and short-sighted, so a player who walks straight at it touches it on the near side, and
        // comes back (3 units to the right of the contact) clear of it.
        ai.speed = 2;
        ai.maxRange = 5;
    }
}
