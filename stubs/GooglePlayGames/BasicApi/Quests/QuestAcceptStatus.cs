// Stand-in for Google Play Games' quest accept status (values as in the plugin).

namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestAcceptStatus
    {
        Success = 1,
        NotAuthorized = 4
    }
}
