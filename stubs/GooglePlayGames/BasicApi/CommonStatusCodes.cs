// Stand-in for Google Play Games' status codes (values as in the plugin).

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        SuccessCached = -1,
        Success = 0,
        SignInRequired = 4
    }
}
