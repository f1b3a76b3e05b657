/*
 * Sets up Google Play Games sign-in. The constructor configures the Play Games platform and
 * activates it as the Social backend, Login authenticates the local user, and ShowLeaderBoard
 * checks the stored login result.
 */
using System;
using UnityEngine;

using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GoogleServiceHelper {
    private bool _isLogin = false;

    public GoogleServiceHelper() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate();
    }

    public void Login(Action onSuccess, Action onFailed) {
        _CheckLogin(onSuccess, onFailed);
    }

    private void _CheckLogin(Action onSuccess, Action onFailed) {
        Social.localUser.Authenticate((bool success) => {
            // The result is stored in _isLogin; both callbacks are optional and may be null.
            _isLogin = success;
            if (success) {
                Debug.Log("登录google service成功");
                (Social.Active as GooglePlayGames.PlayGamesPlatform).SetGravityForPopups(Gravity.TOP);
                if (onSuccess != null)
                    onSuccess();
            } else {
                Debug.LogError("登录google service失败");
                if (onFailed != null)
                    onFailed();
            }
        });
    }

    public void LoadSelfHighScore(Action<float> onLoadHighScore) {
        PlayGamesPlatform.Instance.CreateLeaderboard();
    }

    public bool ShowLeaderBoard() {
        // When not signed in, it starts another sign-in with no callbacks and returns false; a
        // later success only updates _isLogin for the next call.
        if (_isLogin) {
            return true;
        } else {
            Debug.LogError("未登录不能显示排行榜");
            _CheckLogin(null, null);
            return false;
        }
    }

    public void PostScore(long score) {

    }
}
