// Stand-in for Google Play Games' response status (values as in the plugin).

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        NotAuthorized = -3
    }
}
