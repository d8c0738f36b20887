// Stand-in for Google Play Games' saved-game picker status (values as in the plugin).

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        AuthenticationError = -3
    }
}
