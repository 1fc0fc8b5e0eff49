// Stand-in for the decal projector package: holds the material it would project, draws nothing.
using UnityEngine;

namespace LlockhamIndustries.Decals
{
    public class ProjectionRenderer : MonoBehaviour
    {
        public Material mat;

        public void UpdateProjection() { }
    }
}
