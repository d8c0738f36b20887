// Stand-in for Unity's WWW: there is no network, so every request completes at once with an error.
namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            error = "No network: " + url;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public Texture2D texture { get { return null; } }
    }
}
