namespace Market
{
    /// <summary>
    /// Serialized storage slot of a TimedGift. It holds nothing the game reads.
    /// </summary>
    [System.Serializable]
    public class StorageSJSON
    {
    }
}
