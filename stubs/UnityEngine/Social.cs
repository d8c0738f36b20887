// Stand-in for Unity's Social API: Unity's own platform, whose local user is not signed in, until
// the game activates another (Play Games).
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class NobodySignedIn : ILocalUser, ISocialPlatform
        {
            public bool authenticated { get { return false; } }
            public ILocalUser localUser { get { return this; } }
        }

        public static ISocialPlatform Active { get; set; } = new NobodySignedIn();

        /// <summary>A new start begins on Unity's own platform again.</summary>
        internal static void Reset() { Active = new NobodySignedIn(); }
    }
}
