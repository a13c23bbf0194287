/*
 * Connects the player's stats to the exploration HUD: Start reads the Player held by PlayerData
 * and fills the health and XP sliders, the level label and the element display from it. Public
 * gain and spend methods change one stat on that Player, refresh the matching UI, set used on
 * success and show a message that then fades. The R and H keys refill every element and the health
 * directly. Hover text shows each element's count against maxResource and is blanked when hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceManager : MonoBehaviour
{
    public ElementHUD elementHUD;
    public Slider playerHealth;
    public Slider playerXP;
    public Text level;
    public Text xpProgress;
    public Text currentHealth;
    public PlayerController player;
    private Player playerUnit;
    public bool used;
    public Text informationText;
    public Text earthHover;
    public Text airHover;
    public Text fireHover;
    public Text waterHover;
    // Start is called before the first frame update
    void Start()
    {
        // playerUnit is taken from the player's PlayerData component; every later method reads and
        // changes it.
        playerUnit = player.gameObject.GetComponent<PlayerData>().playerCopy;
        Debug.Log("ResourceManager gets player data");
        elementHUD.setHUD(playerUnit);
        playerHealth.maxValue = playerUnit.maxHP;
        playerHealth.value = playerUnit.currentHP;
        playerXP.maxValue = playerUnit.xpToNextLevel;
        playerXP.value = playerUnit.currentXp;
        level.text = "LVL " + playerUnit.unitLevel;
        // Labels use the form current/ max, for example "40/ 100".
        xpProgress.text = playerUnit.currentXp.ToString() + "/ " + playerUnit.xpToNextLevel.ToString();
        currentHealth.text = playerUnit.currentHP.ToString() + "/ " + playerUnit.maxHP.ToString();
        HideHoverText();
        informationText.text = "";
    }

    // Update is called once per frame
    void Update()
    {
        // R adds 3 to each element below maxResource and caps it at the maximum; with a maximum of
        // 10, 8 becomes 10 and 10 stays 10. Unlike gainEarth and the others, it shows no message
        // and leaves used unchanged.
        if(Input.GetKeyUp(KeyCode.R))
        {
            if(playerUnit.earthResources < playerUnit.maxResource)
            {
                playerUnit.earthResources = playerUnit.earthResources + 3;
                if(playerUnit.earthResources > playerUnit.maxResource)
                {
                    playerUnit.earthResources = playerUnit.maxResource;
                }
            }
            if(playerUnit.airResources < playerUnit.maxResource)
            {
                playerUnit.airResources = playerUnit.airResources + 3;
                if(playerUnit.airResources > playerUnit.maxResource)
                {
                    playerUnit.airResources = playerUnit.maxResource;
                }
            }
            if(playerUnit.fireResources < playerUnit.maxResource)
            {
                playerUnit.fireResources = playerUnit.fireResources + 3;
                if(playerUnit.fireResources > playerUnit.maxResource)
                {
                    playerUnit.fireResources = playerUnit.maxResource;
                }
            }
            if(playerUnit.waterResources < playerUnit.maxResource)
            {
                playerUnit.waterResources = playerUnit.waterResources + 3;
                if(playerUnit.waterResources > playerUnit.maxResource)
                {
                    playerUnit.waterResources = playerUnit.maxResource;
                }
            }
            // The element HUD is redrawn once after all four elements are updated.
            elementHUD.setHUD(playerUnit);
        }
        // H restores full health and updates the slider and label, but sets no message and leaves
        // used alone.
        if (Input.GetKeyUp(KeyCode.H))
        {
            playerUnit.currentHP = playerUnit.maxHP;
            playerHealth.value = playerUnit.currentHP;
            currentHealth.text = playerUnit.currentHP.ToString() + "/ " + playerUnit.maxHP.ToString();
        }
    }

    /// <summary>
    /// Adds 10 HP capped at maxHP, so 95 of 100 becomes 100. At full health nothing changes, used
    /// is not set and no message appears.
    /// </summary>
    public void gainHealth()
    {
        if(playerUnit.currentHP < playerUnit.maxHP)
        {
            playerUnit.currentHP = playerUnit.currentHP + 10;
            if(playerUnit.currentHP > playerUnit.maxHP)
            {
                playerUnit.currentHP = playerUnit.maxHP;
            }
            playerHealth.value = playerUnit.currentHP;
            currentHealth.text = playerUnit.currentHP.ToString() + "/ " + playerUnit.maxHP.ToString();
            // used is set only when something was gained; nothing in this class sets it back to
            // false.
            used = true;
            informationText.text = "You gained 10 HP!";
            // The first argument is the fade length in seconds after a two-second hold.
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    /// <summary>
    /// Same pattern as gainHealth with a step of 3 and a cap of maxResource; gainAir, gainFire and
    /// gainWater differ only in the element they change.
    /// </summary>
    public void gainEarth()
    {
        if(playerUnit.earthResources < playerUnit.maxResource)
        {
            playerUnit.earthResources = playerUnit.earthResources + 3;
            if(playerUnit.earthResources > playerUnit.maxResource)
            {
                playerUnit.earthResources = playerUnit.maxResource;
            }
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Gained 3 earth resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    public void gainAir()
    {
        if(playerUnit.airResources < playerUnit.maxResource)
        {
            playerUnit.airResources = playerUnit.airResources + 3;
            if(playerUnit.airResources > playerUnit.maxResource)
            {
                playerUnit.airResources = playerUnit.maxResource;
            }
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Gained 3 air resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    public void gainFire()
    {
        if(playerUnit.fireResources < playerUnit.maxResource)
        {
            playerUnit.fireResources = playerUnit.fireResources + 3;
            if(playerUnit.fireResources > playerUnit.maxResource)
            {
                playerUnit.fireResources = playerUnit.maxResource;
            }
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Gained 3 fire resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    public void gainWater()
    {
        if(playerUnit.waterResources < playerUnit.maxResource)
        {
            playerUnit.waterResources = playerUnit.waterResources + 3;
            if(playerUnit.waterResources > playerUnit.maxResource)
            {
                playerUnit.waterResources = playerUnit.maxResource;
            }
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Gained 3 water resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    public void spendEarth()
    {
        // A count above 1 is needed before 2 are taken; with 1 or less the player sees
        // "Insufficient resources!" and used is left as it was.
        if(playerUnit.earthResources > 1)
        {
            playerUnit.earthResources = playerUnit.earthResources - 2;
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Used 2 earth resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
        else 
        {
            informationText.text = "Insufficient resources!";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }
    
    public void spendAir()
    {
        // Same rule as spendEarth, for air.
        if(playerUnit.airResources > 1)
        {
            playerUnit.airResources = playerUnit.airResources - 2;
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Used 2 air resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
        else 
        {
            informationText.text = "Insufficient resources!";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    public void spendFire()
    {
        // Same rule as spendEarth, for fire.
        if(playerUnit.fireResources > 1)
        {
            playerUnit.fireResources = playerUnit.fireResources - 2;
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Used 2 fire resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
        else 
        {
            informationText.text = "Insufficient resources!";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    public void spendWater()
    {
        // Same rule as spendEarth, for water.
        if(playerUnit.waterResources > 1)
        {
            playerUnit.waterResources = playerUnit.waterResources - 2;
            elementHUD.setHUD(playerUnit);
            used = true;
            informationText.text = "Used 2 water resources.";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
        else 
        {
            informationText.text = "Insufficient resources!";
            StartCoroutine(FadeTextToZeroAlpha(1f, informationText));
        }
    }

    /// <summary>
    /// Counts are read once per call, so the labels keep showing them until this or HideHoverText
    /// is called again.
    /// </summary>
    public void ShowHoverText()
    {
        earthHover.text = playerUnit.earthResources + "/ " + playerUnit.maxResource;
        airHover.text = playerUnit.airResources + "/ " + playerUnit.maxResource;
        fireHover.text = playerUnit.fireResources + "/ " + playerUnit.maxResource;
        waterHover.text = playerUnit.waterResources + "/ " + playerUnit.maxResource;
    }

    public void HideHoverText()
    {
        // Each label is set to a single space.
        earthHover.text = " ";
        airHover.text = " ";
        fireHover.text = " ";
        waterHover.text = " ";
    }

     /// <summary>
     /// Makes the text fully opaque, holds it for two seconds, then lowers its alpha by
     /// deltaTime/time each frame until it reaches zero or below; with time 1 the fade takes about
     /// one second.
     /// </summary>
     public IEnumerator FadeTextToZeroAlpha(float time, Text text)
    {
        // Resets alpha to 1 so a text left faded by an earlier message shows again.
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        yield return new WaitForSeconds(2f);
        while (text.color.a > 0.0f)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a - (Time.deltaTime / time));
            yield return null;
        }
    }
}
