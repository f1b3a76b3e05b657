// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: the active social platform and its
// local user. Play Games (stubs/GooglePlayGames) becomes the active platform when activated.
using System;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ILeaderboard {
        string id { get; set; }
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        ILeaderboard CreateLeaderboard();
    }
}

namespace UnityEngine {
    public static class Social {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
    }
}
