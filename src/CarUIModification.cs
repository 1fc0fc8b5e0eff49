using UnityEngine;

/// <summary>
/// The performance-parts shop; selectedType is the part category being browsed.
/// </summary>
public class CarUIModification : MonoBehaviour
{
    public static CarUIModification instance;

    /// <summary>
    /// The part categories, after the figures that their parts change.
    /// </summary>
    public enum ModificationType
    {
        Engine,
        Gearbox,
        Brakes,
        Suspension,
        Differential,
        Handling,
        Weight
    }

    public enum ModificationClass
    {
        Stock,
        Street,
        Sport,
        Race
    }

    public ModificationType selectedType;

    void Awake()
    {
        instance = this;
    }
}
