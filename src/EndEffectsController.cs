using UnityEngine;

/// <summary>
/// Holds the end-of-race effects in the scene; the scripts only keep a reference to it.
/// </summary>
public class EndEffectsController : MonoBehaviour
{
}
