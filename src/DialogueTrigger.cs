/*
 * Registers itself with the scene's DialogueManager, then starts its Dialogue there.
 */
using UnityEngine;

public class DialogueTrigger : MonoBehaviour
{
    public Dialogue dialogue;

    public void TriggerDialogue()
    {
        FindObjectOfType<DialogueManager>().SetTrigger(this);
        FindObjectOfType<DialogueManager>().StartDialogue(dialogue);
    }

}
