// Stand-in for the engine's video-ad service (UnityEngine.Monetization). No ad is fetched: once
// initialised, the video placement can be had and each Show is counted.
namespace UnityEngine.Monetization
{
    public static class Monetization
    {
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) => isInitialized = true;
        public static PlacementContent GetPlacementContent(string placementId) =>
            isInitialized ? new ShowAdPlacementContent() : null;
        internal static void Clear()
        {
            isInitialized = false;
            ShowAdPlacementContent.shownCount = 0;
        }
    }

    public class PlacementContent { }

    public class ShowAdPlacementContent : PlacementContent
    {
        /// <summary>How many ads were shown since the start.</summary>
        public static int shownCount;
        public void Show() => shownCount++;
    }
}
