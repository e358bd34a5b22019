// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video is always ready and is watched to the end at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        /// <summary>The result callback runs before Show returns.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null) {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}
