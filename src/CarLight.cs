/*
 * Drives a car's rear, front and reverse lights from brake input and gear. If the game controller
 * asks for lights at start, the rear lamp stays on and its material is tinted with the brake or
 * idle colour. Otherwise the rear lamp object is shown only while braking. In both modes the
 * reverse lamp shows for gears below 1.
 */
using UnityEngine;

public class CarLight: MonoBehaviour
{
    public GameObject rearLight;
    public GameObject frontLight;
    public GameObject rearReverse;
    public Material rearLightMat;

    public Color brakeColor;
    public Color idleColor;
    AxisCarController carController;
    Drivetrain drivetrain;

    bool lightActived;

    void Start()
    {
        carController = GetComponent<AxisCarController>();
        drivetrain = GetComponent<Drivetrain>();
        if (GameController.instance != null)
        {
            if (GameController.instance.needLight)
            {
                rearLight.SetActive(true);
                frontLight.SetActive(true);
                lightActived = true;
            }
        }
        else
        {
            lightActived = false;
        }
        
    }

    public void Update()
    {
        if (lightActived)
        {
            if (carController.brakeInput > 0)
            {
                // Braking in gear 1 or below leaves the last tint in place.
                if (drivetrain.gear > 1)
                {
                    rearLightMat.SetColor("_TintColor", brakeColor);
                }
            }
            else
            {
                rearLightMat.SetColor("_TintColor", idleColor);
            }
            if (drivetrain.gear < 1)
            {
                rearReverse.SetActive(true);
            }
            else
            {
                rearReverse.SetActive(false);
            }
        }
        else
        {
            if (carController.brakeInput > 0)
            {
                rearLight.SetActive(true);
            }
            else
            {
                rearLight.SetActive(false);
            }
            if (drivetrain.gear < 1)
            {
                rearReverse.SetActive(true);
            }
            else
            {
                rearReverse.SetActive(false);
            }
        }


    }

}
