/*
 * Guards saved-game requests with a timeout. Save, OpenSavedGame and LoadSavedGame store the
 * caller's callback and start a per-frame countdown. If _timeout seconds pass while _waiting is
 * still set, every stored callback is called with failure and cleared. The private result handlers
 * clear _waiting first, so whichever comes first, the timeout or the result, is acted on and the
 * other is dropped. Loaded bytes and open metadata are kept in _savedGameData.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;


public class GooglePlayServicesSavedGames : MonoBehaviour
{
	public delegate void openSavedGameDelegate(bool pValue, TimeSpan pPlayedTime, string Description);

	
	public struct sSavedGameData
	{
		public TimeSpan    PlayedTime;
		public DateTime    LastSavedTime;
		public byte[]      StoreData;
		public byte[]      ConfigurationData;
	}

	private float _timer = 0f;
	/// <summary>
	/// Seconds, editable in the Inspector, before pending callbacks are failed.
	/// </summary>
	[SerializeField] private float _timeout = 15f;

	private bool _waiting = false;
	
	private bool _debug = true;

	private LoginDelegate		_Ext_SaveCallback;
	private openSavedGameDelegate	_Ext_openGameCallback;
	private LoginDelegate		_Ext_loadCallback;
	
	private sSavedGameData _savedGameData;

	
	void InitTimeout()
	{
		
		_timer = 0f;
		_waiting = true;
		// StopAllCoroutines keeps only one countdown alive, and a new request also restarts the
		// wait for callbacks already pending.
		StopAllCoroutines();
		StartCoroutine( CheckTimeuot ());
		
		
	}
	
	IEnumerator CheckTimeuot()
	{
		while(_waiting)
		{
			_timer += Time.deltaTime;
			if(_timer > _timeout)
			{
				if(_Ext_SaveCallback != null)
				{
					_Ext_SaveCallback(false);
					_Ext_SaveCallback = null;	
				}
				if(_Ext_openGameCallback != null)
				{
					_Ext_openGameCallback(false,TimeSpan.MinValue,"error");
					_Ext_openGameCallback = null;	
				}
				if(_Ext_loadCallback != null)
				{
					_Ext_loadCallback(false);
					_Ext_loadCallback = null;	
				}
				_waiting = false;
			}
			yield return null;
		
		}
		
	}


	public void Save(LoginDelegate pCallback)
	{
		
		_Ext_SaveCallback = pCallback;
		InitTimeout ();
	}

	

	private void saveCallback(bool pValue)
	{
		if(_waiting)
		{
			_waiting = false;
			if(pValue)
			{
				Configuration.Instance.setGPSLastSaveTime(System.DateTime.Now);
			}
			if(_Ext_SaveCallback != null)
			{
				
				_Ext_SaveCallback(pValue);
				_Ext_SaveCallback = null;
				
		
			}
			
			
		}
		
	}


	public void OpenSavedGame(openSavedGameDelegate pOpenSavedGamecallback)
	{
		if(_debug)
		{
			InitTimeout ();
		}
		
		
		_Ext_openGameCallback = pOpenSavedGamecallback;

	}


	private void openSavedGameCallback(bool pValue, TimeSpan pPlayedTime,string pDescription)
	{
		if(_waiting)
		{
			_waiting = false;
			// Play time is recorded even when the open failed.
			_savedGameData.PlayedTime = pPlayedTime;
			if(pValue)
			{
				if(pDescription != null)
				{
					// The text before the first '|' in the description is parsed as the last save
					// time. A null description, or a parse giving DateTime.MinValue, turns a
					// successful open into a reported failure.
					_savedGameData.LastSavedTime = Configuration.Instance.DateTimeParse(pDescription.Split('|')[0]);
				}
				else
				{
					_savedGameData.LastSavedTime = DateTime.MinValue;
				}
				if(_savedGameData.LastSavedTime == DateTime.MinValue)
				{
					pValue = false;
				}
				if(_debug)
					Debug.Log("openSavedGameCallback handler true");
				
			}
			else
			{
				if(_debug)
					Debug.Log("openSavedGameCallback handler false");
			}
			
			
			if(_Ext_openGameCallback != null)
			{
				
				_Ext_openGameCallback(pValue, pPlayedTime,pDescription);
				_Ext_openGameCallback = null;
				
		
			}
			
		}

	}


	public void LoadSavedGame(LoginDelegate pCallback)
	{
		_Ext_loadCallback = pCallback;
		InitTimeout ();
	}
	

	private void loadCallback(byte[] pArray)
	{
		
		// Results are handled only while a request is waiting, so a load arriving after the
		// timeout is ignored.
		if(_debug &&_waiting)
		{
			_waiting = false;
			
			if(pArray != null && pArray.Length > 0)
			{
				MemoryStream m = new MemoryStream(pArray);
				BinaryReader reader = new BinaryReader(m);
				
				// Expected layout: a date string, an Int32 length followed by that many store
				// bytes, then an Int32 length followed by that many configuration bytes.
				string dateText = reader.ReadString();
				DateTime date = Configuration.Instance.DateTimeParse(dateText);
				int storeLength = reader.ReadInt32();
					_savedGameData.StoreData = reader.ReadBytes(storeLength);
					
					int confLength = reader.ReadInt32();
					_savedGameData.ConfigurationData = reader.ReadBytes(confLength);
					
					
					ProcessSavedData(_savedGameData);
					if(_Ext_loadCallback != null)
					{
					 	_Ext_loadCallback(true);
					 	_Ext_loadCallback = null;
					}
					
			}
			else
			
			{
				// A null or empty array reports failure.
				if(_Ext_loadCallback != null)
				{
				 	_Ext_loadCallback(false);
				 	_Ext_loadCallback = null;
				}
				
			}
		}
		


	}

	public void ProcessSavedData(sSavedGameData pSavedGameData)
	{
	}
	public void ShowSavedGames()
	{
		Cloud.Instance.ShowSavedGames();
	}
	

}
