// Stand-in for the Android ad network's SDK, as the game's activity exposes it to WDManager. It shows
// no ads: it prints what it does and answers as the SDK does, by messages to the object named
// "AdsManager" on the next frame. Every video is watched to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class AdNetworkActivity : AndroidJavaObject
    {
        internal static readonly AdNetworkActivity current = new AdNetworkActivity();
        private readonly HashSet<string> loaded = new HashSet<string>();

        public override void Call(string methodName, params object[] args)
        {
            string id = args.Length > 0 ? args[0] as string : null;
            Console.WriteLine($"[ads] {methodName} {id}");
            switch (methodName)
            {
                case "initSDK":
                    Answer("SDKInit");
                    break;
                case "showSplash":
                    Answer("SplashPresent");
                    break;
                case "loadInterstitial":
                    loaded.Add(id);
                    Answer("InterstitialLoaded", id);
                    break;
                case "showInterstitial":
                    loaded.Remove(id);
                    Answer("InterstitialDismissed", id);
                    break;
                case "showRewardVideo":
                    Answer("RewardVideoPresent");
                    Answer("RewardVideoComplete");
                    break;
            }
        }

        public override T Call<T>(string methodName, params object[] args)
        {
            return methodName == "isInterstitialReady" ? (T)(object)loaded.Contains(args[0] as string) : default;
        }

        private static void Answer(string method, string arg = "")
        {
            Engine.SendMessageNextFrame("AdsManager", method, arg);
        }
    }
}
