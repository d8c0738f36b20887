// Stand-in for Google Play Games' quests client interface.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Quests
{
    public interface IQuestsClient
    {
        void FetchMatchingState(DataSource source, QuestFetchFlags flags, Action<ResponseStatus, List<IQuest>> callback);

        void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback);

        void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback);
    }
}
