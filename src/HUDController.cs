/*
 * Runs the in-game HUD. It turns touch buttons, aim drags, the Escape key and accelerometer tilt
 * into input on the player car's inputer and weapon. It spends pulse and repair-kit items through
 * the store, with cooldown timers drawn through a `_Cutoff` shader value, and it redraws the ammo
 * bar through `_OffsetX` every LateUpdate, using a coroutine while the weapon reloads. OnEnable
 * sets panel visibility from game mode and boosters, and SetGuiActive and Reload pick the input
 * widgets from Configuration. The four enable flags gate the handlers, and a repair works only
 * after EnableMedkit has been called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Market;

public class HUDController : GuiBehaviour {
	/// <summary>
	/// Damage range passed to pulsePowerUp each time a pulse is used.
	/// </summary>
	[SerializeField] float _pulseMinDamage = 10f;
	[SerializeField] float _pulseMaxDamage = 100f;
	/// <summary>
	/// Cooldown lengths in seconds, counted down in Update after a pulse or medkit is used.
	/// </summary>
	[SerializeField] float _pulseRegenTime = 15f;
	[SerializeField] float _medkitRegenTime = 15f;
	[SerializeField] GameObject FireInput1;
	[SerializeField] GameObject FireInput2;
	[SerializeField] GameObject MoveInput1;
	[SerializeField] GameObject MoveInput2;
	[SerializeField] Transform _aimTransform;
	[SerializeField] Transform _labels;
	[SerializeField] LabelsHud _labelController;
	[SerializeField] Renderer ammoBarRenderer;
	[SerializeField] Renderer medkitRenderer;
	[SerializeField] Renderer medkitTimerRenderer;
	[SerializeField] Renderer pulseRenderer;
	[SerializeField] Renderer pulseTimerRenderer;
	bool _canRepair = false;

	[SerializeField] GameObject KillBar;
	[SerializeField] GameObject ScoreBar;
	[SerializeField] GameObject Boosters;
	[SerializeField] GameObject BoostersBase;
	[SerializeField] GameObject DoubleHealth;
	[SerializeField] GameObject DoubleAmmo;

	/// <summary>
	/// Item counts cached from Market.Store.Current, re-read in Start, OnEnable and after each
	/// successful Take.
	/// </summary>
	int _availablePulses;
	int _availableMedkit;
	float _pulseTimer;
	float _medkitTimer;
	/// <summary>
	/// False while the matching cooldown runs; Update sets it back to true once the timer reaches
	/// 0.2 seconds or less.
	/// </summary>
	bool _pulseEnabled = true;
	bool _medkitEnabled = true;
	int _actualAmmo;
	int _maxAmmo;
	bool _reloading = false;
	CarController _playerCar;
	bool _fire;
	bool _reload;
	float _aimAngle;
	bool _movementEnabled;
	public bool movementEnabled {
		get { return _movementEnabled; }
		set {
			_movementEnabled = value;
			// Turning movement off also zeroes steering, so a button held at that moment does not
			// keep the car turning.
			if (!_movementEnabled && _playerCar != null && _playerCar.getInputer() != null)
				_playerCar.getInputer().horizontal = 0;
		}
	}
	bool _fireEnabled;
	public bool fireEnabled {
		get { return _fireEnabled; }
		set {
			_fireEnabled = value;
			// Turning fire off also releases the trigger, so the weapon does not keep firing.
			if (!_fireEnabled && _playerCar != null && _playerCar.weapon != null)
				_playerCar.weapon.SetFirePressed (false);
		}
	}
	bool _reloadEnabled;
	public bool reloadEnabled {
		get { return _reloadEnabled; }
		set { _reloadEnabled = value; }
	}
	bool _pauseEnabled;
	public bool pauseEnabled {
		get { return _pauseEnabled; }
		set { _pauseEnabled = value; }
	}

	void OnDestroy () {
		// Clears steering, aim, reload and fire on the inputer and resets both cooldowns, but only
		// when the car and its inputer exist.
		if (_playerCar != null && _playerCar.getInputer() != null) {
			_playerCar.getInputer().horizontal = 0;
			_playerCar.getInputer().SetAimAxis (0);
			_playerCar.getInputer().SetReload (false);
			_playerCar.getInputer().SetFire (false);

			_pulseTimer = _pulseRegenTime;
			_pulseEnabled = true;
			_medkitTimer = _medkitRegenTime;
			_medkitEnabled = true;
		}
	}

	void Start() {
		_actualAmmo = Game.instance.playerCar.weapon.CurrentAmmo;
		_maxAmmo = Game.instance.playerCar.weapon.MaxAmmo;
		_availablePulses = (int) Market.Store.Current.FindProduct("pulse").Quantity;
		_availableMedkit = (int) Market.Store.Current.FindProduct("repairKit").Quantity;
		// A `_Cutoff` of 1 is the value the countdown in Update reaches when a cooldown ends.
		pulseTimerRenderer.material.SetFloat ("_Cutoff", 1.0f);
		medkitTimerRenderer.material.SetFloat ("_Cutoff", 1.0f);
		// The medkit icon starts gray and turns white only when EnableMedkit is called.
		medkitRenderer.material.color = Color.gray;
		pulseRenderer.material.color = Color.white;

		if (_availablePulses == 0) {
			pulseRenderer.material.color = Color.gray;
		}
		_reloading = false;
	}

	void OnEnable() {
		_availablePulses = (int) Market.Store.Current.FindProduct("pulse").Quantity;
		_availableMedkit = (int) Market.Store.Current.FindProduct("repairKit").Quantity;
		_playerCar = Game.instance.playerCar;

		DoubleHealth.SetActive(false);
		DoubleAmmo.SetActive(false);
		BoostersBase.SetActive(false);
		// Mission mode hides the kill, score and booster panels; other modes show them and their
		// boosters.
		if(GuiManager.instance.GetGameMode() == (int)eGameMode.Mission) {
			KillBar.SetActive(false);
			ScoreBar.SetActive(false);
			Boosters.SetActive(false);
		} else {
			KillBar.SetActive(true);
			ScoreBar.SetActive(true);
			Boosters.SetActive(true);

		    //BOOSTERS
			if (Game.instance._doubleHealth || Game.instance._doubleAmmo) {
				BoostersBase.SetActive(true);
			}
			if (Game.instance._doubleHealth) {
				DoubleHealth.SetActive(true);
			}
			if (Game.instance._doubleAmmo) {
				DoubleAmmo.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Showing the HUD enables only the fire control matching the auto-aim setting (1 or 2) and the
	/// steering control matching the turn mode. Hiding it terminates the labels and calls the
	/// IxviRo banner and exit methods.
	/// </summary>
	public override void SetGuiActive (bool active) {
		base.SetGuiActive (active);
		_reloading = false;

		if (active) {
			_playerCar = Game.instance.playerCar;

			FireInput1.SetActive(Configuration.Instance.GetAutoAim() == 1);
			FireInput2.SetActive(Configuration.Instance.GetAutoAim() == 2);
			MoveInput1.SetActive(Configuration.Instance.GetTurnMode() == eInputMode.turnTouchButton);
			MoveInput2.SetActive(Configuration.Instance.GetTurnMode() == eInputMode.turnAccelerometer);
			bloodDownLeft.gameObject.SetActive (false);
			bloodDownRight.gameObject.SetActive (false);
			bloodUpLeft.gameObject.SetActive (false);
			bloodUpRight.gameObject.SetActive (false);

			_labelController.Initialize();

			pulseRenderer.material.color = Color.white;
			if (_availablePulses == 0) {
				pulseRenderer.material.color = Color.gray;
			}

			if (_availableMedkit == 0) {
				medkitRenderer.material.color = Color.gray;
			}

			// At full health the medkit is greyed and locked until EnableMedkit runs.
			if (_playerCar.health == _playerCar.maxHealth) {
				DisableMedkit();
			}

		} else {
			_labelController.Terminate();
			IxviRo.GetInstance().SetBannerPosition(1);
			IxviRo.GetInstance().ExitGame();
		}
	}

	public void Reload() {
		_playerCar = Game.instance.playerCar;

		_actualAmmo = Game.instance.playerCar.weapon.CurrentAmmo;
		_maxAmmo = Game.instance.playerCar.weapon.MaxAmmo;

		FireInput1.SetActive(false);
		FireInput2.SetActive(false);
		MoveInput1.SetActive(false);
		MoveInput2.SetActive(false);

		// These assign the fields directly, so the property setters' release of steering and fire
		// does not run here.
		_pauseEnabled = true;
		_movementEnabled = true;
		_fireEnabled = true;
		_reloadEnabled = true;

		int _aim = Configuration.Instance.GetAutoAim();
		eInputMode _mode = Configuration.Instance.GetTurnMode();

		// Any auto-aim value other than 1 or 2 leaves both fire controls hidden.
		switch(_aim) {
		case 1:
			FireInput1.SetActive(true);
			break;
		case 2:
			FireInput2.SetActive(true);
			break;
		}

		switch(_mode) {
		case eInputMode.turnTouchButton:		// 0
			MoveInput1.SetActive(true);
			break;
		case eInputMode.turnAccelerometer:
			MoveInput2.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Losing focus opens the in-game pause, but only while HUD input is active.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus == true) {
			if(this.inputActive == true)
				btn_pauseOnClick();
		}
	}


	void Update() {
		if(inputActive) {
			if(this.pauseEnabled && Input.GetKeyDown(KeyCode.Escape)) {
				btn_pauseOnClick();
			}

			if (Configuration.Instance.GetTurnMode() == eInputMode.turnAccelerometer) {
				UpdateAccelerometer ();
			}
		}


		// Cooldowns tick only while items remain, so with none left the button stays disabled.
		// With a regen time of 15, after 7.5 seconds the timer is 7.5 and `_Cutoff` is 1 - 0.5 =
		// 0.5.
		if(!_pulseEnabled && _availablePulses > 0) {
			_pulseTimer -= Time.deltaTime;
			pulseTimerRenderer.material.SetFloat ("_Cutoff", 1 - (_pulseTimer / _pulseRegenTime));
			if(_pulseTimer <= 0.2f) {
				_pulseEnabled = true;
			}
		}
		if(!_medkitEnabled && _availableMedkit > 0) {
			_medkitTimer -= Time.deltaTime;
			medkitTimerRenderer.material.SetFloat ("_Cutoff", 1 - (_medkitTimer / _medkitRegenTime));
			if(_medkitTimer <= 0.2f) {
				_medkitEnabled = true;
			}
		}


	}

	/// <summary>
	/// Tilt under 0.1 is ignored; larger tilt is tripled and clamped to ±1. For example, x = 0.2
	/// gives 0.6, and x = -0.5 gives -1.5, which becomes -1.
	/// </summary>
	void UpdateAccelerometer () {
		Vector3 _dir = Vector3.zero;
		if(_movementEnabled) {
			if(Mathf.Abs(Input.acceleration.x) > 0.1f) {
				_dir.x = Input.acceleration.x * 3;
			} else {
				_dir.x = 0;
			}
			
			if(Mathf.Abs(_dir.x) > 1) {
				_dir.x = _dir.x / Mathf.Abs(_dir.x);
			}
		} else {
			_dir.x = 0;
		}

		_playerCar.getInputer().horizontal = _dir.x;
	}


	void btn_killAllOnClick() {
		if(_playerCar) {
			_playerCar.KillAttachedEnemies();
		}
	}

	/// <summary>
	/// The steering buttons act only in touch-button turn mode: hold sets -1 or 1, and release sets
	/// 0.
	/// </summary>
	void btn_leftOnPointerHold() {
		if(this.movementEnabled && _playerCar != null && _playerCar.getInputer() != null && Configuration.Instance.GetTurnMode() == eInputMode.turnTouchButton)
			_playerCar.getInputer().horizontal = -1;
	}

	void btn_leftOnPointerUp() {
		if(this.movementEnabled && _playerCar != null && _playerCar.getInputer() != null && Configuration.Instance.GetTurnMode() == eInputMode.turnTouchButton)
			_playerCar.getInputer().horizontal = 0;
	}

	void btn_rightOnPointerHold() {
		if(this.movementEnabled && _playerCar != null && _playerCar.getInputer() != null && Configuration.Instance.GetTurnMode() == eInputMode.turnTouchButton)
			_playerCar.getInputer().horizontal = 1;
	}

	void btn_rightOnPointerUp() {
		if(this.movementEnabled && _playerCar != null && _playerCar.getInputer() != null && Configuration.Instance.GetTurnMode() == eInputMode.turnTouchButton)
			_playerCar.getInputer().horizontal = 0;
	}


	void btn_fireOnPointerDown() {
		if(this.fireEnabled) {
			_playerCar.weapon.SetFirePressed(true);
		}
	}

	void btn_fireOnPointerUp() {
		if(this.fireEnabled) {
			_playerCar.weapon.SetFirePressed(false);
		}
	}

	/// <summary>
	/// The ammo bar is reset to its empty end (`_OffsetX` 1) even when reloading is disabled.
	/// </summary>
	void btn_reloadOnPointerDown() {
		if(_reloadEnabled) {
			_playerCar.weapon.OnReloadPressed();
		}

		float _reloadTimer = _playerCar.weapon.weaponProperties.ReloadTime;
		ammoBarRenderer.material.SetFloat ("_OffsetX", 1);
	}

	void btn_pulseOnPointerDown() {
		if(_pulseEnabled && _availablePulses > 0) {
			// Take spends from ZombieStore, while the count is re-read from Market.Store.Current.
			// If Take fails, nothing is applied, but the icon colour is still refreshed.
			if (ZombieStore.instance.Take (ZombieStore.instance.FindProduct ("pulse"), 1.0f)) {
				_availablePulses = (int)Market.Store.Current.FindProduct ("pulse").Quantity;
				_pulseEnabled = false;
				pulseTimerRenderer.material.SetFloat ("_Cutoff", 1.0f);
				_pulseTimer = _pulseRegenTime;
				_playerCar.pulsePowerUp (_pulseMinDamage, _pulseMaxDamage);
				Game.instance.pulsesUsed ++;
			}
			pulseRenderer.material.color = Color.white;
			if (_availablePulses == 0) {
				pulseRenderer.material.color = Color.gray;
			}
		}
	}
	void btn_repairOnPointerDown() {
		// _canRepair is set by EnableMedkit and cleared by DisableMedkit, so a repair is only
		// allowed after EnableMedkit has been called.
		if(_medkitEnabled && _availableMedkit > 0 && _canRepair == true) {
			// Same pattern as the pulse, with the additional `_canRepair` gate.
			if (ZombieStore.instance.Take (ZombieStore.instance.FindProduct ("repairKit"), 1.0f)) {
				_availableMedkit = (int)Market.Store.Current.FindProduct ("repairKit").Quantity;
				_medkitEnabled = false;
				medkitTimerRenderer.material.SetFloat ("_Cutoff", 1.0f);
				_medkitTimer = _medkitRegenTime;
				_playerCar.ApplyRepairKit ();
				Game.instance.medkitsUsed ++;
			}
		}
	}

	void aim_hudOnPointerDown(PointerEventArgs args) {
		if(this.fireEnabled) {
			// Maps the touch x to -1..1 across the collider: the centre gives 0 and either edge
			// gives plus or minus 1. The touch is on the screen, the collider in the GUI camera's world.
			float touchX = GuiManager.instance.guiCamera.ScreenToWorldPoint(args.position).x;
			_aimAngle = (touchX - args.gameObject.GetComponent<Collider>().bounds.center.x) / ((args.gameObject.GetComponent<Collider>().bounds.size.x) * 0.5f);
			// An aim value of ±1 turns the aim marker ∓55 degrees. A touch three quarters of the
			// way across gives 0.5, which is -27.5 degrees.
			_aimTransform.localRotation = Quaternion.Euler (0, 0, -(_aimAngle * 55));
			_playerCar.weapon.SetAim (_aimAngle);
			_playerCar.weapon.SetFirePressed (true);
		}
	}

	void aim_hudOnPointerHold(DragEventArgs args) {
		if(this.fireEnabled) {
			// Same mapping as on pointer down, except that `args.position.x` is used as it is,
			// with no ScreenToWorldPoint step.
			_aimAngle = (args.position.x - args.gameObject.GetComponent<Collider>().bounds.center.x) / ((args.gameObject.GetComponent<Collider>().bounds.size.x) * 0.5f);
			_aimTransform.localRotation = Quaternion.Euler (0, 0, -(_aimAngle * 55));
			_playerCar.weapon.SetAim (_aimAngle);
		}
	}

	void aim_hudOnPointerUp() {
		if(this.fireEnabled) {
			_playerCar.weapon.SetFirePressed (false);
		}
	}


	/// <summary>
	/// Pausing sets the Pause game state, pauses the FPS meter and stops the mission or endless
	/// analytics according to the game mode.
	/// </summary>
	void btn_pauseOnClick() {
		if(this.pauseEnabled) {
        	AudioController.instance.PlayButtonSound ();
        	Game.instance.SetGameState(eGameState.Pause);
        	AnalyticsController.instance.PauseFPSMeter ();

			if(GuiManager.instance.GetGameMode() == (int)eGameMode.Mission) {
	        	AnalyticsController.instance.StopMissionPlay();
			} else {
	        	AnalyticsController.instance.StopEndlessPlay();
	        }
        }
	}


	public int GetAvailablePulses() {
		return _availablePulses;
	}

	public int GetAvailableMedkits() {
		return _availableMedkit;
	}

	public void RestartAmmoBar() {
		_actualAmmo = Game.instance.playerCar.weapon.CurrentAmmo;
		_maxAmmo = Game.instance.playerCar.weapon.MaxAmmo;
		ammoBarRenderer.material.SetFloat ("_OffsetX", 1);
	}

	/// <summary>
	/// `_OffsetX` is 1 - ammo/max, so 30 of 40 rounds gives 0.25 and an empty magazine gives 1.
	/// </summary>
	void LateUpdate() {
		_actualAmmo = Game.instance.playerCar.weapon.CurrentAmmo;

		if (Game.instance.playerCar.weapon.IsReloading) {
			// The `_reloading` flag makes the coroutine start once per reload rather than every
			// frame; any earlier run is stopped first.
			if (!_reloading) {
				_reloading = true;
				ammoBarRenderer.material.SetFloat ("_OffsetX", 1);
				if (ReloadCoroutine != null)
					StopCoroutine (ReloadCoroutine);
				var duration = Game.instance.playerCar.weapon.ReloadTime;
				ReloadCoroutine = StartCoroutine (ReloadBarCorroutine (duration));
			}
		} else {
			ammoBarRenderer.material.SetFloat ("_OffsetX", 1 - ((float)_actualAmmo / _maxAmmo));
		}

	}

	Coroutine ReloadCoroutine;
	/// <summary>
	/// Slides `_OffsetX` from 1 down towards 0 over the given duration; with a duration of 2, the
	/// value is 0.75 after 0.5 seconds. It then clears `_reloading` so that LateUpdate can start
	/// the next reload.
	/// </summary>
	public IEnumerator ReloadBarCorroutine(float duration)
	{
		float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed/duration;
			float damper = 1f - percentComplete;
			ammoBarRenderer.material.SetFloat ("_OffsetX", damper);
            yield return null;
        }
		_reloading = false;
	}

	/// <summary>
	/// Enables repair and whitens the icon; the renderer null check keeps this callable when none
	/// is assigned.
	/// </summary>
	public void EnableMedkit () {
		_canRepair = true;
		if(medkitRenderer != null) {
			medkitRenderer.material.color = Color.white;
		}
	}

	public void DisableMedkit () {
		_canRepair = false;
		if(medkitRenderer != null) {
			medkitRenderer.material.color = Color.gray;
		}
	}

	/// <summary>
	/// SetGuiActive hides these each time the HUD is shown.
	/// </summary>
	public Animation bloodDownLeft;
	public Animation bloodUpLeft;
	public Animation bloodDownRight;
	public Animation bloodUpRight;
}
