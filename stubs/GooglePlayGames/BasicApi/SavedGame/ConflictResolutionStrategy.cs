// Stand-in for Google Play Games' saved-game conflict strategies.

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }
}
