// Stand-in for Google Play Games' saved-game metadata update and its builder.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The metadata changes to write with a commit: a null value means "leave as it is".
    /// </summary>
    public struct SavedGameMetadataUpdate
    {
        private readonly string _newDescription;
        private readonly TimeSpan? _newPlayedTime;

        private SavedGameMetadataUpdate(Builder builder)
        {
            _newDescription = builder._newDescription;
            _newPlayedTime = builder._newPlayedTime;
        }

        public string UpdatedDescription
        {
            get { return _newDescription; }
        }

        public TimeSpan? UpdatedPlayedTime
        {
            get { return _newPlayedTime; }
        }

        public struct Builder
        {
            internal string _newDescription;
            internal TimeSpan? _newPlayedTime;

            public Builder WithUpdatedDescription(string description)
            {
                _newDescription = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                _newPlayedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(this);
            }
        }
    }
}
