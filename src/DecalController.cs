/*
 * Applies a texture to a projected decal through a fresh copy of the assigned material.
 */
using UnityEngine;
using LlockhamIndustries.Decals;

public class DecalController : MonoBehaviour
{
    public ProjectionRenderer render;
    public Material mat;

    public void SetTexture(Texture tex)
    {
        // Copying keeps the shared material asset unchanged for other decals.
        render.mat = new Material(mat);
        render.mat.SetTexture("_MainTex",tex);

        render.UpdateProjection();
    }
}
