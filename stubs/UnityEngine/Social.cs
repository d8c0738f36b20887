// Stand-in for Unity's Social API: the active platform's local user is not signed in.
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
    }
}
