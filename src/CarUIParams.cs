using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the tuned power, torque and mass of the car in the garage.
/// </summary>
public class CarUIParams : MonoBehaviour
{
    public static CarUIParams instance;

    public Text powerLabel;
    public Text torqueLabel;
    public Text massLabel;

    void Awake()
    {
        instance = this;
    }

    public void SetParams()
    {
        CarInfo car = CarSelector.instance.selectedCarInfo;
        Drivetrain drivetrain = car.GetComponent<Drivetrain>();

        powerLabel.text = drivetrain.maxPower.ToString("0");
        torqueLabel.text = drivetrain.maxTorque.ToString("0");
        massLabel.text = car.GetComponent<Rigidbody>().mass.ToString("0");
    }
}
