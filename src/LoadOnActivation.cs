using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadOnActivation : MonoBehaviour
{
    public int sceneNumber;
    public Animator transitionAnim;

    void Start()
    {

    }

    void OnEnable() //Called when object is turned on
    {
        // Enabling the object, for example from a timeline, is what starts the scene change.
        StartCoroutine(Transition());
    }

    //Handle Scene transition w Animator
    public IEnumerator Transition()
    {
        transitionAnim.SetTrigger("end");

        yield return new WaitForSeconds(1.5f);

        // Loads by build index, so reordering the build settings changes the destination.
        SceneManager.LoadScene(sceneNumber);
    }
}
