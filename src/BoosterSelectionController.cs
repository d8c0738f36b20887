/*
 * Drives the pre-game booster screen. Enabling it resets the two booster buttons and starts a
 * five-step countdown coroutine, during which the player may buy a health or ammo booster. When
 * the countdown completes it calls PlayOnClick, which starts the game and hands the chosen
 * boosters to Game and the player car. Escape calls BackOnClick, which returns to mode selection
 * instead.
 */
using UnityEngine;
using System.Collections;

public class BoosterSelectionController : GuiBehaviour 
{
	bool _doubleAmmo;
	bool _doubleHealth;
	bool _count;

	[SerializeField]
	private GameObject[] countdownNumbers;
	[SerializeField]
	private GameObject healthButton;
	[SerializeField]
	private GameObject ammohButton;
	[SerializeField]
	private GameObject ammoDisabledButton;
	[SerializeField]
	private GameObject healthDisabledhButton;
	[SerializeField]
	private wrong wrong;
	[SerializeField]
	private AnimationCurve curve;
	
	/// <summary>
	/// Runs on each opening, so a booster bought on an earlier visit does not stay selected.
	/// Setting _count after StartCoroutine still works, because the coroutine first reads it after
	/// its first yield.
	/// </summary>
	private void OnEnable ()
	{
		for (int i = 0; i < countdownNumbers.Length; i++) 
		{
			countdownNumbers[i].SetActive(false);
		}
		ammoDisabledButton.SetActive(false);
		healthDisabledhButton.SetActive(false);
		healthButton.GetComponent<BoxCollider>().enabled = true;
		ammohButton.GetComponent<BoxCollider>().enabled = true;
		_doubleHealth = false;
		_doubleAmmo = false;

		StartCoroutine(Countdown(1.0f));
		_count = true;
	}
	
	private void Update ()
	{
		if (inputActive && Input.GetKeyDown (KeyCode.Escape))
		{
			BackOnClick();
		}
	}

	/// <summary>
	/// A null transaction skips Buy, and Take alone decides the outcome. On success the button's
	/// collider is switched off, so the booster cannot be taken twice in one countdown, and its
	/// disabled overlay is shown.
	/// </summary>
	private void DoubleHealtOnClick(PointerEventArgs eventArgs)
	{
		Market.TransactionVirtual transaction = ZombieStore.instance.BuyZombieProduct("healthBooster", 1);
		if(transaction != null)
		{
			ZombieStore.instance.Buy(transaction);
		}
		
		
		if (ZombieStore.instance.Take(ZombieStore.instance.FindProduct("healthBooster"),1.0f))
		{
			AudioController.instance.PlayButtonSound();
			_doubleHealth = true;
			healthButton.GetComponent<BoxCollider>().enabled = false;
			healthDisabledhButton.SetActive(true);

			AnalyticsController.instance.SaveEvent("Boosters", "Purchased", "Health Booster", 1);
		}
		else
		{
			AudioController.instance.PlayWrongSound();
			wrong.PlayWrongAnim(2);
		}
	}
	
	/// <summary>
	/// Same steps as the health booster, for ammoBooster, with wrong animation 1.
	/// </summary>
	private void DoubleAmmoOnClick()
	{
		Market.TransactionVirtual transaction = ZombieStore.instance.BuyZombieProduct("ammoBooster", 1);
		if(transaction != null)
		{
			ZombieStore.instance.Buy(transaction);
		}
		
		if (ZombieStore.instance.Take(ZombieStore.instance.FindProduct("ammoBooster"),1.0f))
		{
			AudioController.instance.PlayButtonSound();
			_doubleAmmo = true;
			ammohButton.GetComponent<BoxCollider>().enabled = false;
			ammoDisabledButton.SetActive(true);

			AnalyticsController.instance.SaveEvent("Boosters", "Purchased", "Ammo Booster", 1);
		}
		else
		{
			AudioController.instance.PlayWrongSound();
			wrong.PlayWrongAnim(1);
		}
	}
	
	private void BackOnClick()
	{
		// While _count stays false, elapsed in Countdown stops growing, so the countdown holds on
		// its current number instead of reaching PlayOnClick.
		_count = false;
		AudioController.instance.PlayButtonSound ();
		Game.instance.SetGameState (eGameState.MainMenu, false);
		GuiManager.instance.ChangeGUI (GUIType.ModeSelection);
	}
	
	private void PlayOnClick()
	{
		AnalyticsController.instance.StartFPSMeter();
		AnalyticsController.instance.StartEndlessPlay();

		if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless)
		{
			Game.instance.currentLevel = 0;
		}
		Game.instance.SetGameState(eGameState.Begin);
		CarController car = Game.instance.playerCar;
		// Game's booster flags are written in both branches, so a previous run's choice does not
		// carry over.
		if(_doubleAmmo){
            Game.instance._doubleAmmo = true;
			car.DoubleAmmo ();
        } else {
            Game.instance._doubleAmmo = false;
        }

        if (_doubleHealth){
            Game.instance._doubleHealth = true;
			car.DoubleArmor ();
        } else {
            Game.instance._doubleHealth = false;
        }

        // Only a stored 0 is raised to 1; any other value is left untouched.
        if (PlayerPrefs.GetInt("CanShowDailyGift", 0) == 0)
        {
        	PlayerPrefs.SetInt("CanShowDailyGift", 1);
        }
	}


	// This coroutine performs the countdown
	private IEnumerator Countdown(float changeTime)
	{
		
		// Take some values before we start
		int current = 5;
		float elapsed = 0;
		float percent = 0f;
		
		

		// Five passes, with current going from 5 down to 1, each show only
		// countdownNumbers[current - 1] (index 4 down to 0), so the array needs at least five
		// entries.
		for (int k = current; k > 0; k--)
		{
			for (int i = 0; i < countdownNumbers.Length; i++)
			{
				countdownNumbers[i].SetActive(i == current -1);
				
			}
			
			
			// Each number grows from 0.1 to 2 times scale while its first child's sprite alpha
			// eases from 2 toward 0. The pass ends only once curve.Evaluate(elapsed) reaches 1, so
			// the curve must get there.
			while (percent < 1f)
			{
				countdownNumbers[current-1].transform.localScale = Vector3.Slerp(Vector3.one * 0.1f, Vector3.one * 2,percent);
				Color c = countdownNumbers[current-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color;
				c.a = Mathf.SmoothStep(2.0f,0.0f,percent);
				countdownNumbers[current-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = c;
				yield return null;
					
				
				if(_count){
					// Dividing by timeScale cancels its effect on deltaTime, keeping the countdown
					// at real-time pace.
					elapsed += Time.deltaTime / Time.timeScale;
				}
				percent = curve.Evaluate(elapsed);
			}
			elapsed = 0;
			percent = 0f;
			current--;

		}
		
		
		for (int i = 0; i < countdownNumbers.Length; i++) 
		{
			countdownNumbers[i].SetActive(false);
		}	
		
		PlayOnClick();
	}

}
