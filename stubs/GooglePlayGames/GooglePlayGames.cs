// Stands in for the Play Games plugin (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): a platform that
// becomes Social.Active; sign-in answers not signed in on a later frame unless a test sets
// PlayGamesPlatform.SignInSucceeds. There is no network here.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using Stubs;

namespace GooglePlayGames.BasicApi {
    public enum Gravity { TOP, BOTTOM }

    public class PlayGamesClientConfiguration {
        public class Builder {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame {
    // Only imported by the game; no saved-game call is made.
    public interface ISavedGameClient { }
}

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform {
        /// <summary>Test-only: sign-in succeeds while true (default false: not signed in).</summary>
        public static bool SignInSucceeds;
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }

        readonly LocalUser m_user = new LocalUser();
        public PlayGamesClientConfiguration Configuration { get; private set; }
        public Gravity GravityForPopups { get; private set; }
        public ILocalUser localUser { get { return m_user; } }

        public static void InitializeInstance(PlayGamesClientConfiguration config) {
            Instance = new PlayGamesPlatform { Configuration = config };
        }

        public static PlayGamesPlatform Activate() {
            if (Instance == null) InitializeInstance(new PlayGamesClientConfiguration());
            Social.Active = Instance;
            return Instance;
        }

        public void SetGravityForPopups(Gravity gravity) { GravityForPopups = gravity; }

        public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        class Leaderboard : ILeaderboard {
            public string id { get; set; }
        }

        class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) {
                LaterFrame.Run(() => {
                    authenticated = SignInSucceeds;
                    callback(authenticated);
                });
            }
        }
    }
}
