// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform holding one local
// player; sign-in always succeeds at once. A platform stand-in (Google Play Games) may replace it by
// setting Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    internal class LocalPlayer : ILocalUser
    {
        public string userName => "Player";
        public string id => "local-player";
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    internal class LocalPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalPlayer();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get { return s_Active ?? (s_Active = new LocalPlatform()); }
            set { s_Active = value; }
        }

        public static ILocalUser localUser => Active.localUser;
    }
}
