using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public Animator transition; // Handles transition Prefab
    public float transitionTime = 1f;

    private void Update()
    {
        // Any left click anywhere starts the battle transition; LoadBattleScene then stops Update.
        if(Input.GetMouseButtonDown(0))
        {
            LoadBattleScene();
        }

    }

    public void LoadBattleScene()
    {
        // One transition at a time: later clicks start no second one.
        enabled = false;
        StartCoroutine(LoadLevel("BattleScene"));
    }

    IEnumerator LoadLevel(string levelName)     //Play Transition animation and Load level
    {
        transition.SetTrigger("Start");

        // Should match the fade animation's length so the scene changes once the screen is
        // covered.
        yield return new WaitForSeconds(transitionTime);

        SceneManager.LoadScene(levelName);
    }
}
