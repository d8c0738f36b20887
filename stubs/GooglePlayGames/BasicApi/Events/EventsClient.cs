// Stand-in for Google Play Games' events client.
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Events
{
    public class EventsClient
    {
        private readonly PlayGamesLocalUser _user;
        private readonly Dictionary<string, ulong> _counts = new Dictionary<string, ulong>();

        internal EventsClient(PlayGamesLocalUser user)
        {
            _user = user;
        }

        /// <summary>
        /// Steps are counted only for a signed-in player; each count is logged.
        /// </summary>
        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
            if (_user.authenticated)
            {
                ulong count;
                _counts.TryGetValue(eventId, out count);
                _counts[eventId] = count + stepsToIncrement;
                Debug.Log("PlayGamesPlatform.Events: " + eventId + " " + _counts[eventId]);
            }
        }
    }
}
