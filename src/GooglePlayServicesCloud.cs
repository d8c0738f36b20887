/*
 * Wraps the Play Games saved-game client for one fixed slot, "FilenameSaved". Each public request
 * stores its caller's delegate in a field and opens the slot from cache or network, resolving
 * conflicts by longest playtime. A completion handler then reports success or data through that
 * stored delegate. Each kind of request keeps only one delegate field, so a second request of the
 * same kind made before the first completes replaces the delegate both will report to.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

public class GooglePlayServicesCloud : MonoBehaviour
{
	public delegate void isSavedGameDelegate(bool pValue, TimeSpan pTime, string Description);
	public delegate void getArraySavedDelegate(byte[] pValue);
	public delegate void getSaveGameDelegate(bool pValue);
	
	/// <summary>
	/// Filled lazily by Instance and reset in OnDestroy, so a destroyed component is not handed out
	/// again. If no component exists in the scene, Instance returns null and searches again on the
	/// next access.
	/// </summary>
	private static GooglePlayServicesCloud _instance;

	private byte[] _data;
	private ISavedGameMetadata _game;
	
	private bool _haveGameSaved;

	private isSavedGameDelegate _isSavedGameDelegate;
	private getArraySavedDelegate _getArraySavedDelegate;
	private getSaveGameDelegate _getSaveGameDelegate;

    public static GooglePlayServicesCloud Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GooglePlayServicesCloud>();
            }
            return _instance;
        }
    }

	public void OpenSavedGame(isSavedGameDelegate pIsSavedGameDelegate)
	{
		_isSavedGameDelegate = pIsSavedGameDelegate;
		
	    ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
        savedGame.OpenWithAutomaticConflictResolution("FilenameSaved",
            GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
	}

	private void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		_game = game;

		// A null metadata result is reported as TimeSpan.MinValue play time with a null
		// description; the success flag comes only from the status.
		_isSavedGameDelegate(status.Equals(SavedGameRequestStatus.Success),(game == null)?TimeSpan.MinValue:game.TotalTimePlayed,(game == null)?null:game.Description);
	}
	
	public void LoadGameData(getArraySavedDelegate pGetArraySavedDelegate)
	{
		_getArraySavedDelegate = pGetArraySavedDelegate;
		
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		savedGameClient.OpenWithAutomaticConflictResolution("FilenameSaved",
            GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime,
            (status, game) =>
            {
				// An open failure goes through OnSavedGameDataRead with null data, so the caller
				// gets null for both open and read failures.
				if (status == SavedGameRequestStatus.Success)
					savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
				else
					OnSavedGameDataRead(status, null);
			});
	}
	

    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
			// The last successfully read bytes are kept in _data; a failure leaves the previous
			// value.
			_data = data;
			_getArraySavedDelegate(_data);
        }
        else
		{
			_getArraySavedDelegate(null);
		}
    }

	public void SaveGame(byte[] savedData, TimeSpan totalPlaytime, string description, getSaveGameDelegate pGetSaveGameDelegate)
	{
		_getSaveGameDelegate = pGetSaveGameDelegate;
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		savedGameClient.OpenWithAutomaticConflictResolution("FilenameSaved",
			GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime,
			(status, game) =>
			{
				// A failed open skips the commit and reports false through the same handler as a
				// failed write.
				if (status != SavedGameRequestStatus.Success)
				{
					OnSavedGameWritten(status, null);
					return;
				}
				// Only play time and description are updated in the metadata; savedData is
				// committed along with them.
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
				builder = builder
					.WithUpdatedPlayedTime(totalPlaytime)
					.WithUpdatedDescription(description);
				
				SavedGameMetadataUpdate updatedMetadata = builder.Build();
				
				savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
			});
	}

    void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
		{
			_getSaveGameDelegate(true);
		}
        else
		{
			_getSaveGameDelegate(false);
		}
    }


	public void ShowSavedGames()
	{
	    // Lists at most five saves, hides the create option and allows deletion; the selection
	    // goes to OnSavedGameSelected.
	    uint maximumGamesToShow = 5;
		bool showCreateSaveUI = false;
		bool showDeleteSaveUI = true;
	    ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
	    savedGameClient.ShowSelectSavedGameUI("Select saved game",
            maximumGamesToShow, showCreateSaveUI, showDeleteSaveUI, OnSavedGameSelected);

	}

    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
    }

	void OnDestroy()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}
}
