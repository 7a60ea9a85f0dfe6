// Stand-in for the Spine runtime's UI renderer (a renderer, not rebuilt): SkeletonGraphic only
// counts its initialisations.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        public int initializeCount;
        public void Initialize(bool overwrite) => initializeCount++;
    }
}
