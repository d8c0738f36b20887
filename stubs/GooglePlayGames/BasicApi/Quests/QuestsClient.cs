// Stand-in for Google Play Games' quests client: not signed in.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Nobody is signed in, so every request calls back at once as not authorised, with no quests.
    /// </summary>
    internal class QuestsClient : IQuestsClient
    {
        public void FetchMatchingState(DataSource source, QuestFetchFlags flags, Action<ResponseStatus, List<IQuest>> callback)
        {
            callback(ResponseStatus.NotAuthorized, new List<IQuest>());
        }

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
