// Stand-in for the UnityCar vehicle-physics package: the components and fields that the game's
// scripts read and tune, with no physics behind them.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float maxPower;
    public float maxRPM;
    public float maxTorque;
    public float maxTorqueRPM;
    public float engineInertia;
    public float drivetrainInertia;
    public float shiftUpRPM;
    public float shiftDownRPM;
    public float differentialLockCoefficient;
    public int gear;
}

public class Wheel : MonoBehaviour
{
    public float wheelAngle;
    public GameObject model;
}

[System.Serializable]
public class Axle
{
    public Wheel leftWheel;
    public Wheel rightWheel;
    public float suspensionRate;
    public float suspensionTravel;
    public float brakeFrictionTorque;
    public float handbrakeFrictionTorque;
}

public class Axles : MonoBehaviour
{
    public Axle frontAxle = new Axle();
    public Axle rearAxle = new Axle();
    public Wheel[] allWheels = new Wheel[0];
}

public class CarDynamics : MonoBehaviour
{
    /// <summary>The package hands the axle settings to its wheel physics here; there is none.</summary>
    public void SetWheelsParams() { }
}

public class AxisCarController : MonoBehaviour
{
    public float brakeInput;
}

public class Arcader : MonoBehaviour
{
    public float overallStrength;
    public float alignStrength;
    public float counterSteerStrength;
    public float yawDamperStrength;
}

public class CarCameras : MonoBehaviour
{
    public Transform target;
}
