using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelComplete : MonoBehaviour
{
    /// <summary>
    /// Static, so the open state is shared by every LevelComplete and outlasts scene loads.
    /// </summary>
    public static bool creditsOpen = false;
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
