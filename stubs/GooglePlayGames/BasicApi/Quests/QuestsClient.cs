// Stand-in for Google Play Games' quests client.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// No quest is set up for the game: a signed-in player fetches none. Not signed in, every
    /// request calls back at once as not authorised.
    /// </summary>
    internal class QuestsClient : IQuestsClient
    {
        private readonly PlayGamesLocalUser _user;

        internal QuestsClient(PlayGamesLocalUser user)
        {
            _user = user;
        }

        public void FetchMatchingState(DataSource source, QuestFetchFlags flags, Action<ResponseStatus, List<IQuest>> callback)
        {
            callback(_user.authenticated ? ResponseStatus.Success : ResponseStatus.NotAuthorized, new List<IQuest>());
        }

        /// <summary>
        /// Only a fetched quest can be accepted, and none is ever fetched.
        /// </summary>
        public void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback)
        {
            callback(QuestAcceptStatus.NotAuthorized, null);
        }

        public void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback)
        {
            callback(QuestClaimMilestoneStatus.NotAuthorized, null, null);
        }
    }
}
