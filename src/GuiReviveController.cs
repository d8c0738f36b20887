/*
 * Runs the revive screen shown when the player dies, offering a revive paid by cash or by a
 * rewarded video, or declining. OnEnable refreshes both button pairs from Game and registers with
 * IxviRo for ad callbacks; OnDisable unregisters. Cash revives at once, while the video path waits
 * for onAdRewardedClosed, which revives on success or falls back to ResumeOnClick, the decline
 * path to the end-game GUI. Both revives run ShowReviveGui: slow time, darken, count down, fade
 * out, then return to the HUD.
 */
using System;
using UnityEngine;
using System.Collections;

public class GuiReviveController : GuiBehaviour, IBXListener
{
	[SerializeField]
	private GameObject[] reviveVideoButton;
	[SerializeField]
	private TextMesh reviveVideoText;
	
	[SerializeField]
	private GameObject[] reviveCashButton;
	[SerializeField]
	private MultilanguageTextMesh reviveCashText;
	
	[SerializeField]
	private GameObject reviveGui;
	[SerializeField]
	private GameObject reviveBackground;
	
	[SerializeField]
	private GameObject[] countdownNumbers;
	
	[SerializeField]
	private int cashValue;
	
	
	private void OnEnable()
	{
		UpdateButtons();
		
		reviveGui.SetActive( true );
		reviveBackground.SetActive( false );
		
		foreach( GameObject count in countdownNumbers )
		{
			count.SetActive( false );
		}
		
		IxviRo.GetInstance().AddListener(this);
		AnalyticsController.instance.PauseFPSMeter();
	}
	
	/// <summary>
	/// Each button array holds an enabled variant at index 0 and a greyed variant at index 1,
	/// toggled opposite to each other.
	/// </summary>
	private void UpdateButtons()
	{
		bool videoAvailable = Game.instance._adAvailable;
		reviveVideoButton[0].SetActive( videoAvailable );
        reviveVideoButton[1].SetActive( !videoAvailable );
        reviveVideoText.color = videoAvailable ? Color.white : Color.grey;
		
		cashValue = (int)Game.instance._reviveCost;

        bool enoughMoney = Game.instance._enoughCash;
        reviveCashButton[0].SetActive(enoughMoney);
        reviveCashButton[1].SetActive(!enoughMoney);
		
        reviveCashText.SetFont();
        reviveCashText.ResizeText();
		
		string languageValue = BxNativeLanguage.Instance.GetLanguageValue( "btReviveCash" );
		// The localized label's "#" is replaced by the cost in the current culture with no
		// decimals, e.g. 2500 becomes "2,500" under an English culture.
		reviveCashText.text.text = languageValue.Replace("#", cashValue.ToString("n0", Configuration.Instance.currentCulture));
		reviveCashText.text.color = enoughMoney ? Color.white : Color.grey;
	}
	
	
	private void OnDisable()
	{
		IxviRo.GetInstance().RemoveListener(this);
	}
	
	
	private void Update()
	{
        if (inputActive && Input.GetKeyDown(KeyCode.Escape))
        {
			ResumeOnClick();
			inputActive = false;
        }
	}
	
	
	/// <summary>
	/// Declining the revive: saves, logs the analytics event, resets the revive cost, then plays
	/// the death once the end-game GUI is in place.
	/// </summary>
	private void ResumeOnClick()
	{
		inputActive = false;
        Game.instance.SavePlayerGameInfo();
        AnalyticsController.instance.SaveEvent("Continue", "No Continue", "No Continue", 1);
		Game.instance.ResetReviveCost();
		
		//start game over animation.
		GuiManager.instance.ChangeGUI( GUIType.EndGame, () => {
            GuiManager.instance.CallIxviRoDie(false, 0.5f);
        } );
	}
	
	
	private void btn_revive_videoOnClick()
	{
		inputActive = false;
        ContinuesManager.Instance.incrementCounter();
		IxviRo.GetInstance().SetAdReward( 0 );
		IxviRo.GetInstance().ShowRewardedAd( string.Empty );
		// Shows the greyed video button while the ad runs; onAdRewardedClosed refreshes it
		// afterwards.
		reviveVideoButton[0].SetActive( false );
		reviveVideoButton[ 1 ].SetActive( true );
	}
	
