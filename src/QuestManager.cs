/*
 * Keeps up to four active quests in questArray, each mirrored by the matching object in
 * questSlots, with numQuests counting them and questIndex naming the next free position, so the
 * two rise and fall together. Each frame Update polls every held quest's target, chosen by its
 * tag, and marks the quest complete once that target reports its condition, then compacts the list
 * when a quest is flagged readyToClear. Receiving a quest opens the menu, and the Q key toggles it
 * through a static flag shared by all instances.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour
{
    public GameObject[] questSlots = new GameObject[4];
    public Quest[] questArray = new Quest[4];
    public GameObject questUI;
    private static bool questMenuIsOpen = false;
    public int numQuests = 0;
    public int questIndex = 0;
    public static QuestManager instance;

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            ToggleQuestMenu();
        }
        // count is the array position of element, which ClearQuest needs as the slot to remove.
        int count = 0; 
        foreach (var element in questArray) 
        { 
            if(element != null)
            {
                if (element.target.tag == "Totem")
                {
                    if(element.target.GetComponent<TotemBehavior>().completedTotem)
                    {
                        // This runs again every frame while the condition holds, rewriting the
                        // same values each time.
                        CompleteQuest(element);
                    }
                }
                else if (element.target.tag == "QuestNPC")
                {
                    // A quest that targets another quest giver completes once that giver's quest
                    // has been taken and is no longer active, that is, after it was cleared.
                    if(element.target.GetComponent<Quest>().interacted && !element.target.GetComponent<Quest>().currentlyActive)
                    {
                        CompleteQuest(element);
                    }
                }
                else if (element.target.tag == "NPC")
                {
                    if(element.target.GetComponent<DialogueTrigger>().dialogue.interacted)
                    {
                        CompleteQuest(element);
                    }
                }
                else if ((element.target.tag == "Water") || (element.target.tag == "Earth") || (element.target.tag == "Air")
                || (element.target.tag == "SpendWater") || (element.target.tag == "SpendEarth") || (element.target.tag == "SpendFire"))
                {
                    if(element.target.GetComponent<Interactable>().interacted)
                    {
                        CompleteQuest(element);
                    }
                }
                else
                {
                    Debug.Log("Other type of quest.");
                }
                // Clearing inside the foreach only reassigns array elements; the quest shifted
                // into this position is not checked again until the next frame.
                if(element.readyToClear)
                {
                    ClearQuest(element, count);
                }
            }
            count = count + 1; 
        }
    }

    public void ReceiveQuest(Quest quest)
    {
        OpenMenu();
        if(numQuests < 4)
        {
            // questIndex equals numQuests, so the new quest lands in the first empty slot; with
            // two quests held it goes to index 2.
            questArray[questIndex] = quest;
            // The quest keeps its slot so CompleteQuest can update that slot's text directly.
            questArray[questIndex].setQuestSlot(questSlots[questIndex]);
            StoreQuest(questArray[questIndex], questSlots[questIndex]);
            SetQuestUISlot(questArray[questIndex], questSlots[questIndex]);
            questSlots[questIndex].SetActive(true);
            quest.currentlyActive = true;
            numQuests = numQuests + 1;
            questIndex = questIndex + 1;
        }
    }

    /// <summary>
    /// Relies on the slot's Text children in hierarchy order: name, description, then status.
    /// </summary>
    public void SetQuestUISlot(Quest quest, GameObject questSlot)
    {
        questSlot.GetComponentsInChildren<Text>()[0].text = quest.questName;
        questSlot.GetComponentsInChildren<Text>()[1].text = quest.questDescription;
        if(!quest.isComplete)
        {
            questSlot.GetComponentsInChildren<Text>()[2].text = "Incomplete!";
            questSlot.GetComponentsInChildren<Text>()[2].color = new Color(0.8962264f, 0.4529624f, 0.4100659f, 1f);
        } else if(quest.isComplete)
        {
            questSlot.GetComponentsInChildren<Text>()[2].text = "Complete!";
            questSlot.GetComponentsInChildren<Text>()[2].color = Color.green;
        }
    }

    /// <summary>
    /// Gives the slot object its own Quest component, added if absent, holding a copy of the
    /// quest's fields.
    /// </summary>
    public void StoreQuest(Quest quest, GameObject questSlot)
    {
        if(!questSlot.GetComponent<Quest>())
        {
            questSlot.AddComponent<Quest>();
        }
        questSlot.GetComponent<Quest>().questName = quest.questName;
        questSlot.GetComponent<Quest>().questDescription = quest.questDescription;
        questSlot.GetComponent<Quest>().postCompletionDescription = quest.postCompletionDescription;
        questSlot.GetComponent<Quest>().target = quest.target;
        questSlot.GetComponent<Quest>().qManager = this;
        questSlot.GetComponent<Quest>().isComplete = quest.isComplete;
        questSlot.GetComponent<Quest>().currentlyActive = quest.currentlyActive;
        
    }

    public void CompleteQuest(Quest quest)
    {
        quest.isComplete = true;
        quest.getQuestSlot().GetComponent<Quest>().isComplete = true;
        // An empty post-completion text keeps the original description.
        if(quest.postCompletionDescription != "")
        {
            quest.getQuestSlot().GetComponentsInChildren<Text>()[1].text = quest.postCompletionDescription;
        }
        quest.getQuestSlot().GetComponentsInChildren<Text>()[2].color = Color.green;
        quest.getQuestSlot().GetComponentsInChildren<Text>()[2].text = "Complete!";
    }

    /// <summary>
    /// Removes the quest at index by moving every later entry down one place, rewriting each slot's
    /// text and stored data from its new occupant, then hiding the last used slot. With three
    /// quests and index 0, entries 1 and 2 move to 0 and 1, and slot 2 is emptied and hidden.
    /// </summary>
    public void ClearQuest(Quest quest, int index)
    {
        int i = index;
        for(; i < numQuests - 1; i++)
        {
            SetQuestUISlot(questArray[i + 1], questSlots[i]);
            StoreQuest(questArray[i + 1], questSlots[i]);
            questArray[i] = questArray[i + 1];
            questArray[i].setQuestSlot(questSlots[i]);
        }
        Debug.Log(i);
        questArray[i] = null;
        questSlots[i].SetActive(false);
        quest.currentlyActive = false;
        quest.readyToClear = false;
        numQuests = numQuests - 1;
        questIndex = questIndex - 1;
    }

    public void OpenMenu()
    {
        // Setting the shared flag makes the next Q press close the menu.
        questUI.SetActive(true);
        questMenuIsOpen = true;
    }

    public void ToggleQuestMenu()
    {
        if(questMenuIsOpen)
        {
            questUI.SetActive(false);
            questMenuIsOpen = false;
        } else 
        {
            questUI.SetActive(true);
            questMenuIsOpen = true;
        }
    }
}
