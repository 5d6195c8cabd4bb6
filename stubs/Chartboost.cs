// Stand-in for the Chartboost ad SDK (not the SDK): interstitials are cached and "shown" by printing, and dismissed in the component's Update on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public class Chartboost : MonoBehaviour
    {
        static HashSet<string> cached = new HashSet<string>();
        // Shown interstitials, with the real time of the frame they were shown in.
        static List<KeyValuePair<CBLocation, float>> showing = new List<KeyValuePair<CBLocation, float>>();

        public static event Action<CBLocation> didDismissInterstitial;

        public static void cacheInterstitial(CBLocation location) {
            Debug.Log("Chartboost: caching an interstitial at " + location);
            cached.Add(location.ToString());
        }

        // True once cached, until shown.
        public static bool hasInterstitial(CBLocation location) {
            return cached.Contains(location.ToString());
        }

        // Shows (prints) the interstitial; the next Update of a Chartboost component on a later frame
        // dismisses it and fires didDismissInterstitial.
        public static void showInterstitial(CBLocation location) {
            Debug.Log("Chartboost: showing an interstitial at " + location);
            cached.Remove(location.ToString());
            showing.Add(new KeyValuePair<CBLocation, float>(location, Time.realtimeSinceStartup));
        }

        void Update() {
            float now = Time.realtimeSinceStartup;
            foreach (KeyValuePair<CBLocation, float> shown in showing.ToArray()) {
                if (shown.Value < now) {
                    showing.Remove(shown);
                    Debug.Log("Chartboost: interstitial dismissed at " + shown.Key);
                    if (didDismissInterstitial != null) {
                        didDismissInterstitial(shown.Key);
                    }
                }
            }
        }
    }
}
