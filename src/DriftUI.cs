using UnityEngine;

public class DriftUI : MonoBehaviour
{
    public static DriftUI instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A hard hit ends the drift: the multiplier drops back to 1 and scoring pauses for a while.
    /// </summary>
    public void LoseDrift()
    {
        CarDriftCalc driftCalc = GameController.instance.car.GetComponent<CarDriftCalc>();
        driftCalc.multipiler = 1;
        driftCalc.DriftEndDelay();
    }
}
