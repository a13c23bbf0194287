using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public Animator transitionAnim;
    /// <summary>
    /// Per menu, so a menu loaded again starts with its credits closed.
    /// </summary>
    public bool creditsOpen = false;
    public GameObject creditsMenu;

    private void Update()
    {
        // Start Game with P
        if(Input.GetKeyUp(KeyCode.P))
        {
            PlayGame();
        }
    }
    public void PlayGame()
    {
        StartCoroutine(SceneTransition());
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public IEnumerator SceneTransition()    //Scene Transition
    {
        transitionAnim.SetTrigger("end");
        // Before the wait, which stalls while the pause menu or level-complete screen keeps time stopped.
        Time.timeScale = 1f;

        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("IntroAnimScene");
    }
    public void ToggleCredits()
    {
        //Simple Logic to open and close credits menu
        if(!creditsOpen)
        {
            creditsMenu.SetActive(true);
            creditsOpen = true;
        }
        else
        {
            creditsMenu.SetActive(false);
            creditsOpen = false;
        }
    }
}
