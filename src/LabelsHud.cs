using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
/// <summary>
/// Class that control the Hud with all the information of the game.
/// </summary>
public class LabelsHud : MonoBehaviour
{
	/// <summary>
	/// The time between actualizations.
	/// </summary>
	public	float _updateTime = 0.25f;

	/// <summary>
	/// The label kills.
	/// </summary>
	[SerializeField]
	private	TextMesh LabelKills;

	/// <summary>
	/// The label score.
	/// </summary>
	[SerializeField]
	private	TextMesh LabelScore;

	/// <summary>
	/// The label distance.
	/// </summary>
	[SerializeField]
	private	TextMesh LabelDistance;

	/// <summary>
	/// The label medkits.
	/// </summary>
	[SerializeField]
	private	TextMesh LabelMedKits;

	/// <summary>
	/// The label pulses.
	/// </summary>
	[SerializeField]
	private	TextMesh LabelPulses;
	
	/// <summary>
	/// The label ammo.
	/// </summary>
	[SerializeField]
	private	TextMesh LabelAmmo;

	/// <summary>
	/// The Hud class.
	/// </summary>
	[SerializeField]
	private	HUDController _hud;

	/// <summary>
	/// The label achievements.
	/// </summary>
	[SerializeField]
	private	MultilanguageTextMesh LabelAchievement;
	
	/// <summary>
	/// The health bar.
	/// </summary>
	[SerializeField]
	private	Transform healthBar;
	
	/// <summary>
	/// The scale init.
	/// </summary>
	[SerializeField]
	private	Transform scaleInit;

	/// <summary>
	/// The scale end.
	/// </summary>
	[SerializeField]
	private	Transform scaleEnd;
	
	/// <summary>
	/// The scale init mid.
	/// </summary>
	[SerializeField]
	private	Transform scaleInitMid;

	/// <summary>
	/// The ammo material.
	/// </summary>
	[SerializeField]
	private	Material ammoBar;

	/// <summary>
	/// The asset scale for user.
	/// </summary>
	[SerializeField]
	private GameObject scaleBar;

	/// <summary>
	/// The assets scale for moon horde.
	/// </summary>
	[SerializeField]
	private GameObject scaleBarMid;

	[SerializeField]
	private GameObject scaleFix;

	private eGameMode _gameMode;

	/// <summary>
	/// The reloading indicator.
	/// </summary>
	[SerializeField]
	public GameObject reloadingIndicator;

	/// <summary>
	/// The elapsed time to next update.
	/// </summary>
	private float _elapsedTime;

	/// <summary>
	/// The current level.
	/// </summary>
	private LevelModuleController _currentLevel;

	/// <summary>
	/// The achievements pendant to show
	/// </summary>
	private ArrayList _pendantAchievements;

	private GameObject[] _barsList;
	private GameObject[] _barsMidList;

	/// <summary>
	/// These are the values that update the hud.
	/// </summary>
	private float _lastAmmo;
	
	private float _lastScore;
	
	private float _lastKills;
	
	private float _lastHealth;
	
	private int _medkits;

	private int _pulses;
	
	private int _actualAmmo;
	
	private int _maxAmmo;

