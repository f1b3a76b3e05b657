// Stands in for the ad SDK Together.TGSDK: init finishes on the next frame; the device is offline, so no ad
// is ready (CouldShowAd false) unless a test sets TGSDK.AdReady; a ready ad shows, completes, rewards and
// closes over later frames.
using System;
using Stubs;

namespace Together {
    public static class TGSDK {
        /// <summary>Test-only: one ad is ready to show (used up by showing it).</summary>
        public static bool AdReady;

        public static Action<string> SDKInitFinishedCallback, AdShowSuccessCallback, AdShowFailedCallback,
            AdCompleteCallback, AdCloseCallback, AdRewardSuccessCallback, AdRewardFailedCallback;
        public static bool DebugModel { get; private set; }
        static bool s_inited;

        public static void SetDebugModel(bool debug) { DebugModel = debug; }

        public static void Initialize(string appId) {
            LaterFrame.Run(() => {
                s_inited = true;
                if (SDKInitFinishedCallback != null) SDKInitFinishedCallback(appId);
            });
        }

        // Loading ads needs the network, which this device does not have: nothing becomes ready.
        public static void PreloadAd() { }

        public static bool CouldShowAd(string sceneId) { return s_inited && AdReady; }

        public static void ShowTestView(string sceneId) {
            if (!CouldShowAd(sceneId)) {
                LaterFrame.Run(() => Raise(AdShowFailedCallback, "no ad ready"));
                return;
            }
            AdReady = false;
            LaterFrame.Run(() => {
                Raise(AdShowSuccessCallback, sceneId);
                LaterFrame.Run(() => {
                    Raise(AdCompleteCallback, sceneId);
                    Raise(AdRewardSuccessCallback, sceneId);
                    LaterFrame.Run(() => Raise(AdCloseCallback, sceneId));
                });
            });
        }

        static void Raise(Action<string> callback, string arg) { if (callback != null) callback(arg); }
    }
}
