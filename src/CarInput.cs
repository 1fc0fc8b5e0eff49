/*
 * Reads the saved control scheme and shows only its on-screen panel. For schemes 1 and 3 on mobile
 * it turns device tilt into a smoothed, shaped steering value and writes it to the cross-platform
 * Horizontal axis. Other scripts reach the last instance through the static field.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
public class CarInput: MonoBehaviour
{

    public bool isMobile;
    public float steerInputRaw;
    public float oldSteerInputRaw;
    public float steerInput;
    public float steerInputMultiplier;
    public float steerInputLinearity;

    public float linearityFactor = 1;
    public static CarInput carInput;

    public float throttle;
    public float breaks;
    public float handBreak;

    public GameObject controllType1;
    public GameObject controllType2;
    public GameObject controllType3;

    int controllType;

    public void Awake()
    {
        carInput = this;
        // With no saved type the first control panel is shown.
        controllType = PlayerPrefs.GetInt("ControllType", 1);
        controllType1.SetActive(false);
        controllType2.SetActive(false);
        controllType3.SetActive(false);
        if(controllType == 1)
        {
            controllType1.SetActive(true);
        }
        if (controllType == 2)
        {
            controllType2.SetActive(true);
        }
        if (controllType == 3)
        {
            controllType3.SetActive(true);
        }

        // These assignments replace whatever was set in the Inspector.
        steerInputLinearity = 0.1f;
        linearityFactor = 1;
        steerInputMultiplier = 2;
    }

    private void Update()
    {
        if(controllType == 1 || controllType == 3)
        {
            if (isMobile)
            {
                oldSteerInputRaw = steerInputRaw;
                steerInputRaw = Input.acceleration.x * 1;
                // Removing half the change averages the new tilt with the last one: an old value
                // of 0.2 and a new one of 0.6 give 0.4.
                float change = steerInputRaw - oldSteerInputRaw;
                float halfChange = change * 0.5f;
                steerInputRaw -= halfChange;
                steerInput = Linearize(steerInputRaw * steerInputMultiplier, steerInputLinearity * linearityFactor);
                // Full tilt 1 times multiplier 2 linearizes to 0.2 + 0.9·8 = 7.4, so the clamp
                // caps the axis at ±2.
                steerInput = Mathf.Clamp(steerInput, -2, 2);
                CrossPlatformInputManager.SetAxis("Horizontal", steerInput);
            }
        }
        if(controllType == 2)
        {
            
        }
    }

    public float Linearize(float input, float linearity)
    {
        linearity = Mathf.Clamp01(linearity);
        // Blends a linear and a cubic response by the clamped linearity. With 0.1, input 0.5 gives
        // 0.05 + 0.9·0.125 = 0.1625, while input 1 still gives 1, so small tilts are damped.
        return (input * linearity) + (1.0f - linearity) * input * input * input;
    }
}
