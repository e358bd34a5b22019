// Stand-in for Google Play Games sign-in (GooglePlayGames): there is no Google account here, so nobody is ever signed in.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance { get { return instance; } }

        /// <summary>Sign-in always fails; the callback gets false at once.</summary>
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

        public string GetServerAuthCode()
        {
            return null;
        }

        public string GetUserDisplayName()
        {
            return string.Empty;
        }
    }
}