	private void btn_revive_cashOnClick()
	{
	    inputActive = false;
        // Cash is taken before the revive, using the cost read in UpdateButtons.
        ZombieStore.instance.Take( ZombieStore.instance.FindCurrency( "Cash" ), cashValue );
		Game.instance.Revive( ReviveMethod.Cash );

		StartCoroutine( ShowReviveGui() );
	}
	
	
	private IEnumerator ShowReviveGui()
	{
		reviveGui.SetActive( false );
		// Slowed time lasts through the whole sequence and returns to 1 only in the HUD callback.
		Time.timeScale = 0.35f;
			
		// A duration of zero makes the background jump to 60% black within one frame.
		yield return StartCoroutine( ShowBackground( 0.0f, 0.6f ) );
        
        IxviRo.GetInstance().EnterGame();
        yield return StartCoroutine( Countdown( 0.75f ) );
		yield return StartCoroutine( HideBackground( 0.1f ) );
		
		//start game.
		GuiManager.instance.ChangeGUI( GUIType.HUD, () => {
			Time.timeScale = 1.0f;
        } );
	}
	
	/// <summary>
	/// Shows countdownNumbers[2], [1], then [0], each growing from 0.1 to 2 scale while its first
	/// child's sprite fades in; at least three entries are required.
	/// </summary>
	private IEnumerator Countdown( float changeTime )
	{
		int current = 3;
		float elapsed = 0.0f;
		float percent = 0.0f;
		
		while( current > 0)
		{
			for( int i = 0; i < countdownNumbers.Length; i++ )
			{
				countdownNumbers[i].SetActive( i == current - 1 );
			}
			while( percent < 1.0f )
			{
				countdownNumbers[current - 1].transform.localScale = Vector3.Slerp( Vector3.one * 0.1f, Vector3.one * 2.0f, percent );
				Color textColor = countdownNumbers[current-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color;
				textColor.a = Mathf.Lerp( 0f, 1f, percent );
				countdownNumbers[current-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = textColor;
				
				yield return null;
				
				// Dividing by timeScale turns scaled frame time back into real seconds, so each
				// number lasts about 0.75 real seconds even at 0.35 time scale.
				elapsed += Time.deltaTime / Time.timeScale;
				percent = elapsed / changeTime;
			}
		
			elapsed = 0.0f;
			percent = 0.0f;
			current--;
		}
		
		for( int i = 0; i < countdownNumbers.Length; i++ )
		{
			countdownNumbers[i].SetActive( false );
		}
	}
	
	private IEnumerator ShowBackground( float time, float finishAlpha )
	{
		SpriteRenderer spriteRend = reviveBackground.GetComponent<SpriteRenderer>();
		spriteRend.color = Color.clear;
		reviveBackground.SetActive( true );

		float elapsed = 0.0f;
		float percent = 0.0f;
		Color newColor = Color.black;

		while( percent <= 1.0f )
		{
			if(time > 0)
			{
				percent = elapsed / time;
			}
			else
			{
				// Any value above 1 ends the loop after one frame; Lerp clamps it, so alpha lands
				// exactly on finishAlpha.
				percent = 2;
			}
			newColor.a = Mathf.Lerp( 0.0f, finishAlpha, percent );
			spriteRend.color = newColor;
		
			yield return null;
			elapsed += Time.deltaTime;
		}
	}
	
	private IEnumerator HideBackground( float time )
	{
		SpriteRenderer spriteRend = reviveBackground.GetComponent<SpriteRenderer>();
		
		float elapsed = 0.0f;
		float percent = 0.0f;
		Color newColor = spriteRend.color;
		float startAlpha = newColor.a;

		while( percent <= 1.0f )
		{
			// Unlike Countdown this uses scaled time, so 0.1 at 0.35 time scale lasts roughly 0.29
			// real seconds; Lerp clamps the final pass to zero alpha.
			percent = elapsed / time;
			newColor.a = Mathf.Lerp( startAlpha, 0.0f, percent );
			spriteRend.color = newColor;
		
			yield return null;
			elapsed += Time.deltaTime;
		}
		
		reviveBackground.SetActive( false );
	}
	
	
	private void OnApplicationPause(bool pauseStatus)
	{
		// On resume, ad availability and cash may have changed, so both button pairs are
		// refreshed.
		if( !pauseStatus )
		{
			UpdateButtons();
		}
	}



    #region IBXListener implementation

    public void onAdLoadClosed()
    {

    }

    public void onAdWinClosed()
    {

    }

    public void onAdLoseClosed()
    {

    }

    public void onAdExitClosed()
    {

    }

    public void onAdRewardedClosed(bool success)
    {
        // A completed ad revives and runs the same sequence as cash; a skipped or failed ad counts
        // as declining.
        if(success)
        {
            int reward = IxviRo.GetInstance().GetAdReward();
            Game.instance.Revive( ReviveMethod.RewardedAd );
            StartCoroutine(ShowReviveGui());
        }
        else
        {
            ResumeOnClick();
        }
        
        UpdateButtons();
    }

    public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp)
    {
    }

    #endregion
}
