/*
 * Runs one turn-based battle between the player and a single elemental enemy. Start reads player,
 * enemy and inventory JSON from streaming assets, spawns both prefabs and overwrites their data
 * copies. It then picks sprite, background and music from the enemy's element or boss name, and
 * enters the SetupBattle state. Button handlers spend elemental resources, write dialogue and
 * start coroutines on the current state for attacks, mixed attacks, buffs, healing and running.
 * Most of them finish by setting hasUsedAction and switching to layout 3. UIChange decides which
 * controls each layout shows, and the damage and crit helpers are public for the states to call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BattleSystem : StateMachine
{
    public UI_Inventory uI_Inventory;
    public Inventory inventory;
    private State currentState;
    /// <summary>
    /// Copied from enemy.elem in Start. It picks the enemy sprite, the background, the
    /// effectiveness of each elemental attack and which resource EarnResources refills.
    /// </summary>
    public Enemy.ElementalType eType;

    public GameObject playerPrefab;
    public GameObject enemyPrefab;
    public GameObject itemPrefab;

    public Transform enemyBattleLocation;
    public Transform playerBattleLocation;

    public PlayerData playerData;
     public EnemyData enemyData;
     public InventoryData inventoryData;

    public Player player;
    public Enemy enemy;

    public BattleHUD playerHUD;
    public BattleHUD enemyHUD;
    public Text dialogueText;
    public Text rewardsText;
    /// <summary>
    /// Set true by the elemental, melee and mixed handlers. The heal and run handlers don't set it.
    /// </summary>
    public bool hasUsedAction;

    //UI
    public Button AttackButton;
    public Button MixAttackButton;
    public Button MixBuffButton;
    public Image EnemyBackground;
    public Button HealButton;
    public Button UseItemMenuButton;
    public Button UseItemButton;
    public Button RunAwayButton;
    public Button MeleeButton;
    public Button BackButton;
    public Button DoMixedAttackButton;
    public Button ClearButton;
    public Button UseEarth;
    public Button UseAir;
    public Button UseFire;
    public Button UseWater;
    public Button MixEarth;
    public Button MixAir;
    public Button MixFire;
    public Button MixWater;
    public Image Earth1;
    public Image Earth2;
    public Image Air1;
    public Image Air2;
    public Image Fire1;
    public Image Fire2;
    public Image Water1;
    public Image Water2;
    /// <summary>
    /// Mix picks use the codes 1 earth, 2 air, 3 fire, 4 water. Both stay 0 until MixAttackVisuals
    /// records a first and second pick.
    /// </summary>
    private bool oneElementSelected = false;
    private int elementOne = 0;
    private int elementTwo = 0;

    //Player & Enemy Status Effect icons
    public Image[] playerStatusIconArray = new Image[6];

    /// <summary>
    /// Like the player array above, each of these four six-slot arrays is overwritten in Start with
    /// the Image on the first six children of its parent object.
    /// </summary>
    public Image[] enemyStatusIconArray = new Image[6];

    public Image[] enemyEffectOverlayArray = new Image[6];

    public Image[] playerEffectOverlayArray = new Image[6];


    //Save stuff
    public string playerDataJson;
    /// <summary>
    /// Raw JSON read once in Start and applied onto the spawned copies with FromJsonOverwrite.
    /// </summary>
    public string enemyDataJson;

    //Mixed UI Stuff
    public bool mixingAttack;
    /// <summary>
    /// OnExecuteMixedAttackOrBuff checks mixingAttack before mixingBuff, so when both are true the
    /// attack branch runs.
    /// </summary>
    public bool mixingBuff;

    //Enemy Elemental Sprites
    public GameObject fireSprite;
    /// <summary>
    /// Start activates at most one of these eight sprite objects. A boss name match wins, otherwise
    /// the enemy's element decides.
    /// </summary>
    public GameObject waterSprite;
    public GameObject airSprite;
    public GameObject earthSprite;
    public GameObject fireBossSprite;
    public GameObject waterBossSprite;
    public GameObject airBossSprite;
    public GameObject earthBossSprite;
    /// <summary>
    /// Start hides all four backgrounds, then shows the one matching eType.
    /// </summary>
    public Image earthBkg;
    public Image airBkg;
    public Image fireBkg;
    public Image waterBkg;


    //Playing around with status effect UI stuff
    public GameObject playerEffectIcon;
    /// <summary>
    /// These four parents must each have at least six children carrying an Image, because Start
    /// reads children 0 to 5 from each.
    /// </summary>
    public GameObject enemyEffectIcon;
    public GameObject enemyEffectOverlay;
    public GameObject playerEffectOverlay;
    public Text enemyNameText;
    public Text playerNameText;
    public Text playerHPVal;
    public Text enemyHPVal;

    public GameObject mainBKG;
    public GameObject elemAmounts;
    /// <summary>
    /// Captured in Start. Layout 2 draws the counts panel 9 units below it, and layout 1 puts it
    /// back.
    /// </summary>
    public Vector3 elemAmountsPos;

    public Text earthNum;
    public Text airNum;
    public Text fireNum;
    public Text waterNum;

    //Current Player and Enemy Statuses
    public List<StatusEffect> playerStatuses;
    /// <summary>
    /// Both lists are created empty in Start.
    /// </summary>
    public List<StatusEffect> enemyStatuses;

    public bool enemyCharging;
    //Defence from before RELAXED, restored when it expires
    public int playerDefence;
    public int enemyDefence;
    /// <summary>
    /// Captured in Start before any layout moves the text. Layouts 0, 1, 2 and 4 restore it, and
    /// layout 3 draws the text 33 units lower.
    /// </summary>
    public Vector3 dialogueBoxPos;
    public GameObject inventorySlots;
    /// <summary>
    /// Parsed in Start into one JSON string per item.
    /// </summary>
    private string inventoryJson;

    //For Extraturns
    public int playerExtraTurn;
    public int enemyExtraTurn;
    public int playerTurnCount;
    public int enemyTurnCount;

    public Animator transitionAnim;
    /// <summary>
    /// Shown only by layout 3 and hidden by every other layout.
    /// </summary>
    public Image clickThroughImage;

    /// <summary>
    /// Start enables exactly one of these two music objects, depending on whether the enemy has one
    /// of the four boss names.
    /// </summary>
    public AudioSource bossMusic, regularMusic;
    public AudioSource blindSound, burnSound, stunSound, steamSound, stormSound, mudSound; //SFX for effects
    public AudioSource struckSound, hitSound1; //SFX for getting hit and hitting
    
    //Status Effect Update Animation Handlers
    public bool pBurnAlreadyActive;
    public bool pBlindAlreadyActive;
    public bool pDizzyAlreadyActive;
    public bool pRelaxedAlreadyActive;
    public bool pStormAlreadyActive;
    public bool pSlowAlreadyActive;
    public bool eBurnAlreadyActive;
    public bool eBlindAlreadyActive;
    public bool eDizzyAlreadyActive;
    public bool eRelaxedAlreadyActive;
    public bool eStormAlreadyActive;
    public bool eSlowAlreadyActive;

    /// <summary>
    /// Set in Start from enemy.elem. An element outside the four cases leaves its previous value.
    /// </summary>
    public string enemyTypeString;

    // Start is called before the first frame update
    void Start()
    {

        // A new battle always begins with no active status effects on either side.
        playerStatuses = new List<StatusEffect>();
        enemyStatuses = new List<StatusEffect>();

        // ReadAllText throws if any of the three files is absent, and the battle never reaches
        // SetState.
        playerDataJson = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "playerData.json"));
        // All three files are read before any object is spawned, so a missing file stops Start
        // before the prefabs exist.
        enemyDataJson = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "enemyData.json"));
        inventoryJson = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Inventory.json"));

        // All backgrounds are hidden first so that only the one chosen below is visible.
        fireBkg.gameObject.SetActive(false);
        airBkg.gameObject.SetActive(false);
        waterBkg.gameObject.SetActive(false);
        earthBkg.gameObject.SetActive(false);

        // Saved before any UIChange call, because the layouts move these two objects relative to
        // the saved positions.
        dialogueBoxPos = dialogueText.gameObject.transform.position;
        elemAmountsPos = elemAmounts.gameObject.transform.position;

        //Assgin Status effect overlays to their corresponding icons

        for(int i = 0; i <= 5; i++)
        {
            // GetChild(i) needs at least six children under each parent. Every icon and overlay
            // starts hidden.
            playerStatusIconArray[i] = playerEffectIcon.transform.GetChild(i).GetComponent<Image>();
            playerStatusIconArray[i].gameObject.SetActive(false);
            enemyStatusIconArray[i] = enemyEffectIcon.transform.GetChild(i).GetComponent<Image>();
            enemyStatusIconArray[i].gameObject.SetActive(false);
            enemyEffectOverlayArray[i] = enemyEffectOverlay.transform.GetChild(i).GetComponent<Image>();
            enemyEffectOverlayArray[i].gameObject.SetActive(false);
            playerEffectOverlayArray[i] = playerEffectOverlay.transform.GetChild(i).GetComponent<Image>();
            playerEffectOverlayArray[i].gameObject.SetActive(false);
        }


        GameObject temp;

        //Get Enemy data from prefab
        temp = Instantiate(enemyPrefab, enemyBattleLocation);
        // The enemy used for the whole battle is the spawned prefab's enemyCopy, whose fields are
        // then overwritten from enemyData.json.
        enemyData = temp.GetComponent<EnemyData>();
        enemy = enemyData.enemyCopy;

        //Get Player data from prefab
        temp = Instantiate(playerPrefab, playerBattleLocation);
        // The z scale of 0 flattens the spawned player. The position is then snapped to the world
        // position of the battle anchor.
        temp.transform.localScale = new Vector3(12f, 12f, 0f);
        temp.transform.position = playerBattleLocation.transform.position;
        // Disabling the controller stops its Update from running on the battle copy of the player.
        temp.GetComponent<PlayerController>().enabled = false;
        playerData = temp.GetComponent<PlayerData>();
        inventoryData = temp.GetComponent<InventoryData>();
        // The inventory and player used here are the copies held by the spawned prefab's
        // components.
        inventory = inventoryData.inventoryCopy;

        player = playerData.playerCopy;

        //Get funcitoning save data
        JsonUtility.FromJsonOverwrite(playerDataJson, player);
        // FromJsonOverwrite only replaces fields present in the JSON. Any field missing from the
        // file keeps the value the prefab copy already had.
        JsonUtility.FromJsonOverwrite(enemyDataJson, enemy);

        Debug.Log("File is not empty");

        // Each element of this array is itself the JSON of one item.
        string[] itemJsons = JsonHelper.FromJson<string>(inventoryJson);
            // Only one item object is spawned. The same Item instance is overwritten by each entry
            // in turn and passed to AddItem every time.
            GameObject itemObject = Instantiate(itemPrefab);
            ItemData itemData = itemObject.GetComponent<ItemData>();
            Item item = itemData.item;
        foreach (string itemJson in itemJsons){
            JsonUtility.FromJsonOverwrite(itemJson, item);
            inventory.AddItem(item);
        }

        // The UI gets the player data before SetInventory is called with the loaded inventory.
        uI_Inventory.playerData = playerData;
        uI_Inventory.SetInventory(inventory);

        //Elemental types for battle
        eType = enemy.elem;

        //Instantiate enemy sprite for that element

        //Boss Skeletons
        if(enemy.unitName == "Fire Boss")
        {
            // Boss names are tested before the element in one else-if chain, so a boss shows only
            // its boss sprite. The names must match exactly, including case.
            fireBossSprite.SetActive(true);
        }
        else if(enemy.unitName == "Air Boss")
        {
            airBossSprite.SetActive(true);
        }
        else if(enemy.unitName == "Water Boss")
        {
            waterBossSprite.SetActive(true);
        }
        else if(enemy.unitName == "Earth Boss")
        {
            earthBossSprite.SetActive(true);
        }

        //Skeletons
        else if(eType == Enemy.ElementalType.FIRE)
        {
            fireSprite.gameObject.SetActive(true);
        }
        else if(eType == Enemy.ElementalType.AIR)
        {
            airSprite.gameObject.SetActive(true);
        }
        else if(eType == Enemy.ElementalType.WATER)
        {
            waterSprite.gameObject.SetActive(true);
        }
        else if(eType == Enemy.ElementalType.EARTH)
        {
            earthSprite.gameObject.SetActive(true);
        }


        //Backgrounds
        if(eType == Enemy.ElementalType.FIRE)
        {
            // This chain is separate from the sprite chain above, so bosses also get the
            // background of their element.
            fireBkg.gameObject.SetActive(true);
        }
        else if(eType == Enemy.ElementalType.AIR)
        {
            airBkg.gameObject.SetActive(true);
        }
        else if(eType == Enemy.ElementalType.WATER)
        {
            waterBkg.gameObject.SetActive(true);
        }
        else if(eType == Enemy.ElementalType.EARTH)
        {
            earthBkg.gameObject.SetActive(true);
        }
        
        // The same four exact boss names choose boss music here and lock the run button in layout
        // 0.
        if(enemy.unitName == "Air Boss" || enemy.unitName == "Earth Boss" || enemy.unitName == "Fire Boss" || enemy.unitName == "Water Boss")
        {
            bossMusic.gameObject.SetActive(true);
            regularMusic.gameObject.SetActive(false);
        }
        else
        {
            bossMusic.gameObject.SetActive(false);
            regularMusic.gameObject.SetActive(true);
        }

        // Maps the element to a display word. Any other enum value leaves enemyTypeString
        // unchanged.
        switch (enemy.elem) //convert this for build to a string
        {
            case Enemy.ElementalType.FIRE:
                enemyTypeString = "Fire";
                break;
            case Enemy.ElementalType.AIR:
                enemyTypeString = "Air";
                break;
            case Enemy.ElementalType.WATER:
                enemyTypeString = "Water";
                break;
            case Enemy.ElementalType.EARTH:
                enemyTypeString = "Earth";
                break;
        }

        // After entering SetupBattle the screen is put in layout 3, which shows dialogue with no
        // action buttons.
        SetState(new SetupBattle(this));
        UIChange(3);
    }

    /// <summary>
    /// Keyboard shortcuts. K marks the enemy defeated and enters Won. R adds 5 to every resource
    /// with no maxResource cap, refreshes the counts and re-enables all eight element buttons. H
    /// restores full HP and updates the HUD.
    /// </summary>
    public void Update() {
        if(Input.GetKeyUp(KeyCode.K)) {
            enemy.isDefeated = true;
            SetState(new Won(this));

        }
        if(Input.GetKeyUp(KeyCode.R)) {
            player.earthResources += 5;
            player.airResources += 5;
            player.fireResources += 5;
            player.waterResources += 5;

            earthNum.text = player.earthResources.ToString();
            airNum.text = player.airResources.ToString();
            fireNum.text = player.fireResources.ToString();
            waterNum.text = player.waterResources.ToString();

            // Layouts 1 and 2 only ever set these buttons non-interactable. Apart from
            // ResetMixingVars for the Mix buttons, this shortcut is the only place in this class
            // that turns them back on.
            UseEarth.interactable = true;
            UseAir.interactable = true;
            UseFire.interactable = true;
            UseWater.interactable = true;

            MixEarth.interactable = true;
            MixAir.interactable = true;
            MixFire.interactable = true;
            MixWater.interactable = true;
        }
        if(Input.GetKeyUp(KeyCode.H)) {
            player.currentHP = player.maxHP;
            playerHUD.setHP(player.currentHP, player);
        }
    }

    public void OnAttackButton() {
        // Layout 2 shows the four single-element attack buttons with their resource counts.
        UIChange(2);
    }

    public void ResetResources() {
        // Writes the battle copy's four resource counts into playerData.player, which is a
        // separate field from the playerCopy used during battle.
        playerData.player.earthResources = player.earthResources;
        playerData.player.airResources = player.airResources;
        playerData.player.fireResources = player.fireResources;
        playerData.player.waterResources = player.waterResources;
    }

    /// <summary>
    /// Adds 5 of the enemy's element, capped at maxResource. For example, with a max of 20, a count
    /// of 17 becomes 22 and is clamped to 20, while a count already at 20 is skipped.
    /// </summary>
    public void EarnResources() {
        if(eType == Enemy.ElementalType.EARTH) {
            if(player.earthResources < player.maxResource) {
                player.earthResources += 5;
                if(player.earthResources > player.maxResource)
                    player.earthResources = player.maxResource;
            }
        }
        else if(eType == Enemy.ElementalType.AIR) {
            if(player.airResources < player.maxResource) {
                player.airResources += 5;
                if(player.airResources > player.maxResource)
                    player.airResources = player.maxResource;
            }
        }
        else if(eType == Enemy.ElementalType.FIRE) {
            if(player.fireResources < player.maxResource) {
                player.fireResources += 5;
                if(player.fireResources > player.maxResource)
                    player.fireResources = player.maxResource;
            }
        }
        else if(eType == Enemy.ElementalType.WATER) {
            if(player.waterResources < player.maxResource) {
                player.waterResources += 5;
                if(player.waterResources > player.maxResource)
                    player.waterResources = player.maxResource;
            }
        }
    }

    public void DisplayDialogue(string dialogue) {
        // The wait coroutine is started but not returned, so the caller carries on at once. The
        // coroutine simply ends on the next left click.
        dialogueText.text = dialogue;
        StartCoroutine(WaitForPlayerClick(KeyCode.Mouse0));
    }

    //$ Combat Buttons--------------------------
    //Elemental Attack buttons

    public void OnUseEarthButton()
    {
        // There is no count check here. Layout 2 disables the button when the count is 0. Against
        // AIR the attack is flagged effective with a crit roll. Against FIRE it uses the
        // three-argument call with no crit. Any other element gets a plain crit roll.
        player.earthResources--;
        earthNum.text = playerData.player.earthResources.ToString();

        dialogueText.text = "You used an earth attack!";

        if(eType == Enemy.ElementalType.AIR)
        {
            StartCoroutine(state.PlayerAttack(true, GenerateCrit(player.luck)));
        }
        else if(eType == Enemy.ElementalType.FIRE)
        {
            StartCoroutine(state.PlayerAttack(false, false, true));
        }
        else
        {
            StartCoroutine(state.PlayerAttack(false, GenerateCrit(player.luck)));
        }

        hasUsedAction = true;
        UIChange(3);
        //Uses Earth resource
    }

    public void OnUseAirButton()
    {
        // Effective against WATER. Against EARTH it takes the three-argument call with no crit
        // roll.
        player.airResources--;
        airNum.text = playerData.player.airResources.ToString();

        dialogueText.text = "You used an air attack!";

        if(eType == Enemy.ElementalType.WATER)
        {
            StartCoroutine(state.PlayerAttack(true, GenerateCrit(player.luck)));
        }
        else if(eType == Enemy.ElementalType.EARTH)
        {
            StartCoroutine(state.PlayerAttack(false, false, true));
        }
        else
        {
            StartCoroutine(state.PlayerAttack(false, GenerateCrit(player.luck)));
        }

        hasUsedAction = true;
        UIChange(3);
    }

    public void OnUseFireButton()
    {
        // Effective against EARTH. Against WATER it takes the three-argument call with no crit
        // roll.
        player.fireResources--;
        fireNum.text = playerData.player.fireResources.ToString();

        dialogueText.text = "You used a fire attack!";

        if(eType == Enemy.ElementalType.EARTH)
        {
            StartCoroutine(state.PlayerAttack(true, GenerateCrit(player.luck)));
        }
        else if(eType == Enemy.ElementalType.WATER)
        {
            StartCoroutine(state.PlayerAttack(false, false, true));
        }
        else
        {
            StartCoroutine(state.PlayerAttack(false, GenerateCrit(player.luck)));
        }

        hasUsedAction = true;
        UIChange(3);
    }

    public void OnUseWaterButton()
    {
        // Effective against FIRE. Against AIR it takes the three-argument call with no crit roll.
        // The four elements form a cycle in which each is effective against one other and gets the
        // three-argument form against the one effective against it.
        player.waterResources--;
        waterNum.text = playerData.player.waterResources.ToString();

        dialogueText.text = "You used a water attack!";

        if(eType == Enemy.ElementalType.FIRE)
        {
            StartCoroutine(state.PlayerAttack(true, GenerateCrit(player.luck)));
        }
        else if(eType == Enemy.ElementalType.AIR)
        {
            StartCoroutine(state.PlayerAttack(false, false, true));
        }
        else
        {
            StartCoroutine(state.PlayerAttack(false, GenerateCrit(player.luck)));
        }

        hasUsedAction = true;
        UIChange(3);
    }

    /// <summary>
    /// Melee spends no resource and always rolls for a crit using the player's luck.
    /// </summary>
    public void OnMeleeButton() {
        dialogueText.text = "You punched " + enemy.unitName + "!";
        StartCoroutine(state.Melee(GenerateCrit(player.luck)));
        hasUsedAction = true;

        UIChange(3);
    }

    public void OnMixedAttackButton() {
        // Picks and highlights are cleared before layout 1 is shown, so a new mix always starts
        // from no selected elements.
        ResetMixingVars();
        mixingAttack = true;
        UIChange(1);
    }

    public void OnMixedBuffButton() {
        ResetMixingVars();
        mixingBuff = true;
        UIChange(1);
    }

    /// <summary>
    /// Resets the picks and hides both slot images for every element, so a new pair can be chosen.
    /// The execute button waits for that pair, as in UIChange(1).
    /// </summary>
    public void OnClearButton() {
        ResetMixingVars();
        // mixingBuff is left as it was, and mixingAttack is checked first at execution, so after a
        // clear the attack branch runs.
        mixingAttack = true;
        DoMixedAttackButton.interactable = false;
        Earth1.gameObject.SetActive(false);
        Earth2.gameObject.SetActive(false);
        Air1.gameObject.SetActive(false);
        Air2.gameObject.SetActive(false);
        Fire1.gameObject.SetActive(false);
        Fire2.gameObject.SetActive(false);
        Water1.gameObject.SetActive(false);
        Water2.gameObject.SetActive(false);
    }

    public void OnUseItemMenuButton() {
        // Layout 4 shows the inventory UI and a back button.
        UIChange(4);
    }

    public void OnUseItemButton() {

        return;
    }

    //Button Visibilities based on boolean value of bool passed in
    public void UIChange(int begAction) {
        switch(begAction) {
                case 0:
                    dialogueText.gameObject.transform.position = dialogueBoxPos;
                    dialogueText.text = "What will you do?";
                    AttackButton.gameObject.SetActive(true);
                    RunAwayButton.gameObject.SetActive(true);
                    UseItemMenuButton.gameObject.SetActive(true);
                    MeleeButton.gameObject.SetActive(true);
                    EnemyBackground.gameObject.SetActive(false);
                    mainBKG.gameObject.SetActive(true);
                    elemAmounts.gameObject.SetActive(false);
                    ClearButton.gameObject.SetActive(false);

                    if(enemy.unitName == "Air Boss" || enemy.unitName == "Earth Boss" || enemy.unitName == "Fire Boss" || enemy.unitName == "Water Boss")
                    {
                        // This only ever disables the run button. It is never re-enabled here,
                        // which is harmless because the enemy stays the same for the whole battle.
                        RunAwayButton.interactable = false;
                    }

                    // Heal is enabled only while HP is below max. If HP were above max, neither
                    // branch would touch the button.
                    if(player.currentHP == player.maxHP) {
                        HealButton.interactable = false;
                    }
                    else if (player.currentHP < player.maxHP) {
                        HealButton.interactable = true;
                    }

                    MixAttackButton.gameObject.SetActive(true);
                    MixBuffButton.gameObject.SetActive(false);

                    UseEarth.gameObject.SetActive(false);
                    UseAir.gameObject.SetActive(false);
                    UseFire.gameObject.SetActive(false);
                    UseWater.gameObject.SetActive(false);

                    MixEarth.gameObject.SetActive(false);
                    MixAir.gameObject.SetActive(false);
                    MixFire.gameObject.SetActive(false);
                    MixWater.gameObject.SetActive(false);

                    BackButton.gameObject.SetActive(false);
                    uI_Inventory.gameObject.SetActive(false);
                    DoMixedAttackButton.gameObject.SetActive(false);
                    UseItemButton.gameObject.SetActive(false);

                    Earth1.gameObject.SetActive(false);
                    Earth2.gameObject.SetActive(false);
                    Air1.gameObject.SetActive(false);
                    Air2.gameObject.SetActive(false);
                    Fire1.gameObject.SetActive(false);
                    Fire2.gameObject.SetActive(false);
                    Water1.gameObject.SetActive(false);
                    Water2.gameObject.SetActive(false);

                    clickThroughImage.gameObject.SetActive(false);
                    break;


                //Selecting either Mixed Attack or Buff
                case 1:
                    dialogueText.gameObject.transform.position = dialogueBoxPos;
                    dialogueText.text = "which elements will you mix?";
                    elemAmounts.gameObject.transform.position = elemAmountsPos;
                    EnemyBackground.gameObject.SetActive(false);
                    UseItemMenuButton.gameObject.SetActive(false);
                    AttackButton.gameObject.SetActive(false);
                    RunAwayButton.gameObject.SetActive(false);
                    MeleeButton.gameObject.SetActive(false);
                    mainBKG.gameObject.SetActive(true);
                    elemAmounts.gameObject.SetActive(true);
                    ClearButton.gameObject.SetActive(true);
                    MixAttackButton.gameObject.SetActive(false);
                    MixBuffButton.gameObject.SetActive(false);

                    // Counts are refreshed from the battle copy each time this layout opens.
                    earthNum.text = player.earthResources.ToString();
                    airNum.text = player.airResources.ToString();
                    fireNum.text = player.fireResources.ToString();
                    waterNum.text = player.waterResources.ToString();

                    MixEarth.gameObject.SetActive(true);
                    MixAir.gameObject.SetActive(true);
                    MixFire.gameObject.SetActive(true);
                    MixWater.gameObject.SetActive(true);
                    BackButton.gameObject.SetActive(true);
                    DoMixedAttackButton.gameObject.SetActive(true);
                    // Stays disabled until DisableMixing runs after the second pick.
                    DoMixedAttackButton.interactable = false;
                    clickThroughImage.gameObject.SetActive(false);

                    // A count of 0 disables that element. A non-zero count is not re-enabled here,
                    // but the mix handlers call ResetMixingVars just before this layout does that.
                    if(player.earthResources == 0) {
                        MixEarth.interactable = false;
                    }
                    if(player.airResources == 0) {
                        MixAir.interactable = false;
                    }
                    if(player.fireResources == 0) {
                        MixFire.interactable = false;
                    }
                    if(player.waterResources == 0) {
                        MixWater.interactable = false;
                    }
                    break;


                //Choose to use an ATTACK
                case 2:
                    dialogueText.text = "Which attack will you choose?";
                    dialogueText.gameObject.transform.position = dialogueBoxPos;
                    // Moves the counts panel 9 units below its saved position in this layout only.
                    elemAmounts.gameObject.transform.position = elemAmountsPos - new Vector3(0, 9);
                    EnemyBackground.gameObject.SetActive(false);
                    UseItemMenuButton.gameObject.SetActive(false);
                    AttackButton.gameObject.SetActive(false);
                    RunAwayButton.gameObject.SetActive(false);
                    MeleeButton.gameObject.SetActive(false);
                    mainBKG.gameObject.SetActive(true);
                    elemAmounts.gameObject.SetActive(true);
                    ClearButton.gameObject.SetActive(false);
                    MixAttackButton.gameObject.SetActive(false);
                    MixBuffButton.gameObject.SetActive(false);

                    earthNum.text = player.earthResources.ToString();
                    airNum.text = player.airResources.ToString();
                    fireNum.text = player.fireResources.ToString();
                    waterNum.text = player.waterResources.ToString();

                    UseEarth.gameObject.SetActive(true);
                    UseAir.gameObject.SetActive(true);
                    UseFire.gameObject.SetActive(true);
                    UseWater.gameObject.SetActive(true);
                    BackButton.gameObject.SetActive(true);
                    clickThroughImage.gameObject.SetActive(false);

                    // Same zero-count rule as in layout 1. The single-element buttons are never
                    // re-enabled here once disabled.
                    if(player.earthResources == 0) {
                        UseEarth.interactable = false;
                    }
                    if(player.airResources == 0) {
                        UseAir.interactable = false;
                    }
                    if(player.fireResources == 0) {
                        UseFire.interactable = false;
                    }
                    if(player.waterResources == 0) {
                        UseWater.interactable = false;
                    }
                    break;
                
                //Next Action
                case 3:
                    EnemyBackground.gameObject.SetActive(true);
                    // The dialogue drops 33 units, and the click-through image covers the screen
                    // while the state coroutines play out.
                    dialogueText.gameObject.transform.position = dialogueBoxPos - new Vector3(0f, 33f);
                    clickThroughImage.gameObject.SetActive(true);
                    AttackButton.gameObject.SetActive(false);
                    RunAwayButton.gameObject.SetActive(false);
                    UseItemMenuButton.gameObject.SetActive(false);
                    MeleeButton.gameObject.SetActive(false);
                    elemAmounts.gameObject.SetActive(false);
                    ClearButton.gameObject.SetActive(false);
                    MixAttackButton.gameObject.SetActive(false);
                    MixBuffButton.gameObject.SetActive(false);
                    mainBKG.gameObject.SetActive(false);
                    BackButton.gameObject.SetActive(false);
                    DoMixedAttackButton.gameObject.SetActive(false);

                    UseEarth.gameObject.SetActive(false);
                    UseAir.gameObject.SetActive(false);
                    UseFire.gameObject.SetActive(false);
                    UseWater.gameObject.SetActive(false);

                    MixEarth.gameObject.SetActive(false);
                    MixAir.gameObject.SetActive(false);
                    MixFire.gameObject.SetActive(false);
                    MixWater.gameObject.SetActive(false);
                    // Layout 3 hides inventorySlots but leaves uI_Inventory as it was. Layout 0 is
                    // the one that hides uI_Inventory.
                    inventorySlots.gameObject.SetActive(false);
                    UseItemButton.gameObject.SetActive(false);

                    Earth1.gameObject.SetActive(false);
                    Earth2.gameObject.SetActive(false);
                    Air1.gameObject.SetActive(false);
                    Air2.gameObject.SetActive(false);
                    Fire1.gameObject.SetActive(false);
                    Fire2.gameObject.SetActive(false);
                    Water1.gameObject.SetActive(false);
                    Water2.gameObject.SetActive(false);
                    break;

                //Use ITEM
                case 4:
                    clickThroughImage.gameObject.SetActive(false);
                    dialogueText.text = "Which item will you use?";
                    dialogueText.gameObject.transform.position = dialogueBoxPos;
                    EnemyBackground.gameObject.SetActive(false);
                    AttackButton.gameObject.SetActive(false);
                    RunAwayButton.gameObject.SetActive(false);
                    UseItemMenuButton.gameObject.SetActive(false);
                    MeleeButton.gameObject.SetActive(false);
                    mainBKG.gameObject.SetActive(true);
                    elemAmounts.gameObject.SetActive(false);
                    ClearButton.gameObject.SetActive(false);
                    MixAttackButton.gameObject.SetActive(false);
                    MixBuffButton.gameObject.SetActive(false);
                    
                    BackButton.gameObject.SetActive(true);
                    uI_Inventory.gameObject.SetActive(true);

                    // The use-item button stays non-interactable in the item menu.
                    UseItemButton.interactable = false;
                    break;

                default:
                    break;
            }
        
    }

    public void MixAttackVisuals(int resourceSelected) {
        // The first pick fills slot 1 and elementOne, and the second fills slot 2 and elementTwo,
        // then locks all choices. For example, Fire then Earth sets elementOne 3 and elementTwo 1
        // and shows Fire1 and Earth2. Codes outside 1 to 4 change nothing.
        if(!oneElementSelected) {
            switch(resourceSelected) {
                //Earth
                case 1:
                    // A yellow outline at distance 3 marks a picked element. ResetMixingVars
                    // restores black at distance 2. Each Mix button needs an Outline component, or
                    // GetComponent returns null here.
                    MixEarth.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixEarth.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3); 
                    Earth1.gameObject.SetActive(true);
                    elementOne = 1;
                    oneElementSelected = true;
                    break;
                
                //Air
                case 2:
                    MixAir.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixAir.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3);
                    Air1.gameObject.SetActive(true);
                    elementOne = 2;
                    oneElementSelected = true;
                    break;

                //Fire
                case 3:
                    MixFire.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixFire.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3);
                    Fire1.gameObject.SetActive(true);
                    elementOne = 3;
                    oneElementSelected = true;
                    break;

                //Water
                case 4:
                    MixWater.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixWater.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3);
                    Water1.gameObject.SetActive(true);
                    elementOne = 4;
                    oneElementSelected = true;
                    break;

                default:
                    break;
            }
        } else {
            switch(resourceSelected) {
                //Earth
                case 1:
                    MixEarth.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixEarth.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3); 
                    Earth2.gameObject.SetActive(true);
                    elementTwo = 1;
                    DisableMixing();
                    break;
                
                //Air
                case 2:
                    MixAir.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixAir.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3);
                    Air2.gameObject.SetActive(true);
                    elementTwo = 2;
                    DisableMixing();
                    break;

                //Fire
                case 3:
                    MixFire.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixFire.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3);
                    Fire2.gameObject.SetActive(true);
                    elementTwo = 3;
                    DisableMixing();
                    break;

                //Water
                case 4:
                    MixWater.gameObject.GetComponent<Outline>().effectColor = new Color(1, 1, 0);
                    MixWater.gameObject.GetComponent<Outline>().effectDistance = new Vector2(3, -3);
                    Water2.gameObject.SetActive(true);
                    elementTwo = 4;
                    DisableMixing();
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the first-pick flag, re-enables each Mix button whose count is above 0 and removes
    /// the highlights. elementOne, elementTwo and the slot images are left as they were, and the
    /// next picks overwrite the codes.
    /// </summary>
    public void ResetMixingVars() {
        oneElementSelected = false;
        MixEarth.interactable = true;
        MixAir.interactable = true;
        MixFire.interactable = true;
        MixWater.interactable = true;
        if(player.earthResources == 0) {
            MixEarth.interactable = false;
        }
        if(player.airResources == 0) {
            MixAir.interactable = false;
        }
        if(player.fireResources == 0) {
            MixFire.interactable = false;
        }
        if(player.waterResources == 0) {
            MixWater.interactable = false;
        }
        MixEarth.gameObject.GetComponent<Outline>().effectColor = new Color(0, 0, 0);
        MixEarth.gameObject.GetComponent<Outline>().effectDistance = new Vector2(2, -2); 
        MixAir.gameObject.GetComponent<Outline>().effectColor = new Color(0, 0, 0);
        MixAir.gameObject.GetComponent<Outline>().effectDistance = new Vector2(2, -2);
        MixFire.gameObject.GetComponent<Outline>().effectColor = new Color(0, 0, 0);
        MixFire.gameObject.GetComponent<Outline>().effectDistance = new Vector2(2, -2);
        MixWater.gameObject.GetComponent<Outline>().effectColor = new Color(0, 0, 0);
        MixWater.gameObject.GetComponent<Outline>().effectDistance = new Vector2(2, -2);
    }

    /// <summary>
    /// Called after the second pick. It locks all four Mix buttons and unlocks the execute button,
    /// so at most two elements are ever chosen.
    /// </summary>
    public void DisableMixing() {
        MixEarth.interactable = false;
        MixAir.interactable = false;
        MixFire.interactable = false;
        MixWater.interactable = false;
        DoMixedAttackButton.interactable = true;
    }

    //Apply Mix with selected attack
    public void OnExecuteMixedAttackOrBuff() {
        //Earth + Air = Tornado
        if((elementOne == 1 && elementTwo == 2) || (elementOne == 2 && elementTwo == 1)) {
            // The pair is matched in either order to an index passed to the state: 0 earth+air, 1
            // earth+fire, 2 earth+water, 3 air+fire, 4 air+water, 5 fire+water. One of each picked
            // resource is spent even if neither mix flag is set. Only mixed attacks roll for a
            // crit.
            player.earthResources--;
            earthNum.text = playerData.player.earthResources.ToString();
            player.airResources--;
            airNum.text = playerData.player.airResources.ToString();
            if(mixingAttack) {
                dialogueText.text = "You created a Tornado attack!";
                StartCoroutine(state.MixedAttack(0, GenerateCrit(player.luck)));
            }
            else if(mixingBuff) {
                dialogueText.text = "You created a Tornado buff! Your gain Thorns!";
                StartCoroutine(state.MixedBuff(0));
            }
        } 
        //Earth + Fire = Lava
        else if((elementOne == 1 && elementTwo == 3) || (elementOne == 3 && elementTwo == 1)) {
            player.earthResources--;
            earthNum.text = playerData.player.earthResources.ToString();
            player.fireResources--;
            fireNum.text = playerData.player.fireResources.ToString();
            if(mixingAttack) {
                dialogueText.text = "You created a LAVA attack!";
                StartCoroutine(state.MixedAttack(1, GenerateCrit(player.luck)));
            }
            else if(mixingBuff) {
                dialogueText.text = "You created a LAVA buff! " + enemy.unitName + "'s defense decreased!";
                StartCoroutine(state.MixedBuff(1));
            }
        } 
        //Earth + Water = Mud
        else if((elementOne == 1 && elementTwo == 4) || (elementOne == 4 && elementTwo == 1)) {
            player.earthResources--;
            earthNum.text = playerData.player.earthResources.ToString();
            player.waterResources--;
            waterNum.text = playerData.player.waterResources.ToString();
            if(mixingAttack) {
                dialogueText.text = "You created a MUD mixed attack!";
                StartCoroutine(state.MixedAttack(2, GenerateCrit(player.luck)));
            }
            else if(mixingBuff) {
                dialogueText.text = "You created a MUD buff! " + enemy.unitName + "'s attack decreased!";
                StartCoroutine(state.MixedBuff(2));
            }
        } 
        //Air + Fire = Smoke
        else if((elementOne == 2 && elementTwo == 3) || (elementOne == 3 && elementTwo == 2)) {
            player.airResources--;
            airNum.text = playerData.player.airResources.ToString();
            player.fireResources--;
            fireNum.text = playerData.player.fireResources.ToString();
            if(mixingAttack) {
                dialogueText.text = "You created a SMOKE mixed attack!";
                StartCoroutine(state.MixedAttack(3, GenerateCrit(player.luck)));
            }
            else if(mixingBuff) {
                dialogueText.text = "You created a Smoke buff! " + enemy.unitName + "'s accuracy decreased!";
                StartCoroutine(state.MixedBuff(3));
            }
        } 
        //Air + Water = Storm
        else if((elementOne == 2 && elementTwo == 4) || (elementOne == 4 && elementTwo == 2)) {
            player.airResources--;
            airNum.text = playerData.player.airResources.ToString();
            player.waterResources--;
            waterNum.text = playerData.player.waterResources.ToString();
            if(mixingAttack) {
                dialogueText.text = "You created a STORM mixed attack!";
                StartCoroutine(state.MixedAttack(4, GenerateCrit(player.luck)));
            }
            else if(mixingBuff) {
                dialogueText.text = "You created a STORM buff! Your attack increased!";
                StartCoroutine(state.MixedBuff(4));
            }
        } 
        //Fire + Water = Steam
        else if ((elementOne == 3 && elementTwo == 4) || (elementOne == 4 && elementTwo == 3)) {
            player.fireResources--;
            fireNum.text = playerData.player.fireResources.ToString();
            player.waterResources--;
            waterNum.text = playerData.player.waterResources.ToString();
            if(mixingAttack) {
                dialogueText.text = "You created a STEAM mixed attack!";
                StartCoroutine(state.MixedAttack(5, GenerateCrit(player.luck)));
            }
            else if(mixingBuff) {
                dialogueText.text = "You created a STEAM buff! Your accuracy increased!";
                StartCoroutine(state.MixedBuff(5));
            }
        }

        // Runs whether or not a pair matched, so codes that match no pair still end the action and
        // switch to layout 3.
        hasUsedAction = true;
        UIChange(3);
    }

    //Mix Resource Buttons
    public void OnMixEarth() {
        // The button is disabled before recording the pick, so the same element cannot fill both
        // slots.
        MixEarth.interactable = false;
        MixAttackVisuals(1);
    }

    public void OnMixAir() {
        MixAir.interactable = false;
        MixAttackVisuals(2);
    }

    public void OnMixFire() {
        MixFire.interactable = false;
        MixAttackVisuals(3);
    }

    public void OnMixWater() {
        MixWater.interactable = false;
        MixAttackVisuals(4);
    }

    //Run and heal buttons
    public void OnRunButton() {
        dialogueText.text = "You ran away!";
        // Unlike the attack handlers, running and healing neither set hasUsedAction nor change the
        // layout here.
        StartCoroutine(state.RunAway());
    }


    public void OnHealButton() {
        StartCoroutine(state.Heal());
    }

    public void OnBackButton() {
        // Both mix modes are cleared before returning to the main menu, which also hides the slot
        // images.
        mixingAttack = false;
        mixingBuff = false;
        UIChange(0);
    }

    public bool GenerateCrit(int luck) {
        // The chance is (5 + the integer part of luck^(2/3)) percent. For example, luck 10 gives
        // 10^(2/3) ≈ 4.64, which truncates to 4, for a 9% chance. Luck 0 gives 5%.
        float chance = (5 + (int)Mathf.Pow(luck, 0.6666667f))/100f;
        if(Random.value < chance) {
            return true;
        }
        return false;
    }

    public int CalculateDamage(int damage, int power, bool isEffective, bool isCrit) {
        // The base damage gains the integer part of power^0.75. The random offset is drawn before
        // any multiplier, from -damage/6 to damage/2 - 1 and floored. For example, damage 10 and
        // power 10 give 15 and an offset from -3 to 6. Effective makes floor(22.5) = 22. A crit
        // adds 16.5 to 27.5 and truncates, giving 38 to 49, and the offset is added last.
        damage += (int)Mathf.Pow(power, 0.75f);
        int offset = (int)Mathf.Floor(Random.Range((-1f * damage / 2f) + (damage / 3f), (damage / 2f) - 1f));
        if(isEffective) {
            damage = (int)Mathf.Floor(damage * 1.5f);
        }

        if(isCrit) {
            float critBonus = Random.Range((damage * 0.75f), (damage * 1.25f));
            damage = (int)(damage + critBonus);
        }

        return damage + offset;
    }

    /// <summary>
    /// Same as the overload above but without the 1.5 effectiveness step. With damage 15 and no
    /// crit it returns 12 to 21.
    /// </summary>
    public int CalculateDamage(int damage, int power, bool isCrit) {
        damage += (int)Mathf.Pow(power, 0.75f);
        int offset = (int)Mathf.Floor(Random.Range((-1f * damage / 2f) + (damage / 3f), (damage / 2f) - 1f));
        
        if(isCrit) {
            float critBonus = Random.Range((damage * 0.75f), (damage * 1.25f));
            damage = (int)(damage + critBonus);
        }

        return damage + offset;
    }

    public int AppliedDamage(int calcDamage, int defence) { //Calculates damage from the calculated damage and defence passed in
        // The reduction is 10% plus the integer part of defence^0.75, and the result is rounded
        // up. For example, 40 damage against defence 10 is reduced by 15% to 34. Defence 0 still
        // removes 10%. Above roughly 410 defence the reduction passes 100% and the result is
        // negative.
        int reductionPercent = 10;
        Debug.Log("Recieved calcDamage: " + calcDamage + " And Defence: " + defence);
        reductionPercent += (int)Mathf.Pow(defence, 0.75f);
        float reductionFraction = reductionPercent/100.0f;
        Debug.Log("Percent reduced: " + reductionFraction);

        float reducedDamage = calcDamage - (calcDamage*reductionFraction);
        Debug.Log("applied Damage before ceiling: " + reducedDamage);
        return (int)Mathf.Ceil(reducedDamage);
    }

    //Useful functions 
    public IEnumerator WaitForPlayerClick(KeyCode key){
        // Polls once per frame and finishes on the frame after the key goes down, because the loop
        // yields once more after setting done.
        bool done = false;
        while(!done){
            if(Input.GetKeyDown(key)){
                done = true;
            }
            yield return null;
        }
    }
}
