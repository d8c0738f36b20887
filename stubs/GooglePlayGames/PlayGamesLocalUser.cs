// Stand-in for Google Play Games' local user: not signed in.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        /// <summary>
        /// Always false: sign-in never succeeds here.
        /// </summary>
        public bool authenticated
        {
            get { return false; }
        }

        /// <summary>
        /// Not signed in: answers at once with SignInRequired and stats that hold no value.
        /// </summary>
        public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
        {
            callback(CommonStatusCodes.SignInRequired, new PlayerStats());
        }
    }
}
