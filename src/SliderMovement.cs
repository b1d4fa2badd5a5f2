using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The speed slider of one pick: 0.5 to 14, where 7 is the original speed. AudioManager listens to
/// OnSpeedChanged and turns the speed into pitch.
/// </summary>
public class SliderMovement : MonoBehaviour
{
    [SerializeField] private Slider speedSlider;

    public event Action<float> OnSpeedChanged;

    void Start()
    {
        speedSlider.onValueChanged.AddListener(OnSliderValueChanged);
    }

    private void OnSliderValueChanged(float speed)
    {
        OnSpeedChanged?.Invoke(speed);
    }

    public float GetCurrentSpeed()
    {
        return speedSlider.value;
    }
}
