// Stand-in for the ProCamera2D camera plug-in: the numeric boundaries component holds the four
// limits that the map sets; no camera is moved.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DNumericBoundaries : UnityEngine.MonoBehaviour
    {
        public float TopBoundary, BottomBoundary, LeftBoundary, RightBoundary;
    }
}
