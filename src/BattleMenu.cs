using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Leaving a battle simply reloads the main scene by name; that scene must be in the build.
    /// </summary>
    public void RunButton()
    {
        SceneManager.LoadScene("MainScene");
    }
}
