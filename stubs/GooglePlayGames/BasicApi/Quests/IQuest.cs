// Stand-in for Google Play Games' quest interface.
using System;

namespace GooglePlayGames.BasicApi.Quests
{
    public interface IQuest
    {
        string Name { get; }

        string Description { get; }

        DateTime ExpirationTime { get; }

        IQuestMilestone Milestone { get; }

        QuestState State { get; }
    }
}
