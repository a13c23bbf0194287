using UnityEngine;
using UnityEngine.UI;

public class NPCInteraction : MonoBehaviour
{
    public Text interactionText;
    public Text NPCName;
    GameObject childOutline;    //Holds a reference to the outline spriteColor

    void Start()
    {
        interactionText.text = "";
        childOutline = transform.GetChild(0).gameObject;
        // Needs a DialogueTrigger on this object and an outline as its first child.
        NPCName.text = GetComponent<DialogueTrigger>().dialogue.name; //Accesses the name variable of the dialogue object in the dialogueTrigger class
    }
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player")) //Check to see if colliding w player
        {
            interactionText.text = "Press E to converse.";
            childOutline.SetActive(true);
            //E to interact w object
            if (Input.GetKeyUp(KeyCode.E))
            {
                // Other tags show the prompt but do nothing on E.
                if (this.tag.Equals("NPC") || this.tag.Equals("QuestNPC"))
                {
                    GetComponent<DialogueTrigger>().TriggerDialogue();
                }

            }
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
            interactionText.text = "";
            // The outline stays on if a non-player collider leaves, unlike Interactable.
            childOutline.SetActive(false);
        }

    }
}
