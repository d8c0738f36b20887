// Stand-in for Unity's WWW: there is no network, so a file:// address reads the local file and any
// other request completes at once with an error.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The texture of a file read is a blank placeholder named after the file: nothing is decoded.
    /// </summary>
    public class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsFile)
            {
                error = "No network: " + url;
            }
            else if (!File.Exists(uri.LocalPath))
            {
                error = "Couldn't open file " + uri.LocalPath;
            }
            else
            {
                texture = new Texture2D { name = Path.GetFileName(uri.LocalPath) };
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public Texture2D texture { get; private set; }
    }
}
