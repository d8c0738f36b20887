// Stand-in for Google Play Games' saved-game request status (values as in the plugin).

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        AuthenticationError = -3
    }
}
