// Stand-in for the Appodeal ad network SDK: a plain stand-in; an ad is always loaded unless a test says not.
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 128;
        public static bool Loaded = true;

        public static bool isLoaded(int adTypes) { return Loaded; }

        public static bool show(int adTypes)
        {
            Debug.Log("Appodeal.show " + adTypes);
            return Loaded;
        }
    }
}
