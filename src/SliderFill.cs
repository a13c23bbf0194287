/*
 * Animates a slider's fill bar toward the slider's value instead of jumping to it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderFill : MonoBehaviour
{
    public float fillSpeed = 1f;

    Slider slider;
    RectTransform fillRect;
    float targetValue;
    float curValue;
    void Awake()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener((float val) => ValueChange());
        fillRect = slider.fillRect;
        targetValue = curValue = slider.value;
    }

    public void ValueChange()
    {
        targetValue = slider.value;
    }

    void Update()
    {
        // Moves at most fillSpeed units per second, then sets the fill width as a 0 to 1 fraction
        // of maxValue, so a value of 30 out of 100 gives an anchorMax.x of 0.3.
        curValue = Mathf.MoveTowards(curValue, targetValue, Time.deltaTime * fillSpeed);
        Vector2 anchorMax = fillRect.anchorMax;
        anchorMax.x = Mathf.Clamp01(curValue / slider.maxValue);
        fillRect.anchorMax = anchorMax;
    }
}
