// Stand-in for the Chartboost SDK (ChartboostSDK): interstitial calls. The ad service is not rebuilt, so no ad is ever cached or shown; each request is written to the console.
using System;

namespace ChartboostSDK
{
    public static class Chartboost
    {
#pragma warning disable 0067
        public static event Action<CBLocation> didCacheInterstitial;
#pragma warning restore 0067

        public static void cacheInterstitial(CBLocation location)
        {
            UnityEngine.Debug.Log("Chartboost: cacheInterstitial " + location);
        }

        public static void showInterstitial(CBLocation location)
        {
            UnityEngine.Debug.Log("Chartboost: showInterstitial " + location);
        }
    }

    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
