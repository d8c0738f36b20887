/*
 * Shows one Google Play Games quest as a row, with accept and claim buttons. SetValues stores the
 * IQuest and fills in the progress text and bar. It decodes the milestone's reward data into an id
 * and reward amounts, picks the localized texts and icon from that id, and shows the time left. It
 * then calls SetState to pick the buttons. QuestOnClick and ClaimOnClick send requests through
 * ZombieGooglePlayGames and update the row right away. Their callbacks store the returned quest
 * or, for a claimed milestone, give the parsed rewards through ZombieStore. Once the row is greyed
 * as claimed, the claimed flag stops OnApplicationPause from redrawing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine;

public class GuiQuestItem : GuiBehaviour
{
	[SerializeField]
	private GameObject _content;

	[SerializeField]
	private TextMesh _name;

	[SerializeField]
	private TextMesh _description;

	[SerializeField]
	private TextMesh _progress;

	[SerializeField]
	private TextMesh _endTime;

	[SerializeField]
	private Renderer _progressRender;

	[SerializeField]
	private Renderer _icon;

	[SerializeField]
	private Renderer _clockIcon;

    //QUEST ICONS
    [Header("Quest Icons:")]
    [SerializeField]
    private Sprite BusIcon;
    [SerializeField]
    private Sprite RoadWarriorIcon;
    [SerializeField]
    private Sprite FatIcon;
    [SerializeField]
    private Sprite ShaveIcon;
    [SerializeField]
    private Sprite TripIcon;
    [SerializeField]
    private Sprite ChainIcon;
    [SerializeField]
    private Sprite BreakfastIcon;
    [SerializeField]
    private Sprite FriedIcon;
    [SerializeField]
    private Sprite LuggageIcon;

    //QUEST BUTTONS
    [SerializeField]
    [Header("Quest stats Icons:")]
    private Sprite AcceptIcon;
    [SerializeField]
    private Sprite AcceptedIcon;
    [SerializeField]
    private Sprite GiftIcon;
    [SerializeField]
    private Sprite FailedIcon;

    //QUEST REWARD LABELS
    [Header("Quest Reward Labels:")]
    [SerializeField]
    private GameObject _QuestInfo;
	[SerializeField]
	private TextMesh LabelMedkits;
	[SerializeField]
	private TextMesh LabelPulses;
	[SerializeField]
	private TextMesh LabelMoney;

    //QUEST ACTION BUTTONS
    [Header("Action Butons:")]
    [SerializeField]
    private GameObject _btnAccept;
    [SerializeField]
    private GameObject _btnClaim;

    private IQuest _quest;

    /// <summary>
    /// Cash reward, read from the "coin1" key. SetValues never resets this or the two fields below,
    /// so a missing key keeps the value from an earlier call.
    /// </summary>
    public int _rewardCount;

    public int _rewardPulses;

    public int _rewardMedkits;

    /// <summary>
    /// Read from the "id" key. It chooses both the icon and the suffix used for the language keys.
    /// </summary>
    private string _internalID;

    private bool claimed;

    /// <summary>
    /// When the app resumes (pauseStatus false), the row is rebuilt from the stored quest so the
    /// time left is worked out again. A claimed row is left greyed.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if(!pauseStatus && _quest != null && !claimed)
            SetValues(_quest);
    }

	public void SetValues(IQuest quest)
	{
		_quest = quest;

        string prevString = string.Empty;

		_progress.text = _quest.Milestone.CurrentCount.ToString() + "/" + _quest.Milestone.TargetCount.ToString();
		// The float casts give a fraction instead of integer division. For example, 3 of 10 gives
		// 0.3.
		_progressRender.material.SetFloat("_Width", (float)_quest.Milestone.CurrentCount / (float)_quest.Milestone.TargetCount);

        // Decoding takes two steps: the reward bytes become a string, and that string becomes
        // key/value pairs.
        string serializedString = MilestoneSerializer.DeserializeFromByteArray(_quest.Milestone.CompletionRewardData);
        Dictionary<string, string> deserialized = MilestoneSerializer.DesSerializeFromString(serializedString);

        //Parse reward info
        foreach (KeyValuePair<string, string> kvp in deserialized)
        {
            // Keys not listed here are ignored. int.Parse throws on a value that is not an
            // integer.
            if (kvp.Key == "id")
            {
                _internalID = kvp.Value;
                prevString = GetStringSufix(kvp.Value);
            }
            else if (kvp.Key == "coin1")
            {
                _rewardCount = int.Parse(kvp.Value);
            }
            else if (kvp.Key == "pulses")
            {
                _rewardPulses = int.Parse(kvp.Value);
            }
            else if (kvp.Key == "medkits")
            {
                _rewardMedkits = int.Parse(kvp.Value);
            }
        }

        // "n0" groups thousands and drops decimals, using the current culture. For example, 12500
        // shows as "12,500" under English settings.
        LabelMoney.text = _rewardCount.ToString("n0");
        LabelPulses.text = _rewardPulses.ToString("n0");
        LabelMedkits.text = _rewardMedkits.ToString("n0");

		//QUEST DESCRIPTION
		if (prevString != string.Empty)
		{
			// A known id picks its text by suffix; for example, IDQuest_Bus reads
			// "lbl_quest_name_Bus". A missing or unknown id gives an empty suffix, so the else
			// branch falls back to the quest's own name and description.
			_name.text = Configuration.Instance.GetLanguageValue("lbl_quest_name_" + prevString, 40);

            _description.text = Configuration.Instance.GetLanguageValue("lbl_quest_desc_" + prevString, 23);
        }
		else
		{
			_name.text = _quest.Name;
            _description.text = Configuration.Instance.DividirTexto(_quest.Description, 23);
        }

		if (quest.State == QuestState.Completed)
            _endTime.text = "0:00:00";
		else
        {
            // Local time is used. With 2 days and 5 hours left, the text reads "2d 5hs".
            TimeSpan ts = _quest.ExpirationTime - DateTime.Now;
            // Under one hour left, or once expired, a per-second countdown (0:00:00 when expired)
            // runs instead of the static "d hs" text.
            if (ts.Days <= 0 && ts.Hours <= 0)
                StartCoroutine(iTimer(_quest.ExpirationTime));
            else
            _endTime.text = ts.Days.ToString() + "d " + ts.Hours.ToString() + "hs";

        }

        _icon.gameObject.SetActive(true);

        // An unknown or missing id leaves the sprite as it was, but the icon is still shown.
        switch (_internalID)
        {
            case "IDQuest_Bus":
                _icon.GetComponent<SpriteRenderer>().sprite = BusIcon;
                break;
            case "IDQuest_RoadWarrior":
                _icon.GetComponent<SpriteRenderer>().sprite = RoadWarriorIcon;
                break;
            case "IDQuest_Fat":
                _icon.GetComponent<SpriteRenderer>().sprite = FatIcon;
                break;
            case "IDQuest_Shave":
                _icon.GetComponent<SpriteRenderer>().sprite = ShaveIcon;
                break;
            case "IDQuest_Trip":
                _icon.GetComponent<SpriteRenderer>().sprite = TripIcon;
                break;
            case "IDQuest_Chain":
                _icon.GetComponent<SpriteRenderer>().sprite = ChainIcon;
                break;
            case "IDQuest_Breakfast":
                _icon.GetComponent<SpriteRenderer>().sprite = BreakfastIcon;
                break;
            case "IDQuest_Fried":
                _icon.GetComponent<SpriteRenderer>().sprite = FriedIcon;
                break;
            case "IDQuest_Luggage":
                _icon.GetComponent<SpriteRenderer>().sprite = LuggageIcon;
                break;
            default:
                break;
        }

        SetState();
	}

	public QuestState GetState()
	{
		return _quest.State;
	}

	private void SetState()
	{
		// Both buttons are hidden first, so each state only turns on what it needs.
		_btnClaim.SetActive(false);
		_btnAccept.SetActive(false);

		switch (_quest.State)
		{
			// Upcoming quests show no buttons and hide the reward info.
			case QuestState.Upcoming:
                _QuestInfo.SetActive(false);
                break;
			case QuestState.Open:
                _btnAccept.GetComponent<SpriteRenderer>().sprite = AcceptIcon;
                _btnAccept.SetActive(true);
                _btnClaim.SetActive(false);
                break;
			case QuestState.Accepted:
                _btnAccept.GetComponent<SpriteRenderer>().sprite = AcceptedIcon;
                _btnAccept.SetActive(true);
                // The button stays visible as an "accepted" marker, but its box collider is shrunk
                // to zero size so taps no longer reach it.
                _btnAccept.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                _btnClaim.SetActive(false);
                break;
			case QuestState.Completed:
					// A completed quest shows the gift claim button until its milestone is
					// claimed. After that the whole row is greyed and no button shows.
					if (_quest.Milestone.State != MilestoneState.Claimed)
					{
                        _btnClaim.GetComponent<SpriteRenderer>().sprite = GiftIcon;
                        _btnAccept.SetActive(false);
                        _btnClaim.SetActive(true);
					}
					else
					{
						_btnAccept.GetComponent<SpriteRenderer>().sprite = GiftIcon;
                        _btnAccept.SetActive(false);
                        _btnClaim.SetActive(false);
                        SetClaimedColors();
                    }
				break;
			case QuestState.Expired:
                _btnAccept.GetComponent<SpriteRenderer>().sprite = FailedIcon;
                _btnAccept.SetActive(true);
				// Expired and failed quests show the failed icon with the collider turned off, so
				// tapping it does nothing.
				_btnAccept.GetComponent<BoxCollider>().enabled = false;
				_btnClaim.SetActive(false);
				break;
			case QuestState.Failed:
                _btnAccept.GetComponent<SpriteRenderer>().sprite = FailedIcon;
                _btnAccept.SetActive(true);
                _btnAccept.GetComponent<BoxCollider>().enabled = false;
                _btnClaim.SetActive(false);
                break;
		}
	}

	/// <summary>
	/// Refreshes the label every second until d passes, then shows 0:00:00. Under a day it uses
	/// H:MM:SS; for example, 45 minutes 7 seconds shows "0:45:07". WaitForSeconds counts scaled
	/// time.
	/// </summary>
	private IEnumerator iTimer(DateTime d)
	{
		while (d > DateTime.Now)
		{
			TimeSpan ts = d - DateTime.Now;
			if (ts.Days == 0)
				_endTime.text = ts.Hours.ToString() + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
			else
				_endTime.text = ts.Days.ToString() + "d " + ts.Hours.ToString() + "hs";

			yield return new WaitForSeconds(1f);
		}

		_endTime.text = "0:00:00";
	}

	/// <summary>
	/// Returns an empty string for any id not listed, which sends SetValues to its fallback texts.
	/// </summary>
	private string GetStringSufix(string id)
	{
		string retVal = string.Empty;

		switch (id)
		{
			case "IDQuest_Bus":
				retVal = "Bus";
				break;
			case "IDQuest_RoadWarrior":
				retVal = "RoadWarrior";
				break;
			case "IDQuest_Fat":
				retVal = "Fat";
				break;
			case "IDQuest_Shave":
				retVal = "Shave";
				break;
			case "IDQuest_Trip":
				retVal = "Trip";
				break;
			case "IDQuest_Chain":
				retVal = "Chain";
				break;
            case "IDQuest_Breakfast":
                retVal = "Breakfast";
                break;
            case "IDQuest_Fried":
                retVal = "Fried";
                break;
            case "IDQuest_Luggage":
                retVal = "Luggage";
                Debug.Log("Luggage id: " + id);
                break;

        }

        return retVal;
	}

    /// <summary>
    /// The row switches to the accepted look at once, without waiting for the response.
    /// AcceptQuestCallback then runs SetState again with whatever state comes back.
    /// </summary>
    private void AcceptQuest()
	{
		ZombieGooglePlayGames.Instance.Events.AcceptQuest(_quest, AcceptQuestCallback);
        _btnAccept.GetComponent<SpriteRenderer>().sprite = AcceptedIcon;
        _btnAccept.SetActive(true);
        _btnAccept.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
        _btnClaim.SetActive(false);

        AnalyticsController.instance.SaveEvent("Quests", "Accepted", _quest.Name, 1L);
    }

	private void AcceptQuestCallback(IQuest quest)
	{
		_quest = quest;
		SetState();
	}

	/// <summary>
	/// The row is greyed and the progress and time are hidden at once. The rewards themselves are
	/// only given in ClaimRewardCallback.
	/// </summary>
	private void ClaimReward()
	{
		ZombieGooglePlayGames.Instance.Events.ClaimMilestone(_quest.Milestone, ClaimRewardCallback);
		_btnClaim.SetActive(false);
		_progress.gameObject.SetActive(false);
		_endTime.gameObject.SetActive(false);
        _clockIcon.gameObject.SetActive(false);
        _icon.gameObject.GetComponent<SpriteRenderer>().color = Color.gray;

        _name.gameObject.GetComponent<MeshRenderer>().material.color = Color.gray;
        _description.gameObject.GetComponent<MeshRenderer>().material.color = Color.gray;

        LabelMoney.gameObject.GetComponent<MeshRenderer>().material.color = Color.gray;
        LabelPulses.gameObject.GetComponent<MeshRenderer>().material.color = Color.gray;
        LabelMedkits.gameObject.GetComponent<MeshRenderer>().material.color = Color.gray;

        SetClaimedColors();

        AnalyticsController.instance.SaveEvent("Quests", "Completed", _quest.Name, 1L);
	}

    /// <summary>
    /// Sets claimed and greys every MeshRenderer material and SpriteRenderer under this object,
    /// including the buttons.
    /// </summary>
    private void SetClaimedColors()
    {
        claimed = true;

        foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>())
        {
            mr.material.color = Color.grey;
        }
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
        {
            sr.color = Color.gray;
        }
    }

	/// <summary>
	/// Rewards are given only when the returned milestone is Claimed. The amounts are the ones
	/// parsed in the last SetValues call.
	/// </summary>
	private void ClaimRewardCallback(IQuestMilestone milestone)
	{
		if (milestone.State == MilestoneState.Claimed)
		{
            _btnClaim.SetActive(false);
			ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), _rewardCount);
			ZombieStore.instance.Give("pulse", _rewardPulses);
			ZombieStore.instance.Give("repairKit", _rewardMedkits);
		}
	}

	/// <summary>
	/// On a successful download, puts the image's texture on the renderer's material and activates
	/// its GameObject. A failed download leaves the renderer as it was.
	/// </summary>
	private IEnumerator DownloadImage(string imageUrl, Renderer sprite)
	{
		WWW www = new WWW(imageUrl);
		yield return www;

		if (www.error == null)
		{
			try
			{
#pragma warning disable CS0618 // Type or member is obsolete
				sprite.material.SetTexture("_MainTex", Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f, 56).texture);
#pragma warning restore CS0618 // Type or member is obsolete

				sprite.gameObject.SetActive(true);
			}
			catch (Exception ex)
			{
				Debug.Log("IxviRo image download error: " + ex.ToString()); 
			}
		}
	}

	public void ActivateContent(bool pValue)
	{
		_content.SetActive(pValue);
	}

    public void QuestOnClick()
    {
        AcceptQuest();
    }

    public void ClaimOnClick()
    {
        ClaimReward();
    }
}
