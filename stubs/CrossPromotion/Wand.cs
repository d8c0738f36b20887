// Stand-in for the cross-promotion SDK's link opener (Magic.Wand).

namespace Magic
{
    public static class Wand
    {
        /// <summary>
        /// Opens the promoted app's address.
        /// </summary>
        public static void OpenGmg(string url)
        {
            UnityEngine.Application.OpenURL(url);
        }
    }
}
