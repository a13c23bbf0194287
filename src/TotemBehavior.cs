/*
 * Places four coloured gems on a totem and enables its Interactable once completedTotem is set.
 * While the player stays in the trigger, the camera is pulled toward the totem; leaving the
 * trigger lets the camera follow again. When addGem is set, Update starts PanToTotem, which steps
 * the camera toward the totem and waits a second. It then records targetGem through GainGemBool
 * and chains PanToPlayer to return the camera and clear the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TotemBehavior : MonoBehaviour
{
    public SmoothCamera2D playerCam;
    public Transform target;     //what to aim for
    public Vector3 offset;

    public GameObject greenGem;
    public GameObject blueGem;
    public GameObject redGem;
    public GameObject yellowGem;

    /// <summary>
    /// GainGem fills gems in arrival order; GainGemBool fills gemsSet with one flag per colour:
    /// blue 0, green 1, yellow 2, red 3.
    /// </summary>
    public GameObject[] gems = new GameObject[4];
    public bool[] gemsSet = new bool[4];

    public int gemIndex;

    public bool addGem;
    float smoothTime = 0.1f;   //how long it takes to get to camera position
    Vector3 velocity = Vector3.zero;

    public GameObject targetGem;

    /// <summary>
    /// Lets GainGem store at most one gem until PanToPlayer clears it.
    /// </summary>
    public bool gemAddedToArray;

    public bool completedTotem;


    void Start()
    {
        target = gameObject.transform;
        // Stays disabled until the totem is complete; Update re-enables it.
        gameObject.GetComponent<Interactable>().enabled = false;
    }

    void Update()
    {
        //If not near totem dont set bool to move camera to totem
        if (addGem)
        {
            StartCoroutine(PanToTotem());
        }
        if (completedTotem)
        {
            gameObject.GetComponent<Interactable>().enabled = true;
        }
    }

    /// <summary>
    /// Shows the gem whose name matches, then stores it unless the guard is set. For example, with
    /// gemIndex 3 the gem goes to gems[3], gemIndex becomes 4 and the totem completes.
    /// </summary>
    public void GainGem(GameObject gem)
    {
        string gemName = gem.name;
        Debug.Log(gemName + " added to totem.");
        if (gemName == "GreenGem")
        {
            greenGem.SetActive(true);
        }
        else if (gemName == "BlueGem")
        {
            blueGem.SetActive(true);
        }
        else if (gemName == "RedGem")
        {
            redGem.SetActive(true);
        }
        else if (gemName == "YellowGem")
        {
            yellowGem.SetActive(true);
        }
        if (gemIndex < 4 && !gemAddedToArray)
        {
            gems[gemIndex] = gem;
            gemIndex++;
            gemAddedToArray = true;
        }

        if (gemIndex == 4)
        {
            completedTotem = true;
        }
    }
    /// <summary>
    /// Names must match exactly; any other name shows nothing and sets no flag. All four flags are
    /// needed, so repeating one colour never completes the totem.
    /// </summary>
    public void GainGemBool(GameObject gem)
    {
        string gemName = gem.name;
        Debug.Log(gemName + " added to totem.");

        if (gemName == "BlueGem")
        {
            blueGem.SetActive(true);
            gemsSet[0] = true;
        }
        else if (gemName == "GreenGem")
        {
            greenGem.SetActive(true);
            gemsSet[1] = true;
        }
        else if (gemName == "YellowGem")
        {
            yellowGem.SetActive(true);
            gemsSet[2] = true;
        }
        else if (gemName == "RedGem")
        {
            redGem.SetActive(true);
            gemsSet[3] = true;
        }

        if (gemsSet[0] && gemsSet[1] && gemsSet[2] && gemsSet[3])
        {
            completedTotem = true;
        }


    }

    public IEnumerator PanToTotem()
    {
        playerCam.dontFollow = true;
        Debug.Log("Move camera to totem.");
        playerCam.transform.position = Vector3.SmoothDamp(playerCam.transform.position, target.position + offset, ref velocity, smoothTime * 2);
        yield return new WaitForSeconds(1);
        GainGemBool(targetGem);
        StartCoroutine(PanToPlayer());
    }

    public IEnumerator PanToPlayer()
    {
        // Cleared first so Update stops starting new pans while this return pan runs.
        addGem = false;
        Debug.Log("Move camera back to player.");
        yield return new WaitForSeconds(1);
        playerCam.transform.position = Vector3.SmoothDamp(playerCam.transform.position, playerCam.target.position + offset, ref velocity, smoothTime * 2);
        yield return new WaitForSeconds(1);
        playerCam.dontFollow = false;
        gemAddedToArray = false;
    }

    //This sets the camera to move to the totem
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
            playerCam.dontFollow = true;
            Debug.Log("should move camera to totem");
            playerCam.transform.position = Vector3.SmoothDamp(playerCam.transform.position, target.position + offset, ref velocity, smoothTime * 2);
        }
    }
    //This should set camera to move back to player
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
            playerCam.dontFollow = false;
            Debug.Log("should move camera to player");
        }
    }
}
