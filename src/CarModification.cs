/*
 * Applies tuning parts to a car's physics. Awake captures the stock drivetrain, axle, mass and
 * assist values. Each tuning pass first restores those values, then adds the summed fields of the
 * chosen parts, so passes do not stack. Parts count when equipped, or in the shop when selected
 * for the browsed type. Bought and equipped flags are saved as JSON in the selected car's record.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Wraps the part list so JsonUtility, which needs an object at the root, can serialise it.
/// </summary>
[System.Serializable]
public class Modifications
{
    public List<Modification> modifications = new List<Modification>();
}




[System.Serializable]
public class Modification
{
    public string name;

    public CarUIModification.ModificationType modificationType;
    public CarUIModification.ModificationClass modificationClass;
    public Sprite preview;
    public int price;
    public bool isBuyed;
    public bool isEquiped;
    public bool isSelected;
    public string needEngine;

    public float power;
    public float rpm;
    public float torque;
    public float torqueRPM;
    public float maxRPM;
    public float engineInertia;
    public float drivetrainInertia;
    public float shiftUPRpm;
    public float shiftDownRpm;
    public float brakePower;
    public float handBrakePower;
    public float suspensionHeight;
    public float suspensionDamp;
    public float diffLock;
    public float overallStrength;
    public float yawDamper;
    public float counterSteering;
    public float alingStrength;
    public float mass;

}

public class CarModification : MonoBehaviour
{
    public Modifications carModifications;
    public Drivetrain drivetrain;
    public Axles axles;
    Rigidbody rb;
    CarInfo carInfo;
    Arcader arcader;


    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        axles = GetComponent<Axles>();
        drivetrain = GetComponent<Drivetrain>();
        carInfo = GetComponent<CarInfo>();

        arcader = GetComponent<Arcader>();

        StoreParams();
    }

    /// <summary>
    /// Stock values from StoreParams. Some fields hold other parameters; for example,
    /// suspensionDamp holds the rear suspension rate.
    /// </summary>
    Modification defModification;
    /// <summary>
    /// Kept outside defModification, whose suspension fields hold the rear axle values.
    /// </summary>
    float frontSuspensionRate;
    float frontSuspensionTravel;
    public void StoreParams()
    {
        defModification = new Modification();
        defModification.power = drivetrain.maxPower;
        defModification.rpm = drivetrain.maxRPM;
        defModification.torque = drivetrain.maxTorque;
        defModification.torqueRPM = drivetrain.maxTorqueRPM;
        defModification.maxRPM = drivetrain.maxRPM;
        defModification.engineInertia = drivetrain.engineInertia;
        defModification.drivetrainInertia = drivetrain.drivetrainInertia;
        defModification.shiftUPRpm = drivetrain.shiftUpRPM;
        defModification.shiftDownRpm = drivetrain.shiftDownRPM;



        frontSuspensionRate = axles.frontAxle.suspensionRate;
        frontSuspensionTravel = axles.frontAxle.suspensionTravel;
        defModification.brakePower = axles.frontAxle.brakeFrictionTorque;

        defModification.suspensionDamp = axles.rearAxle.suspensionRate;
        defModification.suspensionHeight = axles.rearAxle.suspensionTravel;
        defModification.handBrakePower = axles.rearAxle.handbrakeFrictionTorque;
        defModification.diffLock = drivetrain.differentialLockCoefficient;

        defModification.mass = rb.mass;

        defModification.alingStrength = arcader.alignStrength;
        defModification.counterSteering = arcader.counterSteerStrength;
        defModification.yawDamper = arcader.yawDamperStrength;
        defModification.overallStrength = arcader.overallStrength;
    }
    public void RestoreParam()
    {
        Modification m = defModification;

        drivetrain.maxPower = m.power;
        drivetrain.maxRPM = m.rpm;
        drivetrain.maxTorque = m.torque;
        drivetrain.maxTorqueRPM = m.torqueRPM;
        drivetrain.maxRPM = m.maxRPM;
        drivetrain.engineInertia = m.engineInertia;
        drivetrain.drivetrainInertia = m.drivetrainInertia;
        drivetrain.shiftUpRPM = m.shiftUPRpm;
        drivetrain.shiftDownRPM = m.shiftDownRpm;
        drivetrain.differentialLockCoefficient = m.diffLock;

        axles.frontAxle.suspensionRate = frontSuspensionRate;
        axles.frontAxle.suspensionTravel = frontSuspensionTravel;
        axles.frontAxle.brakeFrictionTorque = m.brakePower;

        axles.rearAxle.suspensionRate = m.suspensionDamp;
        axles.rearAxle.suspensionTravel = m.suspensionHeight;
        axles.rearAxle.handbrakeFrictionTorque = m.handBrakePower;

        // Runs after the axle fields are written, so it sees the restored values.
        GetComponent<CarDynamics>().SetWheelsParams();

        rb.mass = m.mass;

        arcader.alignStrength = m.alingStrength;
        arcader.counterSteerStrength = m.counterSteering;
        arcader.yawDamperStrength = m.yawDamper;
        arcader.overallStrength = m.overallStrength;
    }

    public void UpdateTuning(Modifications mod, bool inShop = false)
    {
        // Restoring first makes each call independent. Stock power 300 with an equipped +50 part
        // gives 350 every time, not 350 and then 400.
        RestoreParam();

        // A new Modification has all numeric fields at zero, so each total starts at 0.
        Modification m = new Modification();

        foreach(Modification part in mod.modifications)
        {
            // Outside the shop only equipped parts count. In the shop, the selected part counts
            // for the type being browsed, so it can be previewed, and other types keep their
            // equipped parts.
            if (!inShop)
            {
                if (!part.isEquiped)
                {
                    continue;
                }
            }
            else
            {
                if (part.modificationType == CarUIModification.instance.selectedType)
                {
                    if (!part.isSelected)
                    {
                        continue;
                    }
                }
                else
                {
                    if (!part.isEquiped)
                    {
                        continue;
                    }
                }
            }
            

            m.power += part.power;
            m.rpm += part.rpm;
            m.torque += part.torque;
            m.torqueRPM += part.torqueRPM;
            m.maxRPM += part.maxRPM;
            m.engineInertia += part.engineInertia;
            m.drivetrainInertia += part.drivetrainInertia;
            m.shiftUPRpm += part.shiftUPRpm;
            m.shiftDownRpm += part.shiftDownRpm;
            m.brakePower += part.brakePower;
            m.handBrakePower += part.handBrakePower;
            m.suspensionHeight += part.suspensionHeight;
            m.suspensionDamp += part.suspensionDamp;
            m.diffLock += part.diffLock;

            m.mass += part.mass;

            m.alingStrength += part.alingStrength;
            m.counterSteering += part.counterSteering;
            m.yawDamper += part.yawDamper;
            m.overallStrength += part.overallStrength;
        }

        drivetrain.maxPower += m.power;
        // Both the rpm and maxRPM deltas add to drivetrain.maxRPM, so parts with +200 and +300
        // raise it by 500.
        drivetrain.maxRPM += m.rpm;
        drivetrain.maxTorque += m.torque;
        drivetrain.maxTorqueRPM += m.torqueRPM;
        drivetrain.maxRPM += m.maxRPM;
        drivetrain.engineInertia += m.engineInertia;
        drivetrain.drivetrainInertia += m.drivetrainInertia;
        drivetrain.shiftUpRPM += m.shiftUPRpm;
        drivetrain.shiftDownRPM += m.shiftDownRpm;
        drivetrain.differentialLockCoefficient += m.diffLock;

        // The front axle takes the same suspension totals as the rear, so one part changes both
        // axles.
        axles.frontAxle.suspensionRate += m.suspensionDamp;
        axles.frontAxle.suspensionTravel += m.suspensionHeight;
        axles.frontAxle.brakeFrictionTorque += m.brakePower;

        axles.rearAxle.suspensionRate += m.suspensionDamp;
        axles.rearAxle.suspensionTravel += m.suspensionHeight;
        axles.rearAxle.handbrakeFrictionTorque += m.handBrakePower;

        GetComponent<CarDynamics>().SetWheelsParams();

        rb.mass += m.mass;

        arcader.alignStrength += m.alingStrength;
        arcader.counterSteerStrength += m.counterSteering;
        arcader.yawDamperStrength += m.yawDamper;
        arcader.overallStrength += m.overallStrength;


        // Refreshes the parameter display only when that UI exists in the scene.
        if (CarUIParams.instance != null)
        {
            CarUIParams.instance.SetParams();
        }
    }

    [ContextMenu("Test Update")]
    public void UpdateInShopTuning()
    {
        UpdateTuning(carModifications, true);
    }

    public void UpdateTuning()
    {
        UpdateTuning(carModifications);
    }

    public void LoadInfo()
    {
        // Finds the record of the profile's selected car, not this car's own id. An empty saved
        // string is filled with the current parts first, so the parse below gets JSON.
        CarData carData = GameData.Data.cars.Find(x => x.id == GameData.Data.profile.selectedCarID);
        if(carData != null)
        {
            if (string.IsNullOrEmpty(carData.carModification))
            {
                Debug.Log("Save");
                SaveInfo();
            }
            string json = carData.carModification;
            Modifications mod = JsonUtility.FromJson<Modifications>(json);
            // Copies the two flags by list position. The shorter list sets how many parts match,
            // and extra entries on either side are ignored.
            for (int i = 0; i < mod.modifications.Count && i < carModifications.modifications.Count; i++)
            {
                carModifications.modifications[i].isBuyed = mod.modifications[i].isBuyed;
                carModifications.modifications[i].isEquiped = mod.modifications[i].isEquiped;
            }
        }
        
        // Tuning is applied even when no record is found, using the parts' current flags.
        UpdateTuning();
    }

    [ContextMenu("Save")]
    public void SaveInfo()
    {
        CarData carData = GameData.Data.cars.Find(x => x.id == GameData.Data.profile.selectedCarID);
        // Stores the whole part list, prices and deltas included, not just the flags.
        carData.carModification = JsonUtility.ToJson(carModifications);
        GameData.SaveData();
    }
}