	private Vector3 newHealthBarScale;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		_lastAmmo 	 = 1;
		// Starting at the full interval makes the first LateUpdate refresh the labels at once
		// instead of after a delay.
		_elapsedTime = _updateTime;
		// Half speed makes the achievement popup last twice as long as the clip.
		LabelAchievement.GetComponent<Animation>()["achievementAnim"].speed = 0.5f;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		LabelAchievement.gameObject.SetActive(false);
	}

	/// <summary>
	/// Initialize this instance and its labels and bars.
	/// </summary>
	public void Initialize()
	{
		_elapsedTime = _updateTime;
		
		//Add the achievements to pendant achievements
		if(_currentLevel == null || !_currentLevel.Equals(Game.instance.levelController))
		{
			_currentLevel = Game.instance.levelController;
			// Copied so that removing shown achievements leaves the level's own list intact. The
			// copy is only rebuilt when the level changes, so re-initializing the same level does
			// not show its achievements again.
			_pendantAchievements = new ArrayList(_currentLevel.achievements); //copy the achievements in the pendant list.
		}

		_lastScore = 0;
		_lastKills = 0;
		_lastHealth = 0;

		newHealthBarScale = Vector3.one;

		LabelAchievement.gameObject.SetActive(false);
		LabelAchievement.SetFont();
		LabelAchievement.ResizeText();

		LabelKills.text = "0";
		LabelScore.text = "0";
		if(Game.instance.currentLevel > 0)
		{
			float s = _currentLevel.goalDistance - Game.instance.distance;
			// Remaining distance never shows negative: goal 1200 with 1500 travelled gives -300,
			// shown as 0.
			s = Mathf.Clamp(s, 0, 99999);
			LabelDistance.text = s.ToString("n0", Configuration.Instance.currentCulture);
		}
		else
			LabelDistance.text = "0";


		// Each Initialize adds another handler, so Terminate must run once per Initialize or the
		// handler fires more than once.
		Configuration.OnLanguageChanged += OnLanguageChanged;

		_pulses = _hud.GetAvailablePulses();
		
		LabelPulses.text = "x " + _pulses.ToString();

		if(Game.instance)
		{
			_actualAmmo = Game.instance.playerCar.weapon.CurrentAmmo;
			_maxAmmo = Game.instance.playerCar.weapon.MaxAmmo;
		}

		CreateBars();
	}

	public void Terminate()
	{
		Configuration.OnLanguageChanged -= OnLanguageChanged;
		reloadingIndicator.GetComponent<Animation>().Stop();
		reloadingIndicator.transform.GetChild(0).gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if(_pendantAchievements != null)
		{
			_pendantAchievements.Clear();
			_pendantAchievements = null;
		}
	}

	private void OnLanguageChanged(int lang)
	{
		LabelAchievement.SetFont(lang);
		LabelAchievement.ResizeText(lang);
	}

	//Check in LateUpdate so HUD always gets final score value after scoreboard set values for frame 
	private void LateUpdate()
	{
		if(_currentLevel == null)
		{
			_currentLevel = Game.instance.levelController;
			if(_currentLevel == null)
				return;
			// Initialize skips the copy for this level now, so it is made here if none exists.
			if(_pendantAchievements == null)
				_pendantAchievements = new ArrayList(_currentLevel.achievements);
		}
		//Update the text of the labels in the HUD
		_elapsedTime += Time.deltaTime;

		if(_elapsedTime >= _updateTime)
		{
			_elapsedTime = 0.0f;	

			foreach(Achievement a in _pendantAchievements)
			{
				// Game.instance.achievements is indexed by the enum value of the type, so it needs
				// an entry for every achievement type used by the level.
				if(a.quantity <= Game.instance.achievements[(int)a.type].quantity)
				{
					var s = BxNativeLanguage.Instance.GetLanguageValue(Common.GetEnumDescription(a.type));

					s = s.Replace("#",a.quantity.ToString("n0", Configuration.Instance.currentCulture));
					s = Common.SplitStringLine(s, 20); 
					
					LabelAchievement.text.text = s;
					LabelAchievement.gameObject.SetActive(true);
					LabelAchievement.GetComponent<Animation>().Play();
					// Removing from the list invalidates the foreach enumerator; the break right
					// after is required. It also means at most one achievement pops up per update
					// tick.
					_pendantAchievements.Remove(a);
					break;
				}
			}

			if(_lastScore != Game.instance.TotalScore)
			{
				_lastScore = Game.instance.TotalScore;
				LabelScore.text = Game.instance.TotalScore.ToString("n0", Configuration.Instance.currentCulture);
			}

			if(Game.instance.currentLevel > 0)
			{
				float d = _currentLevel.goalDistance - Game.instance.distance;
				d = Mathf.Clamp(d, 0, 99999);
				LabelDistance.text = d.ToString("n0", Configuration.Instance.currentCulture);
			}
			else
			{
				int dist = (int)Mathf.Clamp(Game.instance.distance, 0, 99999);
				// Clamped to five digits and padded to six, so 4321 shows as "004321".
				LabelDistance.text = dist.ToString("D6");
			}

			if(_lastKills != Game.instance.kills)
			{
				_lastKills = Game.instance.kills;
				LabelKills.text = Game.instance.kills.ToString("n0", Configuration.Instance.currentCulture);
			}

		}

		// Ammo is read every frame, not on the update timer.
		_actualAmmo = Game.instance.playerCar.weapon.CurrentAmmo;

		LabelAmmo.text = _actualAmmo.ToString() + "/" + _maxAmmo.ToString();

		if(_pulses != _hud.GetAvailablePulses())
		{
			_pulses = _hud.GetAvailablePulses();
			//set label with _pulses value
			LabelPulses.text = "x " + _pulses.ToString();
		}

		if(_medkits != _hud.GetAvailableMedkits())
		{
			_medkits = _hud.GetAvailableMedkits();
			//set label with _medkits value
			LabelMedKits.text = "x " + _medkits.ToString();
		}

		//Update the player health bar
		if(Game.instance.playerCar.health != _lastHealth)
		{
			_lastHealth = Game.instance.playerCar.health;
			newHealthBarScale = Vector3.one;
			if(Game.instance.playerCar.maxHealth > 0) 
			{
				// Guarded so a zero max health cannot divide by zero; health 30 of 120 gives a
				// scale of 0.25.
				newHealthBarScale.x = Game.instance.playerCar.health / Game.instance.playerCar.maxHealth;
			} else {
				newHealthBarScale.x = 1.0f;
			}
		}

		if(healthBar.localScale != newHealthBarScale)
		{
			// Moves 5 * deltaTime of the remaining gap each frame, about 8% at 60 fps. Vector3
			// inequality is approximate, so this stops once the scale is close enough.
			healthBar.localScale = Vector3.Lerp(healthBar.localScale, newHealthBarScale, 5 * Time.deltaTime);
		}
	}

	public void CreateBars()
	{
		_hud.RestartAmmoBar();

		// Calculate the spaces of the health bar
		if(Game.instance.playerCar  &&  Game.instance.playerCar.maxHealth != -1)
		{
			// The health bar gets one segment per health point, e.g. scaleInit x 0, scaleEnd x 10
			// and maxHealth 5 give spaces 2: dividers at 2, 4, 6, 8, 10 and mid markers at 1, 3,
			// 5, 7, 9.
			float parts = Game.instance.playerCar.maxHealth;
			float distance = scaleEnd.position.x - scaleInit.position.x;
			float spaces = distance / parts;

			// We destroy the actual bars
			if(_barsList != null)
			{
				for(int i = 0; i < _barsList.Length; i++)
				{
					if(_barsList[i] != null)
					{
						// Destroy is deferred to the end of the frame, so the old bars stay
						// visible until then.
						Destroy(_barsList[i].gameObject);
					}
				}
			}

			if(_barsMidList != null)
			{
				for(int i = 0; i < _barsMidList.Length; i++)
				{
					if(_barsMidList[i] != null)
					{
						Destroy(_barsMidList[i].gameObject);
					}
				}
			}

			int numParts = Mathf.RoundToInt(parts);

			if(numParts <= 2)
			{
				// With two or fewer parts one divider fewer is made, e.g. maxHealth 2 gives a
				// single divider.
				_barsList = new GameObject[numParts -1];
			}
			else
			{
				_barsList = new GameObject[numParts];
			}

			_barsMidList = new GameObject[numParts];

			for(int i = 0; i < _barsList.Length; i++)
			{

				var newPos = new Vector3(spaces * (i+1), 0.0f, 0.0f);

				GameObject bar;

				if(parts > 2)
				{
					newPos += scaleInit.position;

					bar = Instantiate(scaleBar, newPos, Quaternion.identity);
				}
				else
				{
					newPos += scaleInitMid.position;

					bar = Instantiate(scaleBarMid, newPos, Quaternion.identity);
				}
				// Setting parent keeps the world position, and the local scale is reset afterwards
				// so the parent's scale does not resize the marker.
				bar.transform.parent = scaleFix.transform;
				bar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				_barsList[i] = bar;

			}

			for(int i = 0; i < _barsMidList.Length; i++)
			{
				var newPos = new Vector3(spaces * (i+1) - spaces / 2, 0.0f, 0.0f);
				newPos += scaleInitMid.position;

				GameObject bar = Instantiate(scaleBarMid, newPos, Quaternion.identity);
				bar.transform.parent = scaleFix.transform;
				bar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				_barsMidList[i] = bar;
			}
		}
	}
}
