// Stand-in for Google Play Games' quest milestone interface.

namespace GooglePlayGames.BasicApi.Quests
{
    public interface IQuestMilestone
    {
        ulong CurrentCount { get; }

        ulong TargetCount { get; }

        byte[] CompletionRewardData { get; }

        MilestoneState State { get; }
    }
}
