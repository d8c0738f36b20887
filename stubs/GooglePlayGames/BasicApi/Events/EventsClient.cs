// Stand-in for Google Play Games' events client: not signed in.

namespace GooglePlayGames.BasicApi.Events
{
    public class EventsClient
    {
        /// <summary>
        /// Event steps are counted only for a signed-in player; nobody is signed in here, so
        /// nothing is counted.
        /// </summary>
        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
        }
    }
}
