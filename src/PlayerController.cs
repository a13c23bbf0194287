/*
 * Drives the overworld player: Update reads raw axis input, feeds the animator and handles the
 * inventory key and fixed position keys, while FixedUpdate turns the stored input into a
 * Rigidbody2D velocity. Touching an Enemy trigger freezes movement, records a position, and stores
 * player, inventory, interactable, pickup and quest state through GameEvents. A coroutine then
 * plays the transition animation and raises the battle scene event two seconds later. Start reads
 * playerCopy, so it depends on PlayerData.Awake having already created it.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
    Rigidbody2D body;

    //get input
    float horizontal;
    float vertical;
    /// <summary>
    /// Scales both axes on diagonal moves: with runSpeed 20 and both axes at 1, each becomes 0.7 ×
    /// 20 = 14, a speed of about 19.8 instead of about 28.3 unscaled.
    /// </summary>
    float moveLimiter = 0.7f;
    public float runSpeed = 20.0f;

    public int maxHealth;
    public int currentHealth;
    public Vector2 savedPos;

    SpriteRenderer spriteRend;
    Rigidbody2D myRigidbody;
    public bool canMove;

    PlayerData playerData;

    public UnityEngine.UI.Text playerName;

    public Animator animator;
    Vector3 movement;
    float magnitude;
    private Inventory inventory;

    public UI_Inventory uiInventory;
    private bool isActive = false;
    public SmoothCamera2D playerCam;
    [SerializeField] private AudioSource footstep1;
    [SerializeField] private AudioSource footstep2;

    public Animator transitionAnim;
    void Start()
    {
        playerData = gameObject.GetComponent<PlayerData>();
        inventory = gameObject.GetComponent<InventoryData>().inventoryCopy;
        if (inventory)
        {
            Debug.Log("Inventory copy is not null");
        } else
        {
            Debug.Log("Inventory copy is null");
        }
        uiInventory.SetInventory(inventory);
        uiInventory.gameObject.SetActive(false);
        body = GetComponent<Rigidbody2D>();
        spriteRend = GetComponent<SpriteRenderer>();
        myRigidbody = GetComponent<Rigidbody2D>();
        this.canMove = true;
        this.playerName.text = this.playerData.playerCopy.unitName;

        // Puts the camera directly at its target plus its offset at start, instead of leaving it
        // wherever it sits in the scene.
        playerCam.transform.position = playerCam.target.position + playerCam.offset;
    }

    void Update()
    {
        //movement
        horizontal = Input.GetAxisRaw("Horizontal"); // -1 is left
        vertical = Input.GetAxisRaw("Vertical"); // -1 is down


        movement = new Vector3(horizontal, vertical, 0f);
        // With keyboard input the raw axes are -1, 0 or 1, so the magnitude is 0 when idle, 1
        // along one axis and about 1.41 on a diagonal.
        magnitude = movement.magnitude;
        animator.SetFloat("Horizontal", horizontal);
        animator.SetFloat("Vertical", vertical);
        animator.SetFloat("Magnitude", magnitude);

        //inventory
        if (Input.GetKeyDown(KeyCode.I))
        {
            ShowInventory();
        }

        // Testing Locs
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            gameObject.transform.position = new Vector3(62, -62, 0);
        } else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            gameObject.transform.position = new Vector3(67, 27, 0);
        } else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            gameObject.transform.position = new Vector3(-69, -15, 0);
        } else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            gameObject.transform.position = new Vector3(-63, -57, 0);
        } else if (Input.GetKeyDown(KeyCode.T))
        {
            gameObject.transform.position = new Vector3(8, -10.5f, 0);
        }
    }

    void FixedUpdate()
    {

        // 0.7 if moving diagonally, 1 if not
        if (this.canMove)
        {
            if (horizontal != 0 && vertical != 0) // check for diagonal movement
            {
                // limit movement speed diagonally, so you move at 70% speed
                horizontal *= moveLimiter;
                vertical *= moveLimiter;
            }

            //move the player
            body.velocity = new Vector2(horizontal * runSpeed, vertical * runSpeed);
        }

        // While movement is disabled, the velocity is forced to zero on every physics step, so
        // stored input cannot move the body.
        if (!this.canMove)
        {
            myRigidbody.velocity = Vector2.zero;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Enemy"))
        {
            // The saved position is the current one shifted 3 units along x; a player at (10, 5)
            // is stored as (13, 5) in playerCopy before the store events fire.
            savedPos = transform.position + new Vector3(3, 0, 0);
            Debug.Log("Player position: " + savedPos.x + ", " + savedPos.y);
            gameObject.GetComponent<PlayerData>().playerCopy.xPos = this.savedPos.x;
            gameObject.GetComponent<PlayerData>().playerCopy.yPos = this.savedPos.y;
            GameEvents.current.StorePlayerDataTrigger(playerData.playerCopy);
            GameEvents.current.StoreInventoryTrigger(gameObject.GetComponent<InventoryData>().inventoryCopy);
            canMove = false;

            // the player should not be moving when on a flat surface. This is is only recorded via trigger entry.
            body.velocity = Vector2.zero;
            Debug.Log("hey coroutine do ur thing bitch");
            // save states
            GameEvents.current.StoreInteractables();
            GameEvents.current.StorePickups();
            GameEvents.current.StoreQuests();
            // The scene change happens in the coroutine rather than here, so the "end" animation
            // trigger is set before the battle event is raised.
            StartCoroutine(SceneTransition());
            // Animate
            // Load the new scene                 
        }
    }
    /// <summary>
    /// Each call flips the panel, with the first call showing it; isActive starts false, which
    /// matches Start hiding the panel.
    /// </summary>
    public void ShowInventory()
    {
        if (!isActive) {
           uiInventory.gameObject.SetActive(true);
           isActive = true;
        } else if (isActive)
        {
            uiInventory.gameObject.SetActive(false);
            isActive = false;
        } else
        {
            Debug.Log("something bad happened");
        }
    }

    private void Footstep1()
    {
        footstep1.Play();
    }
    private void Footstep2()
    {
        footstep2.Play();
    }
    // Scene Transition Animator
    public IEnumerator SceneTransition()
    {
        Debug.Log("scene transitioning??????");
        transitionAnim.SetTrigger("end");
        // WaitForSeconds counts scaled time, so while Time.timeScale is 0 from the pause menu the
        // battle event is held back until play resumes.
        yield return new WaitForSeconds(2);
        GameEvents.current.BattleSceneTrigger();
    }
}
