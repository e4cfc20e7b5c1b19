// Stand-in for the Google Play Games plug-in (namespaces GooglePlayGames, GooglePlayGames.BasicApi),
// written from the game's calls. Plain: sign-in succeeds at once for one local player held here.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum Gravity { TOP, BOTTOM }

    // Holds no settings: the local player needs none.
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestEmail()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public string id { get { return "local-player"; } }
        public string userName { get { return "Player"; } }
        public bool authenticated { get; internal set; }

        // Stand-in only, for tests: sign-in is refused while set.
        public static bool Refuse;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !Refuse;
            if (callback != null) callback(authenticated);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public ILocalUser localUser { get { return user; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        // Makes Play Games the active social platform.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            user.authenticated = false;
        }

        // There are no popups to place.
        public void SetGravityForPopups(Gravity gravity)
        {
        }
    }
}
