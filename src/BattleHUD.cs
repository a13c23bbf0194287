/*
 * Copies a unit's name, level and health, and a player's experience, into UI text and sliders,
 * overwriting whatever was shown before.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleHUD : MonoBehaviour
{
    public Text nameText;
    public Text levelText;
    public Slider healthSlider;
    public Slider xpSlider;
    public Text healthText;
    public Text xpText;

    public void setHUD(Unit unit)
    {
        // change name and level text
        nameText.text = unit.unitName;
        // The level int is joined as text, so level 3 shows "Lvl 3".
        levelText.text = "Lvl " + unit.unitLevel;

        // change state of health slider
        healthSlider.maxValue = unit.maxHP;
        // Max is set before value so the slider does not clamp current HP to an older, smaller
        // maximum.
        healthSlider.value = unit.currentHP;

        // update health text
        healthText.text = unit.currentHP + "/ " + unit.maxHP;
    }

    public void setXP(Player player)
    {
        xpSlider.maxValue = player.xpToNextLevel;
        xpSlider.value = player.currentXp;
        xpText.text = player.currentXp + "/ " + player.xpToNextLevel;
    }

    public void setHP(int hp, Unit unit)
    {
        // The slider shows the hp argument while the text is rebuilt from unit.currentHP and
        // unit.maxHP.
        healthSlider.value = hp;
        healthText.text = unit.currentHP + "/ " + unit.maxHP;
    }
}
