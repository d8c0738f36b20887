/*
 * Decides which sales push to show once the player has played enough and the push interval has
 * passed, by walking a priority list from the slot after the last push and asking each push type's
 * check in turn. A check that succeeds also records the push through SetLastPush, which advances
 * the rotation and stores the time, so GetNextPush both answers and commits. Start must run before
 * GetNextPush: it picks the settings suffix, loads settings through Initialize, then restores
 * offer dates, the bought list and rotation indexes from PlayerPrefs. Dates are stored as strings
 * of DateTime.ToBinary values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Chooses the next sales push from a rotating priority list. Settings come from IxviRo properties
/// with a "spender" or "nospender" suffix, and rotation state lives in PlayerPrefs so it survives
/// restarts.
/// </summary>
public class PushesManager : MonoBehaviour
{
    private static PushesManager _instance;
	/// <summary>
	/// Minutes: 12 hours times 60 gives 720, the default push interval.
	/// </summary>
	private const int _12HOURS = 720;
    private int _offerDuration;
	private int _timeBetweenOffers;
	private List<string> IAPOffersPriority;
	private List<string> IAPOffersBought;
	/// <summary>
	/// Position in IAPOffersPriority where the next offer search starts; persisted as
	/// IAPOfferIndex.
	/// </summary>
	private int IAPOfferIndex;
	private List<string> normalIAPPriority ;
	/// <summary>
	/// Index of the last normal IAP shown; NormalIAPPushAvailable shows the one after it.
	/// </summary>
	private int normalIAPIndex;
	private List<ePushType> pushPriority;
	private int _pushFrequency;
	private string _currentIAPOffer;
	private string _currentNormalIAP;
	
	private DateTime currentOfferStartDate;
	private DateTime offerExpirationDate;
	private DateTime lastPush;
	/// <summary>
	/// Slot of pushPriority that GetNextPush checks first; SetLastPush sets it to the slot after
	/// the last push.
	/// </summary>
	private int pushIndex;
	/// <summary>
	/// Name of the ePushType last pushed, read before Initialize so that a changed priority list
	/// can skip a first entry that was just shown.
	/// </summary>
	private string lastPushId;

    //_initial conditions to send notifications
    private int gameOverCount;
    private int winCount;
    /// <summary>
    /// Thresholds for InitialConditionsMet; reaching any one of the three is enough.
    /// </summary>
    private int endlessSecondsCount;
	
    public static PushesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Found lazily in the scene; stays null if no PushesManager exists.
                _instance = FindObjectOfType<PushesManager>();
            }
            return _instance;
        }
    }

    public int offerDuration
	{
		get
		{
			return _offerDuration;
		}
	}
	
	public int timeBetweenOffers
	{
		get
		{
			return _timeBetweenOffers;
		}
	}

	public int pushFrequency
	{
		get
		{
			return _pushFrequency;
		}
	}

	public string currentIAPOffer
	{
		get
		{
			return _currentIAPOffer;
		}
	}

	public string currentNormalIAP
	{
		get
		{
			return _currentNormalIAP;
		}
	}

	public DateTime OfferExpirationDate
	{
		get
		{
			return offerExpirationDate;
		}
	}

	void Start()
	{
		ePlayerStatType statType = (ePlayerStatType)PlayerPrefs.GetInt("PlayerStatType");
		// Either spender stat type selects the "spender" settings; any other value selects
		// "nospender".
		string pushPropertiesType = (statType == ePlayerStatType.highNPSpenders || statType == ePlayerStatType.lowNPSpenders) ? "spender" : "nospender";
		lastPushId = PlayerPrefs.GetString("LastPushId", string.Empty);
        // Initialize runs before the indexes are read at the end of Start: when a priority list
        // has changed it writes the reset index to PlayerPrefs, so those later reads pick up the
        // reset rather than a stale index.
        Initialize(pushPropertiesType);

		string startDate = PlayerPrefs.GetString("IAPOfferStartDate", string.Empty);
		// A missing date leaves the field at DateTime.MinValue, which IAPOfferPushAvailable treats
		// as no offer started.
		if(startDate != string.Empty)
		{
			currentOfferStartDate = DateTime.FromBinary(Convert.ToInt64(startDate));
		}
		
		string expiredDate = PlayerPrefs.GetString("IAPOfferExpirationDate", string.Empty);
		if(expiredDate != string.Empty)
		{
			offerExpirationDate = DateTime.FromBinary(Convert.ToInt64(expiredDate));			
		}
		
		_currentIAPOffer = PlayerPrefs.GetString("CurrentIAPOffer", string.Empty);
		
		string lastpushDate = PlayerPrefs.GetString("LastPush", string.Empty);
		if(lastpushDate != string.Empty)
		{
			lastPush = DateTime.FromBinary(Convert.ToInt64(lastpushDate));
		}
		
		IAPOffersBought = new List<string>();
		// Stored as one comma-joined string, written by BuyIAPOffer in the same format.
		IAPOffersBought.AddRange(PlayerPrefs.GetString("IAPOffersBought", string.Empty).Split(','));
		
		pushIndex = PlayerPrefs.GetInt("pushIndex", 0);
		IAPOfferIndex = PlayerPrefs.GetInt("IAPOfferIndex",0);
		normalIAPIndex = PlayerPrefs.GetInt("NormalIAPIndex",0);
	}

    /// <summary>
    /// Loads tuning values for the given suffix and compares each priority string with the one last
    /// stored; a changed string restarts that rotation and stores the new string, while an
    /// unchanged one keeps the saved position.
    /// </summary>
    void Initialize(string pushPropertiesType)
    {
        
        _offerDuration = IxviRo.GetInstance().GetIntProperty("offer_duration_" + pushPropertiesType, 1440); //1 día
		_timeBetweenOffers = IxviRo.GetInstance().GetIntProperty("time_between_offers_" + pushPropertiesType, 1440); //1 día
        
		IAPOffersPriority = new List<string>();
		string IAPOffersPriorityString = IxviRo.GetInstance().GetStringProperty("iap_offers_priority_" + pushPropertiesType, "offer6,offer5,offer4,offer3,offer2,offer1");
		string lastIAPOfferPriority = PlayerPrefs.GetString("lastIAPOfferPriority", string.Empty);
		if(lastIAPOfferPriority != IAPOffersPriorityString)
		{
			IAPOfferIndex = 0;
			PlayerPrefs.SetInt("IAPOfferIndex", 0);
			PlayerPrefs.SetString("lastIAPOfferPriority", IAPOffersPriorityString);
		}
		IAPOffersPriority.AddRange( IAPOffersPriorityString.Split(',') );
		
		normalIAPPriority = new List<string>();
		string normalIAPPriorityString = IxviRo.GetInstance().GetStringProperty("normal_iap_priority_" + pushPropertiesType, "cashPack5,cashPack4,cashPack6,cashPack1,cashPack2,cashPack3");
		string lastNormalIAPPriority = PlayerPrefs.GetString("lastNormalIAPPriority", string.Empty);
		if(lastNormalIAPPriority != normalIAPPriorityString)
		{
			normalIAPIndex = 0;
			PlayerPrefs.SetInt("NormalIAPIndex", 0);
			PlayerPrefs.SetString("lastNormalIAPPriority", normalIAPPriorityString);
		}
		normalIAPPriority.AddRange( normalIAPPriorityString.Split(',') );
		
        _pushFrequency = IxviRo.GetInstance().GetIntProperty("push_frequency_" + pushPropertiesType, _12HOURS); //12 horas
		
		pushPriority = new List<ePushType>();		
		string priority = IxviRo.GetInstance().GetStringProperty("push_priority_" + pushPropertiesType, "StarterPack1,Bundle1,StarterPack2,IAPOffer,normalIAP");
		string lastPriority = PlayerPrefs.GetString("LastPriorityList", string.Empty);
		string[] list = priority.Split(',');
		if(priority != lastPriority)
		{
			PlayerPrefs.SetString("LastPriorityList", priority);
			// If the first entry of the new list is the push just shown, start at slot 1 so it is
			// not repeated; e.g. lastPushId "StarterPack1" with the default list gives pushIndex
			// 1, Bundle1.
			if(list.Length > 0 && lastPushId == list[0])
			{
				pushIndex = 1;
				PlayerPrefs.SetInt("pushIndex",1);
			}
			else
			{
				pushIndex = 0;
				PlayerPrefs.SetInt("pushIndex",0);
			}
		}
		for(int i = 0; i< list.Length; i++)
		{
			// Enum.Parse throws on any name that is not an ePushType member, so each entry of the
			// remote list must match a member name exactly, case included.
			pushPriority.Add((ePushType)Enum.Parse(typeof(ePushType), list[i]));
		}

        gameOverCount = IxviRo.GetInstance().GetIntProperty("push_init_gameovers", 7);
        winCount = IxviRo.GetInstance().GetIntProperty("push_init_wins", 6);
        endlessSecondsCount = IxviRo.GetInstance().GetIntProperty("push_init_endless_seconds", 480);
    }
	
	/// <summary>
	/// Records the purchase so IAPOfferPushAvailable skips that offer, and clears the running offer
	/// so the next offer check starts a new one at once.
	/// </summary>
	public void BuyIAPOffer(string IAPofferId)
	{
		IAPOffersBought.Add(IAPofferId);
		string concatenation  = string.Empty;
		if( IAPOffersBought.Count > 0 )
		{
			concatenation += IAPOffersBought[0];
		}
		for(int i=1 ; i< IAPOffersBought.Count; i++)
		{
			concatenation += (',' + IAPOffersBought[i]);
		}
		PlayerPrefs.SetString("IAPOffersBought", concatenation);

		_currentIAPOffer = string.Empty;
		currentOfferStartDate = DateTime.MinValue;
		offerExpirationDate = DateTime.MinValue;

		// MinValue is persisted too, so after a restart Start restores the cleared state.
		PlayerPrefs.SetString("IAPOfferStartDate", currentOfferStartDate.ToBinary().ToString());
		PlayerPrefs.SetString("IAPOfferExpirationDate", offerExpirationDate.ToBinary().ToString());
		PlayerPrefs.SetString("CurrentIAPOffer", _currentIAPOffer);
	}
	
	//tells if the initial conditions are met to start putting pushes in the stack
	private bool InitialConditionsMet()
	{
		// Any one of three counters from PlayerPrefs reaching its threshold enables pushes; with
		// defaults, 7 game overs suffice even with 0 wins.
		return ( PlayerPrefs.GetInt("SPGameOverCount", 0) >= gameOverCount 
		|| PlayerPrefs.GetInt("SPWinCount", 0) >= winCount 
		|| PlayerPrefs.GetFloat("endlessSeconds", 0f) >= endlessSecondsCount);
	}

	public ePushType GetNextPush ()
	{
		// Returns None until the conditions hold and at least _pushFrequency minutes have passed
		// since lastPush; before any push is stored lastPush is MinValue, so the gap is met.
		if( InitialConditionsMet() && (DateTime.Now - lastPush).TotalMinutes >= _pushFrequency)
		{
			for(int i=0; i< pushPriority.Count ; i++)
			{
				// Starts at pushIndex and wraps; e.g. with 5 types and pushIndex 3 the slots
				// checked are 3, 4, 0, 1, 2. The first available type wins, and its check has
				// already called SetLastPush.
				switch(pushPriority[ (i + pushIndex)%pushPriority.Count ])
				{	
					case ePushType.StarterPack1:
					if(StarterPack1PushAvailable())
					{
						return ePushType.StarterPack1;
					}
					break;

					case ePushType.StarterPack2:
					if(StarterPack2PushAvailable())
					{
						return ePushType.StarterPack2;
					}
					break;
					
					case ePushType.Bundle1:
					if(Bundle1PushAvailable())
					{
						return ePushType.Bundle1;
					}
					break;

					case ePushType.IAPOffer:
					if(IAPOfferPushAvailable())
					{
						return ePushType.IAPOffer;
					}
					break;
					
					case ePushType.normalIAP:
					if(NormalIAPPushAvailable())
					{
						return ePushType.normalIAP;
					}
					break;
				}
			}
		}
		return ePushType.None;
	}

	/// <summary>
	/// Both starter checks share the expiry test and differ only in the pack number passed to
	/// starterAvailable.
	/// </summary>
	bool StarterPack1PushAvailable()
	{
		if(StarterPackExpired())
		{
			return false;
		}
		if(starterAvailable(1))
		{
			SetLastPush(ePushType.StarterPack1);
			return true;
		}
		return false;
	}
	
	bool StarterPack2PushAvailable()
	{		
		if(StarterPackExpired())
		{
			return false;
		}
		if(starterAvailable(2))
		{
			SetLastPush(ePushType.StarterPack2);
			return true;
		}
		return false;
	}

	bool Bundle1PushAvailable()
	{
		// Offered until the bundleBought flag is set, with no other limit.
		if(PlayerPrefs.GetInt("bundleBought", 0) == 0)
		{
			SetLastPush(ePushType.Bundle1);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Acts on the first unbought offer from IAPOfferIndex: with no offer started it starts that
	/// one; within _offerDuration minutes of the start it repushes the running offer unchanged;
	/// once _timeBetweenOffers minutes have passed since expiry it starts the offer after it.
	/// Between expiry and that gap every remaining offer fails the same date tests, so it returns
	/// false.
	/// </summary>
	bool IAPOfferPushAvailable()
	{	
		for(int i=0; i< IAPOffersPriority.Count; i++)
		{
			int currOfferIndex = (i + IAPOfferIndex)%IAPOffersPriority.Count;
			if ( !IAPOffersBought.Contains( IAPOffersPriority[currOfferIndex] ) )
			{
				if(currentOfferStartDate == DateTime.MinValue)
				{
					SetIAPOffer(IAPOffersPriority[currOfferIndex]);
					// SetIAPOffer has just moved the chosen offer to the end, so this index now
					// names the offer that followed it; e.g. [a,b,c] at 0 starts a, leaving
					// [b,c,a] with index 0 on b.
					IAPOfferIndex = currOfferIndex;
					PlayerPrefs.SetInt("IAPOfferIndex", IAPOfferIndex);
					SetLastPush(ePushType.IAPOffer);
					return true;
				}
				else if( (DateTime.Now - currentOfferStartDate).TotalMinutes <= _offerDuration )
				{
					SetLastPush(ePushType.IAPOffer);
					return true;
				}
				else if( (DateTime.Now - offerExpirationDate).TotalMinutes >= _timeBetweenOffers)
				{
					// This index is into the list as it stands before SetIAPOffer reorders it.
					int offerIndx = (currOfferIndex + 1)%IAPOffersPriority.Count;
					SetIAPOffer(IAPOffersPriority[offerIndx]);
					IAPOfferIndex = offerIndx;
					PlayerPrefs.SetInt("IAPOfferIndex", IAPOfferIndex);
					SetLastPush(ePushType.IAPOffer);
					return true;
				}
			}
		}
		return false;
	}

	bool NormalIAPPushAvailable()
	{
		if(normalIAPPriority.Count > 0)
		{
			// Advances before reading, so the stored index is the one shown; e.g. index 0 with the
			// six default packs shows cashPack4 and stores 1.
			int normalIAPIndx = (normalIAPIndex+1)%normalIAPPriority.Count;
			SetLastPush(ePushType.normalIAP);
			_currentNormalIAP = normalIAPPriority[normalIAPIndx];
			normalIAPIndex = normalIAPIndx;
			PlayerPrefs.SetInt("NormalIAPIndex", normalIAPIndx);
			return true;
		}
		return false;
	}

	bool StarterPackExpired()
	{
		// Counts 7 days from StarterPackFirstDayTime, which starterAvailable sets on first use;
		// once past, it marks SPExpired and removes the starter pack notification, and it does so
		// on every check after that.
		if( PlayerPrefs.GetInt("StarterPackInitialized", 0) == 1)
		{
			// starterAvailable sets StarterPackInitialized together with this key, so the key has
			// a value here.
			DateTime fisrtDayTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("StarterPackFirstDayTime")));
			if( (DateTime.Now - fisrtDayTime).TotalDays > 7)
			{				
				PlayerPrefs.SetInt("SPExpired",1);                
                NotificationSchedduler.instance.RemoveStarterPackNotification();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while SPExpired is unset and that pack is unbought. The first call for either pack
	/// starts the shared 7-day window and schedules its notification; later calls return false and
	/// set SPExpired once the stored expiration time is reached.
	/// </summary>
	bool starterAvailable(int starter)
	{
		if(PlayerPrefs.GetInt("SPExpired",0) == 0 && PlayerPrefs.GetInt("starterPack" + starter + "Bought", 0) == 0)
		{
			//if not initialized, initialize it
			if(PlayerPrefs.GetInt("StarterPackInitialized", 0) == 0)
			{
				PlayerPrefs.SetInt("StarterPackInitialized", 1);
				PlayerPrefs.SetString("StarterPackDayTime", DateTime.Now.ToBinary().ToString());
				PlayerPrefs.SetString("StarterPackFirstDayTime", DateTime.Now.ToBinary().ToString());
				PlayerPrefs.SetString("StarterPackExpirationDayTime", DateTime.Now.AddDays(7).ToBinary().ToString()); //7 days, an entire week
                NotificationSchedduler.instance.SetStarterPackNofification(7);
                return true;
			}
			else if(DateTime.FromBinary(Convert.ToInt64( PlayerPrefs.GetString("StarterPackExpirationDayTime", string.Empty))).CompareTo(DateTime.Now) <= 0)
			{
				PlayerPrefs.SetInt("SPExpired",1);
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Starts the given offer now and ends it _offerDuration minutes later, persisting start, end
	/// and id; e.g. a duration of 1440 ends it one day on.
	/// </summary>
	void SetIAPOffer(string offer)
	{
		currentOfferStartDate = DateTime.Now;
		PlayerPrefs.SetString("IAPOfferStartDate", DateTime.Now.ToBinary().ToString());
		
		offerExpirationDate = currentOfferStartDate.AddMinutes(_offerDuration);
		PlayerPrefs.SetString("IAPOfferExpirationDate", offerExpirationDate.ToBinary().ToString());

		_currentIAPOffer = offer;
		PlayerPrefs.SetString("CurrentIAPOffer", _currentIAPOffer);
		//make sure a same offer doesnt appear twice in a row.
		MoveItemToLastIndex(IAPOffersPriority, _currentIAPOffer);
	}
	
	public void SetLastPush(ePushType pushType)
	{
		// Resumes after this type's slot, e.g. Bundle1 at slot 1 gives 2; a type not in the list
		// has IndexOf -1, which gives slot 0.
		pushIndex = (pushPriority.IndexOf(pushType) + 1) % pushPriority.Count;
		lastPush = DateTime.Now;
		PlayerPrefs.SetString("LastPush", DateTime.Now.ToBinary().ToString());
		PlayerPrefs.SetInt("pushIndex", pushIndex);
		// Read back at the next Start as lastPushId.
		PlayerPrefs.SetString("LastPushId", pushType.ToString());
	}

	/// <summary>
	/// Removes the first occurrence and appends it; an absent item leaves the list unchanged.
	/// </summary>
	public void MoveItemToLastIndex<T>(List<T> list, T ItemToMove)
	{
		int index = list.IndexOf(ItemToMove);
		if(index >= 0)
		{
			list.Remove(ItemToMove);
			list.Add(ItemToMove);
		}
	} 
}
