// Stand-in for Google Play Games' player statistics.

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A value of -1 means the service gave none, as in the plugin; a new PlayerStats has none.
    /// </summary>
    public class PlayerStats
    {
        private const float Unset = -1f;

        public float ChurnProbability { get; set; } = Unset;
        public float SpendPercentile { get; set; } = Unset;
        public int NumberOfPurchases { get; set; } = (int)Unset;

        public bool HasChurnProbability()
        {
            return ChurnProbability != Unset;
        }

        public bool HasSpendPercentile()
        {
            return SpendPercentile != Unset;
        }

        public bool HasNumberOfPurchases()
        {
            return NumberOfPurchases != (int)Unset;
        }
    }
}
