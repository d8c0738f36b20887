// Stand-in for Google Play Games' local user.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        /// <summary>
        /// Set by PlayGamesPlatform.Authenticate.
        /// </summary>
        public bool authenticated { get; internal set; }

        /// <summary>
        /// Not signed in: SignInRequired. Signed in: the service holds no statistics of the
        /// player, so the stats it gives have no value.
        /// </summary>
        public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
        {
            callback(authenticated ? CommonStatusCodes.Success : CommonStatusCodes.SignInRequired, new PlayerStats());
        }
    }
}
