using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Interactable : MonoBehaviour
{
    public ResourceManager rm;
    public TotemBehavior totem;
    public Text interactionText;
    public bool interacted;
    public GameObject levelCompleteUI;
    Animator anim;
    GameObject childOutline;    //Holds a reference to the outline spriteColor
    bool stepped;      //A physics step has run this frame
    bool eLate;        //E let go in a frame with no physics step
    bool eReleased;     //E let go for this physics step

    void Start()
    {
        // The first child must be the outline object.
        interactionText.text = "";
        childOutline = transform.GetChild(0).gameObject;

        if(this.GetComponent<Animator>() != null)
        {
            anim = this.GetComponent<Animator>();
        }
        else
        {
            anim = null;
        }
    }
    // Key events last one frame and physics steps do not follow frames, so a release is seen by
    // the first step of its frame, or by the next step if its frame has none while time runs.
    void FixedUpdate()
    {
        eReleased = eLate || (Input.GetKeyUp(KeyCode.E) && !stepped);
        eLate = false;
        stepped = true;
    }
    void Update()
    {
        eLate = eLate || (Input.GetKeyUp(KeyCode.E) && !stepped && Time.timeScale > 0f);
        stepped = false;
    }
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player")) //Check to see if colliding w player
        {
            //E to interact with proper method if not done so
            if (!interacted && eReleased)
            {
                // used tells whether this call spent or healed; an earlier orb must not count.
                rm.used = false;
                if (this.tag.Equals("Earth"))
                {
                    rm.gainEarth();
                    interacted = true;

                }
                else if (this.tag.Equals("Water"))
                {
                    rm.gainWater();
                    interacted = true;

                }
                else if (this.tag.Equals("Air"))
                {
                    rm.gainAir();
                    interacted = true;

                }
                else if (this.tag.Equals("Fire"))
                {
                    rm.gainFire();
                    interacted = true;

                }
                else if (this.tag.Equals("SpendEarth"))
                {
                    rm.spendEarth();
                    // rm.used signals that the spend succeeded; it is reset here so the next spend
                    // starts false.
                    if (rm.used) {
                        interacted = true;
                        rm.used = false;
                        // Only SpendEarth loses its collider, after the animation has had a second
                        // to play.
                        StartCoroutine(TimeDelayedRemoveCollider());
                    }
                }
                else if (this.tag.Equals("SpendFire"))
                {
                    rm.spendFire();
                    if (rm.used)
                    {
                        interacted = true;
                        rm.used = false;
                    }
                }
                else if (this.tag.Equals("SpendWater"))
                {
                    rm.spendWater();
                    if (rm.used)
                    {
                        interacted = true;
                        rm.used = false;
                    }
                }
                else if (this.tag.Equals("Heal"))
                {
                    rm.gainHealth();
                    if (rm.used) {
                        // Disabling the object ends further trigger calls, so interacted is only
                        // for the saved state.
                        this.gameObject.SetActive(false);
                        interacted = true;
                        rm.used = false;
                    }
                }
                else if (this.tag.Equals("Gem"))
                {
                    totem.targetGem = this.gameObject;
                    totem.addGem = true;
                    interacted = true;
                    HideGem();
                }
                else if(this.tag.Equals("Totem") && totem.completedTotem == true)
                {
                    levelCompleteUI.SetActive(true);
                    // Pauses the game; MainMenu restores timeScale when a new game starts.
                    Time.timeScale = 0f;
                }
            }

            // The Totem prompt appears only once the totem is complete.
            if (!interacted && !(this.tag.Equals("Totem")))
            {
                interactionText.text = "Press E to interact.";
                childOutline.SetActive(true);
            }
            else if(!interacted && (this.tag.Equals("Totem")) && totem.completedTotem == true)
            {
                interactionText.text = "Press E to interact.";
                childOutline.SetActive(true);
            }
            else if (interacted)
            {
                interactionText.text = "";
            }
        }
        // Runs for any collider, not just the player, so the outline is hidden once interacted.
        if (interacted && anim != null)    //Check to see if already interacted
        {
            anim.SetBool("interacted", true);
            childOutline.SetActive(false);
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
            interactionText.text = "";
        }
        childOutline.SetActive(false);
    }
    IEnumerator TimeDelayedRemoveCollider()
    {
        //We need to wait until animation plays
        yield return new WaitForSeconds(1);
        this.GetComponent<BoxCollider2D>().enabled = false;

    }
    /// <summary>
    /// Reapplies the visual state after interacted has been restored from saved data.
    /// </summary>
    public void SetCorrectAnim()
    {
        if(interacted && anim != null)    //Check to see we are not going to break anything
        {
            Debug.Log(this.name + " is interacted");

            anim.SetBool("interacted", true);
            childOutline.SetActive(false);
            if (this.tag.Equals("SpendEarth"))
            {
                StartCoroutine(TimeDelayedRemoveCollider());
            }
            if (this.tag.Equals("Gem"))
            {
                // Re-registers the gem with the totem rather than setting addGem, since no player
                // interaction occurred.
                totem.GainGemBool(this.gameObject);
                HideGem();
            }
        }
    }
    void HideGem()
    {
        this.gameObject.GetComponent<SpriteRenderer>().sprite = null;
        foreach(SpriteRenderer r in this.gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            r.enabled = false;
        }
        // Needs an Animator and BoxCollider2D on the gem, or this throws.
        this.gameObject.GetComponent<Animator>().enabled = false;
        this.gameObject.GetComponent<BoxCollider2D>().enabled = false;

    }
}
