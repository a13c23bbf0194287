/*
 * Plays an intro conversation line by line from a text asset, typing each line out letter by
 * letter, and starts a timeline when the lines run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

//Control Dialogue For intro scene
public class IntroSceneDialogue : MonoBehaviour
{
    public Text nameText;
    public Text dialogueText;
    public TextAsset textFile;

    Queue<string> dialogueLines;
    public Button continueButton;
    public int sceneNumber;
    [SerializeField] AudioSource dialogueSound;

    public PlayableDirector timeline;
    void Start()
    {
        nameText.text = "";
        dialogueText.text = "...";
        continueButton.gameObject.SetActive(true);
        //Parse through file and split to individual dialogue lines 
        string[] dialogue = textFile.ToString().Split('\n');
        if(textFile != null)
        {
            dialogueLines = new Queue<string>();
        }

        foreach(string line in dialogue)
        {
            dialogueLines.Enqueue(line);

        }
    }

    public void DisplayNextSentence()
    {
        if(dialogueLines.Count == 0)
        {
            EndDialogue();
            return;
        }

        string Line = dialogueLines.Dequeue();
        Debug.Log(Line);
        // A line reading name marks a speaker change: the next line is the speaker and the one
        // after is spoken. So the lines name, X, Hi show X as the name and type Hi.
        if (Line.Trim().Equals("name"))
        {
            nameText.text = dialogueLines.Dequeue();
            Line = dialogueLines.Dequeue();
        }
        // Stops a line still being typed, so two lines never write into the text at once.
        StopAllCoroutines();
        StartCoroutine(TypeSentence(Line));
    }
    IEnumerator TypeSentence(string sentence)   //Reveal letters one by one 
    {
        dialogueText.text = "";
        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            dialogueSound.Play();
            yield return new WaitForSeconds(0.03f);
        }
    }
    private void EndDialogue()
    {
        dialogueLines.Clear();

        Debug.Log("end of convo");
        timeline.Play();
    }

}
