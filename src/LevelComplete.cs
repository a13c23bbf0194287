using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelComplete : MonoBehaviour
{
    /// <summary>
    /// Per screen, so a screen loaded again starts with its credits closed.
    /// </summary>
    public bool creditsOpen = false;
    public GameObject creditsMenu;

    //Simple Methods for Level Complete Screen

    public void ToggleCredits()
    {
        if (!creditsOpen)
        {
            creditsMenu.SetActive(true);
            // The flag and menu can drift apart if the menu is toggled elsewhere.
            creditsOpen = true;
        }
        else
        {
            creditsMenu.SetActive(false);
            creditsOpen = false;
        }
    }
}
