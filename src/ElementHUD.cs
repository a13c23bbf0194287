/*
 * Mirrors a Player's four elemental resources on four sliders that share maxResource as their
 * upper bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementHUD : MonoBehaviour
{
    public Slider earthSlider;
    public Slider airSlider;
    public Slider fireSlider;
    public Slider waterSlider;

    private string debugString;

    public void setHUD(Player player){
        debugString = JsonUtility.ToJson(player);
        // Maximums are set before values because a Slider clamps its value to its current range.
        earthSlider.maxValue = player.maxResource;
        airSlider.maxValue = player.maxResource;
        fireSlider.maxValue = player.maxResource;
        waterSlider.maxValue = player.maxResource;
        earthSlider.value = player.earthResources;
        airSlider.value = player.airResources;
        fireSlider.value = player.fireResources;
        waterSlider.value = player.waterResources;
    }
}
