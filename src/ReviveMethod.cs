/// <summary>
/// How a revive was paid for.
/// </summary>
public enum ReviveMethod
{
    Cash,
    RewardedAd
}
