// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network is reached. An ad is always
// ready and each shown ad reports Finished, unless a test sets another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult ResultForTests = ShowResult.Finished;
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(ResultForTests);
    }
}
