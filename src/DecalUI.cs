using UnityEngine;

/// <summary>
/// The decal shop; decalSystem is the car that clicked decals go on.
/// </summary>
public class DecalUI : MonoBehaviour
{
    public static DecalUI instance;

    public DecalSystem decalSystem;

    void Awake()
    {
        instance = this;
    }

    public void OnClick(DecalElement element)
    {
        decalSystem.AddDecal(element.id);
    }
}
