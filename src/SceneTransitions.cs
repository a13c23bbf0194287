using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneTransitions : MonoBehaviour
{
    public Animator transitionAnim;

    public void OnContinue()
    {
        StartCoroutine(SceneTransition());
    }

    /// <summary>
    /// Waits 2 s so the "end" animation can play before the scene is swapped.
    /// </summary>
    public IEnumerator SceneTransition()
    {
        transitionAnim.SetTrigger("end");
        // Before the wait, which stalls while the pause menu's Menu keeps time stopped.
        Time.timeScale = 1f;
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("MainScene");
    }

}
