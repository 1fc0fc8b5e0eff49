/*
 * Sets one material on the renderers of this object and its children.
 */
using UnityEngine;

public class SetAllMaterial : MonoBehaviour
{
    public void SetMaterial(Material material)
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            renderer.material = material;
        }
    }
}
