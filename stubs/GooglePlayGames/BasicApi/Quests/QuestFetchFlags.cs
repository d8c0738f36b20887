// Stand-in for Google Play Games' quest fetch filter (value as in the plugin).

namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestFetchFlags
    {
        All = -1
    }
}
