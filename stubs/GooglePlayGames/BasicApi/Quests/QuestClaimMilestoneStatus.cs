// Stand-in for Google Play Games' milestone claim status (values as in the plugin).

namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestClaimMilestoneStatus
    {
        Success = 1,
        NotAuthorized = 4
    }
}
