/*
 * Plays a conversation one sentence at a time. StartDialogue freezes the player, opens the panel
 * and queues one sentence set. Each DisplayNextSentence call types the next sentence letter by
 * letter until the queue is empty, and then EndDialogue restores movement. The set chosen depends
 * on the dialogue's interacted flag and, for a QuestNPC-tagged trigger, on its Quest. SetTrigger
 * must run before StartDialogue so NPCTrigger points at the current speaker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    public Text nameText;
    public Text dialogueText;
    public Text interactionText;

    public Animator animator;
    private Queue<string> sentences;

    private PlayerController player;
    public DialogueTrigger NPCTrigger;

    [SerializeField]
    private AudioSource dialogueSound;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        sentences = new Queue<string>();

    }

    public void StartDialogue(Dialogue dialogue)
    {
        player.canMove = false;
        interactionText.gameObject.SetActive(false);
        animator.SetBool("isOpen", true);

        nameText.text = dialogue.name;

        sentences.Clear();

        // The first talk uses sentences and sets interacted, so every later talk falls to the
        // branches below.
        if (dialogue.interacted == false)
        {
            foreach (string sentence in dialogue.sentences)
            {
                sentences.Enqueue(sentence);
            }
            dialogue.interacted = true;
        }
        else if (dialogue.interacted == true && NPCTrigger.gameObject.tag == "QuestNPC")
        {
            if (NPCTrigger.gameObject.GetComponent<Quest>().isComplete == true)
            {
                if (dialogue.sentencesThree != null)
                {
                    foreach (string sentence in dialogue.sentencesThree)
                    {
                        sentences.Enqueue(sentence);
                    }
                }
                NPCTrigger.gameObject.GetComponent<Quest>().readyToClear = true;
            }
            else
            {
                foreach (string sentence in dialogue.sentencesTwo)
                {
                    sentences.Enqueue(sentence);
                }
            }
        }
        else if (dialogue.interacted == true)
        {
            foreach (string sentence in dialogue.sentencesTwo)
            {
                sentences.Enqueue(sentence);
            }
        }

        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        // When this is called after the last sentence, the empty queue closes the dialogue instead
        // of dequeuing.
        if (sentences.Count == 0)
        {
            EndDialogue();
            return;
        }

        string sentence = sentences.Dequeue();
        // Stops a sentence still being typed so it does not keep writing into dialogueText
        // alongside the new one.
        StopAllCoroutines();
        StartCoroutine(TypeSentence(sentence));
    }

    IEnumerator TypeSentence(string sentence)
    {
        dialogueText.text = "";
        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            dialogueSound.Play();
            // Types one character every 0.03 seconds, so a 100-character sentence takes about 3
            // seconds.
            yield return new WaitForSeconds(0.03f);
        }
    }

    void EndDialogue()
    {
        interactionText.gameObject.SetActive(true);
        player.canMove = true;
        animator.SetBool("isOpen", false);
        sentences.Clear();
        Debug.Log("end of convo");
    }

    public void SetTrigger(DialogueTrigger trigger)
    {
        this.NPCTrigger = trigger;
    }
}
