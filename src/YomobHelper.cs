/*
 * Lazily created, scene-persistent wrapper around TGSDK rewarded ads. Start initializes the SDK
 * and installs its callbacks, which keep two flags: m_init once initialization finishes and
 * m_playAd while an ad is showing. Each Play method stores the caller's callback, then either
 * shows the ad or reports false at once; the SDK's reward callbacks later report true or false to
 * the last stored callback.
 */
using System;
using Together;
using UnityEngine;

public class YomobHelper : MonoBehaviour {
    public static YomobHelper Instance {
        get {
            // The first access creates a GameObject kept across scene loads; Unity runs Start on
            // the new component later, so the SDK is not yet initialized when this returns.
            if (s_instance == null) {
                GameObject go = new GameObject("yomob");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<YomobHelper>();
            }
            return s_instance;
        }
    }

    const string appID = "YOUR_TGSDK_APP_ID";
    const string rebornAD = "YOUR_REBORN_AD_SCENE_ID";
    const string doubleRewardAD = "YOUR_DOUBLE_REWARD_AD_SCENE_ID";
    const bool testAD = true;
    static YomobHelper s_instance;
    bool m_init = false;
    Action<bool> m_rewardAdCallback;
    bool m_playAd = false;

    public void Init()
    {

    }

    void Start()
    {
        TGSDK.SetDebugModel(true);
        TGSDK.Initialize(appID);
        TGSDK.SDKInitFinishedCallback = (ret) => {
            m_init = true;
        };

        TGSDK.AdShowSuccessCallback = (ret) => {
            Debug.LogError("广告成功开始播放回调");
            m_playAd = true;

        };

        TGSDK.AdShowFailedCallback = (error) => {
            Debug.LogError("广告播放失败回调");
            m_playAd = false;
        };

        TGSDK.AdCompleteCallback = (ret) => {
            Debug.LogError("频类型广告的视频部分播放结束回调");
            m_playAd = false;
        };

        TGSDK.AdCloseCallback = (ret) => {
            Debug.LogError("广告关闭回调");
            m_playAd = false;
        };

        TGSDK.AdRewardSuccessCallback = (ret) => {
            if (m_rewardAdCallback != null) {
                m_rewardAdCallback(true);
            }
        };

        TGSDK.AdRewardFailedCallback = (ret) => {
            Debug.LogError(" 奖励类广告未达成领奖条件不能发放奖励的回调");
            if (m_rewardAdCallback != null) {
                m_rewardAdCallback(false);
            }
        };
    }

    public void PrepareLoad() {
        TGSDK.PreloadAd();
    }

    public void PlayReBornAd(Action<bool> callback) {
        // Before initialization finishes, or while an ad is showing, this returns without calling
        // callback at all.
        if (!m_init || m_playAd)
        {
            return;
        }
        // Replaces any earlier callback, so only the latest request hears the reward result.
        m_rewardAdCallback = callback;
        if (TGSDK.CouldShowAd(rebornAD))
        {
            TGSDK.ShowTestView(rebornAD);
        }
        else
        {
            callback(false);
        }
    }


    public void PlayDoubleRewardAd(Action<bool> callback) {
        if (!m_init || m_playAd)
        {
            return;
        }
        m_rewardAdCallback = callback;
        if (TGSDK.CouldShowAd(doubleRewardAD))
        {
            TGSDK.ShowTestView(doubleRewardAD);
        }
        else {
            callback(false);
        }
    }
}
