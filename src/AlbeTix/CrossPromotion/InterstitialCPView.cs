namespace AlbeTix.CrossPromotion
{
    /// <summary>
    /// Full-screen cross-promotion ad with a close button.
    /// </summary>
    public class InterstitialCPView : ACPView
    {
        public override AdType adType
        {
            get { return AdType.Interstitial; }
        }

        public void OnCloseClicked()
        {
            Close();
        }

        private void CloseOnClick()
        {
            OnCloseClicked();
        }
    }
}
