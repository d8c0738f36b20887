// Stand-in for Google Play Games' saved-game metadata.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
        TimeSpan TotalTimePlayed { get; }

        string Description { get; }
    }
}
