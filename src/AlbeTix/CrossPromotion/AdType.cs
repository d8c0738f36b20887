namespace AlbeTix.CrossPromotion
{
    /// <summary>
    /// Kind of a cross-promotion ad and of the view that shows it.
    /// </summary>
    public enum AdType
    {
        None,
        Interstitial,
        Bubble
    }
}
