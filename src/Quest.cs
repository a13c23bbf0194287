/*
 * Quest giver component: once the player stands in its trigger after finishing its dialogue, it
 * hands itself to the QuestManager, which copies its data into a UI slot and later marks it
 * complete and clears it. The flags interacted, currentlyActive, isComplete and readyToClear are
 * read and written by QuestManager and SceneSetup as well as here.
 */
using UnityEngine;

public class Quest : MonoBehaviour
{
    public string questName;
    public string questDescription;
    public string postCompletionDescription;
    public GameObject target;
    public QuestManager qManager;
    public GameObject questIcon;
    public bool interacted;
    public bool isComplete;
    public bool readyToClear;
    public bool currentlyActive;
    private GameObject questSlot;
    // Start is called before the first frame update
    void Start()
    {
        // On scene load, a quest already taken whose dialogue is also done hides its marker icon.
        if(interacted && GetComponent<DialogueTrigger>().dialogue.interacted)
        {
            questIcon.SetActive(false);
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if(col.gameObject.tag.Equals("Player"))
        {
            if(!interacted && GetComponent<DialogueTrigger>().dialogue.interacted)
            {
                // The log holds four quests; when it is full, interacted stays false, so the check
                // repeats on every physics step while the player remains in the trigger.
                if(qManager.numQuests < 4)
                {
                    qManager.ReceiveQuest(this);
                    interacted = true;
                    questIcon.SetActive(false);
                }
            }
        }
    }

    public void ResetQuest()
    {
        interacted = false;
        isComplete = false;
        readyToClear = false;
        currentlyActive = false;
    }

    public  GameObject getQuestSlot()
    {
        return questSlot;
    }

    public void setQuestSlot(GameObject slot)
    {
        questSlot = slot;
    }
    /// <summary>
    /// Like the trigger path, a full log takes no quest, and the quest stays to be handed out later.
    /// </summary>
    public void DisplayQuest()
    {
        qManager.OpenMenu();
        if(qManager.numQuests >= 4)
        {
            return;
        }
        qManager.ReceiveQuest(this);
        interacted = true;
        questIcon.SetActive(false);

    }
}
