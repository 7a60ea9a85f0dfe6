// Stand-in for the Spine runtime's UI renderer (a renderer, not rebuilt): nothing is drawn.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        public void Initialize(bool overwrite) { }
    }
}
