/*
 * Forwards a positive count to a Play Games event, only while the local user is signed in.
 */
using UnityEngine;

using GooglePlayGames;

public class GooglePlayServicesEvents {

    public void IncrementEvent(string id, int quantity)
    {
        if (quantity > 0 && UnityEngine.Social.Active.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.Events.IncrementEvent(id, (uint)quantity);
        }
    }
}
