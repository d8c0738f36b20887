/*
 * Central run controller that tracks score, distance, kills and combo, moves play through
 * eGameState values, and saves totals and achievement progress when a run ends. SetGameState is
 * the single path for state changes. It calls UpdateGameState for scene work such as resets and
 * spawning, then UpdateAudio, stores the new state, and finally calls either ChangeInterface to
 * switch GUI screens or UpdateTimeScale directly. LateUpdate gathers per-frame stats while in Play
 * and advances the transient Resume and Begin states. The static instance and the lazy car, level
 * and camera getters fall back to FindObjectOfType whenever their cached field is empty or
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// States a run moves through. Each switch in this class reacts only to the cases it names, and
/// Resume never lasts: LateUpdate replaces it with Play on the next late update.
/// </summary>
public enum eGameState
{
	MainMenu,
	Begin,
	Play,
	Pause,
	Resume,
	Win,
	End,
    MissionBrief,
    Options

}



/// <summary>
/// Awake registers the component as an IxviRo listener and OnDestroy removes it, so the listener
/// callbacks at the bottom of the class can only be reached between those two calls.
/// </summary>
public class Game : MonoBehaviour, IBXListener
{
	/// <summary>
	/// Backing field for playerCar. SpawnPlayerCar and ChangeCar overwrite it, and the getter
	/// searches the scene again once Unity reports it destroyed.
	/// </summary>
	CarController		_playerCar;
	/// <summary>
	/// Level module for the current run. SpawnObstacleSpawner sets it when it instantiates a
	/// non-endless spawner prefab, and Init destroys it before the next run.
	/// </summary>
	LevelModuleController 	_levelConfig;

	/// <summary>
	/// Used only when SpawnObstacleSpawner receives spawner index 1. Its coroutine runs on this
	/// component, which is why StopCoroutine here is able to end it.
	/// </summary>
	[SerializeField]
	EndlessLevelModuleController endlessLevelController;
	/// <summary>
	/// Handle to the running endless spawn coroutine. It is stopped at the start of each
	/// SpawnObstacleSpawner call, so a new spawner does not run alongside the previous endless one.
	/// </summary>
	Coroutine endlessSpawnCoroutine;
	CameraController	_cameraController;


	[SerializeField]
    public AnimationCurve              speedCurve;

	/// <summary>
	/// Score per unit of speedometer distance, applied in UpdateInGamePlayerCarData. For example, 2
	/// points per unit and 15 units in one frame add 30 to _score.
	/// </summary>
	[SerializeField]
	float _pointsPerDistance;
	[SerializeField]
	float _pointsPerCheckpoint;
	/// <summary>
	/// Conversion rate used in SavePlayerGameInfo: cash given is TotalScore times this value, so
	/// 12000 points at 0.1 give 1200 cash.
	/// </summary>
	[SerializeField]
	float _moneyPerPoint;

	[SerializeField]
	float _anchoRoad;

	/// <summary>
	/// Current state. SetGameState writes it only after UpdateGameState and UpdateAudio have run,
	/// so those two methods still see the previous state here.
	/// </summary>
	[SerializeField]
	eGameState _gameState;

    /// <summary>
    /// Distance gathered since the last flush to Configuration's total meters. It drops to 0
    /// whenever a total-meters tier is crossed mid-run, and whatever is left at the end is added in
    /// SavePlayerGameInfo.
    /// </summary>
    [SerializeField]
    float _checkMeters;
  
    /// <summary>
    /// Kills since the last flush to Configuration's total kills. Each Play frame it grows by
    /// _kills minus _lastKills.
    /// </summary>
    int _checkIncrementalKills;
    /// <summary>
    /// Value of _kills on the previous Play frame, so that the difference counts only new kills.
    /// </summary>
    int _lastKills;
    /// <summary>
    /// Last CarCrashes tally already reported. A change in the tally sends one increment to the
    /// car-crash achievement.
    /// </summary>
    int _startCrashes;

    /// <summary>
    /// Kill score kept apart from _score and joined to it only in TotalScore. Within this class
    /// only the killScore setter and Init change it.
    /// </summary>
    float _killScore;
	/// <summary>
	/// Distance points plus combo bonuses, where ResetComboValue adds 50 per kill in a combo of
	/// five or more.
	/// </summary>
	[SerializeField]
	float _score;
	/// <summary>
	/// Sum of speedometer.Distance over the Play frames of this run. Init sets it back to 0.
	/// </summary>
	[SerializeField]
	float _distance;
	/// <summary>
	/// Kills in this run, changed through the kills property and cleared by Init.
	/// </summary>
	[SerializeField]
	int _kills;

	int _checkpointCount;
	/// <summary>
	/// Revive counters for the run: reviveTimes counts every Revive call, while cashRevives and
	/// rewardedRevives split them by method. Init zeroes all three.
	/// </summary>
	int _reviveTimes;
	int _rewardedRevives;
    int _cashRevives;

	/// <summary>
	/// Usage counters cleared by Init and otherwise changed only through their properties.
	/// </summary>
	int _pulsesUsed;
	int _medkitsUsed;

	/// <summary>
	/// Per-run tallies indexed by (int)AchievementType. Awake rebuilds 34 entries unless _debugMode
	/// is set, and Init zeroes their quantities at each run.
	/// </summary>
	[SerializeField]
	Achievement[] _achievements;

    /// <summary>
    /// Mission index, which Begin turns into spawner index _currentLevel + 1. Levels 0 and
    /// GetSpawnerCount() - 2 are special: LateUpdate moves both from Begin to Play without a
    /// mission brief.
    /// </summary>
    [SerializeField]
    int _currentLevel;
    /// <summary>
    /// Kills in the current combo chain. ResetComboValue clears it after a delay that shrinks as
    /// the chain grows.
    /// </summary>
    [SerializeField]
    int _comboValue;
    [SerializeField]
    float _lastKillTime;
    /// <summary>
    /// When true, Awake skips achievement and revive-price setup, and Start and LateUpdate return
    /// immediately, so the state machine never starts on its own.
    /// </summary>
    [SerializeField]
    public bool _debugMode;

    /// <summary>
    /// Current cash price of a revive. Each cash revive multiplies it, and ResetReviveCost restores
    /// the initial value.
    /// </summary>
    public float _reviveCost = 5000;
    /// <summary>
    /// Overwritten in Awake with ContinuesManager's revive cost, so this initializer only holds in
    /// debug mode.
    /// </summary>
    private int _reviveInitialCost = 5000;
    /// <summary>
    /// Factor applied after each cash revive. With 5000 and 2 the price runs 5000, 10000, 20000.
    /// </summary>
    private float _reviveCostMultiplier = 2;




    /// <summary>
    /// Static cache behind the instance property. Being public, it can also be assigned directly.
    /// </summary>
    public static  Game       _instance ;

    /// <summary>
    /// When set, Revive applies DoubleArmor and DoubleAmmo respectively to the respawned car. Awake
    /// clears both flags.
    /// </summary>
    public bool         _doubleHealth;
    public bool         _doubleAmmo;
    public bool         _CaseB;
    public bool _nightTime;

    public int consecutiveDays = 0;

  
    
    /// <summary>
    /// Car position recorded when the state becomes End. Revive reuses only its z.
    /// </summary>
    private Vector3 lastPosition = new Vector3();

    /// <summary>
    /// Seconds spent in Play across all runs. Start loads it from PlayerPrefs, Update grows it, and
    /// End and OnDestroy write it back.
    /// </summary>
    private float _endlessSeconds;

    private float elapsedTimeSinceCall;

    /// <summary>
    /// Filled in ChangeInterface on End. The Revive screen is shown if either this flag or
    /// _enoughCash is true.
    /// </summary>
    public bool _adAvailable = false;
    public bool _enoughCash = false;


    /// <summary>
    /// Lazy getter. Unity's bool test on an Object is false for a destroyed one, so after the car
    /// is destroyed the next read searches the scene again. The setter lets SpawnPlayerCar and
    /// ChangeCar store a new car.
    /// </summary>
    public CarController playerCar
	{
        get
        {
            if (!_playerCar)
			{
				_playerCar = FindObjectOfType<CarController>();
			}

			return _playerCar;
        }
        set => _playerCar = value;
    }

    /// <summary>
    /// Same lazy FindObjectOfType pattern. Revive and SpawnObstacleSpawner read max speed through
    /// it, so it may trigger a scene search when _levelConfig is empty.
    /// </summary>
    public LevelModuleController levelController
	{
        get
        {
            if (!_levelConfig)
			{
				_levelConfig = FindObjectOfType<LevelModuleController>();
			}

			return _levelConfig;
        }
    }

    public CameraController cameraController
	{
        get
        {
            if (!_cameraController)
            {
				_cameraController = FindObjectOfType<CameraController>();
			}

			return _cameraController;
        }
    }

    public float pointsPerDistance
	{
        get => _pointsPerDistance;
        set => _pointsPerDistance = value;
    }

    public float pointsPerCheckpoint
	{
        get => _pointsPerCheckpoint;
        set => _pointsPerCheckpoint = value;
	}

	public float moneyPerPoint
	{
		get => _moneyPerPoint;
		set => _moneyPerPoint = value;
	}

    public float roadWidth
	{
        get => _anchoRoad;
        set => _anchoRoad = value;
    }

    public eGameState gameState
	{
        get => _gameState;
        set => _gameState = value;
    }

    public float killScore
	{
        get => _killScore;
        set => _killScore = value;
    }

    public float score
	{
        get => _score;
        set => _score = value;
    }

	/// <summary>
	/// Score used for the high score, the cash reward and the score achievements. For example,
	/// _score 8000 plus _killScore 2500 gives 10500.
	/// </summary>
	public float TotalScore
	{
    	get => _score + _killScore;    
	}

    public float distance
	{
        get => _distance;
        set => _distance = value;
    }

    public int kills
	{
        get => _kills;
        set => _kills = value;
    }

	public int checkpointCount
	{
		get => _checkpointCount;
		set => _checkpointCount = value;
	}

    public int reviveTimes
    {
        get => _reviveTimes;
        set => _reviveTimes = value;
    }

    public int rewardedRevives
    {
        get => _rewardedRevives;
        set => _rewardedRevives = value;
    }

    public int cashRevives
    {
        get => _cashRevives;
        set => _cashRevives = value;
    }

    public int pulsesUsed
    {
        get => _pulsesUsed;
        set => _pulsesUsed = value;
    }

    public int medkitsUsed
    {
        get => _medkitsUsed;
        set => _medkitsUsed = value;
    }

    public Achievement[] achievements
	{
        get => _achievements;
        set => _achievements = value;
    }

    /// <summary>
    /// Negative values clamp to 0. So Start's GetSpawnerCount() - 2 becomes level 0 when fewer than
    /// two spawners exist: with one spawner, -1 is stored as 0.
    /// </summary>
    public int currentLevel
	{
		get => _currentLevel;
		set
        {
            if (value >= 0)
            {
                _currentLevel = value;
            }
            else
            {
                _currentLevel = 0;
            }
        }
    }

    public int comboValue
	{
        get => _comboValue;
    }

    /// <summary>
    /// Static accessor that finds the scene's Game on first use, or again after the cached one is
    /// destroyed.
    /// </summary>
    public  static Game instance
    {
       get
       {
           if (!_instance)
           {
               _instance = FindObjectOfType<Game>();
           }

           return _instance;
       }
    }

    /// <summary>
    /// Listener registration comes before the debug check, so even a debug instance is registered
    /// and OnDestroy's removal has something to remove.
    /// </summary>
    private void Awake()
    {
        IxviRo.GetInstance().AddListener(this);

        if (_debugMode == true)
            return;
        // This replaces any serialized array. Each slot's type is its own index cast to
        // AchievementType, which the (int)AchievementType indexing elsewhere relies on.
        _achievements = new Achievement[34];

        for (int i = 0; i < _achievements.Length; i++)
        {
            _achievements[i].type = (AchievementType)i;
            _achievements[i].quantity = 0;
        }

        _doubleHealth = false;
        _doubleAmmo = false;

        // Revive price and multiplier come from ContinuesManager, so the field initializers are
        // overridden outside debug mode.
        _reviveInitialCost = ContinuesManager.Instance.GetReviveCost();
        _reviveCost = _reviveInitialCost;
        _reviveCostMultiplier = ContinuesManager.Instance.GetReviveMultiplier();
    }

    /// <summary>
    /// Swaps the tracked car without spawning one and retargets the camera to follow the new
    /// transform.
    /// </summary>
    public void ChangeCar(CarController newCar)
    {
        playerCar = newCar;
        cameraController.SetTarget(newCar.transform);
    }

    /// <summary>
    /// Persists the Play-seconds total so the next session's Start can load it, then unregisters
    /// from IxviRo.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetFloat("endlessSeconds", _endlessSeconds);
        IxviRo.GetInstance().RemoveListener(this);
    }

    void SetCaseB()
    {

    }

    /// <summary>
    /// Picks the first state. Without _caseB it goes to MainMenu. With _caseB and GetTutorialShown
    /// true it goes to MainMenu but opens ModeSelection. Otherwise it enters Begin on level
    /// GetSpawnerCount() - 2.
    /// </summary>
    private void Start()
    {

        if (_debugMode == true)
            return;

        // Two road slots: index 0 is the older piece and index 1 the newest one.
        currentRoads = new GameObject[2];
        _cameraController = FindObjectOfType<CameraController>();

        if (!GuiManager.instance._caseB)
            {
            // Forcing End first lets UpdateGameState's MainMenu branch run, because that branch is
            // skipped when the stored state is already MainMenu or Options. Init therefore spawns
            // the car and spawner 0. changeUI is false, so the main menu screen only opens if the
            // login has already been shown.
            _gameState = eGameState.End;
            SetGameState(eGameState.MainMenu, false);
            if(GuiManager.instance._loginShown)
                GuiManager.instance.ChangeGUI(GUIType.MainMenu,UpdateTimeScale);
        }
        else if(Configuration.Instance.GetTutorialShown())
        {
            _gameState = eGameState.End;
            SetGameState(eGameState.MainMenu, false);
            // ModeSelection opens instead of MainMenu, because the SetGameState call above did not
            // touch the GUI.
            GuiManager.instance.ChangeGUI(GUIType.ModeSelection,UpdateTimeScale);
        }
        else
        {
            // Begin builds spawner currentLevel + 1, and because the level equals
            // GetSpawnerCount() - 2, LateUpdate moves it to Play on the next frame.
            currentLevel = PrefabsList.instance.GetSpawnerCount() - 2;
            SetGameState(eGameState.Begin, false);
        }

		SetMusic(true);
		GuiManager.instance.LimitHUD(true, true, true, true);
		cameraController.ChangeCamera(0);
        // Loaded here, after the initial state change; Update adds to it only while in Play.
        _endlessSeconds = PlayerPrefs.GetFloat("endlessSeconds", 0);
    }

    /// <summary>
    /// Per-frame driver. Play gathers stats, and Resume becomes Play with the HUD screen. Begin
    /// becomes Play at once only for level 0 or GetSpawnerCount() - 2; other levels stay in Begin
    /// until SetGameState is called elsewhere.
    /// </summary>
    void LateUpdate()
    {
        if (_debugMode == true)
            return;

        if (_gameState == eGameState.Play)
        {
            UpdateInGamePlayerCarData();
        }
        else if (_gameState == eGameState.Resume)
        {
            SetGameState(eGameState.Play);
        }
        else if(_gameState == eGameState.Begin)
        {
            if (_currentLevel == 0 || _currentLevel == PrefabsList.instance.GetSpawnerCount() - 2)
            {
                SetGameState(eGameState.Play);
            }
        }
    }

    /// <summary>
    /// Respawns the car where the last one died and clears nearby hazards. It then counts the
    /// revive, restores level speed and the doubling boosts, and enters Play without switching the
    /// GUI.
    /// </summary>
    public void Revive(ReviveMethod reviveMethod)
    {
        SpawnPlayerCar();
        cameraController.StopAllCoroutines();
        cameraController.SetTarget(playerCar.transform);
        // Only z is taken from lastPosition; x and y are fixed values.
        playerCar.transform.position = new Vector3(0, 0.5f, lastPosition.z);

        // Searches a 50-unit radius around the respawn point, using the integer as OverlapSphere's
        // layer mask. Obstacles get a Disable message and enemies a Reset message;
        // DontRequireReceiver skips objects that lack the method without raising an error.
        Collider[] colliderArray = Physics.OverlapSphere(playerCar.transform.position, 50f, 104448);

        for (int i = 0; i < colliderArray.Length; i++)
        {
            if (colliderArray[i].tag == "Obstacle")
            {
                colliderArray[i].SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
            }
            else if (colliderArray[i].tag == "Enemy")
            {
                colliderArray[i].SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
            }
        }

        reviveTimes++;

        // Only a cash revive raises the price for the next one; a rewarded-ad revive is just
        // counted.
        switch (reviveMethod)
        {
            case ReviveMethod.Cash:
                IncrementReviveCost();
                cashRevives++;
                break;
            case ReviveMethod.RewardedAd:
                rewardedRevives++;
                break;
        }


        // The respawned car gets the current level's max speed again.
        playerCar.maxSpeed = levelController.maxSpeed;

        if (_doubleAmmo)
            _playerCar.DoubleAmmo();

        if (_doubleHealth)
            _playerCar.DoubleArmor();

        // Passing changeUI as false means no screen change happens here; UpdateTimeScale sets
        // timeScale to 1 because the state is Play.
        SetGameState(eGameState.Play, false);
        AnalyticsController.instance.ResumeFPSMeter();
    }

    /// <summary>
    /// Resets the scene for a new run. It destroys the old level module, returns pooled enemies,
    /// obstacles and ragdolls, clears effects and zeroes every run counter, then spawns a fresh
    /// car. UpdateGameState calls it before SpawnObstacleSpawner, which places the spawner relative
    /// to the new car.
    /// </summary>
    public void Init()
	{
		if (_levelConfig != null)
		{
			// Coroutines are stopped first because Destroy only takes effect at the end of the
			// frame, and the module would keep running until then.
			_levelConfig.StopAllCoroutines();
			Destroy(_levelConfig.gameObject);
		}
			
		DestroyObstacles();
		DestroyZombies();
		DestroyRagdolls();
		VFXController.instance.Clear();

		// Only quantities reset; the type values assigned in Awake stay.
		for (int i = 0; i < _achievements.Length; i++)
		{
			_achievements[i].quantity = 0;
		}

		_score = 0;
		_distance = 0;
		_kills = 0;
		_killScore = 0;
		_checkpointCount = 0;
		_lastKillTime = -1;
		_comboValue = 0;
        _checkMeters = 0;
        _checkIncrementalKills = 0;
        _lastKills = 0;
        _startCrashes = 0;

        _reviveTimes = 0;
        _rewardedRevives = 0;
        _cashRevives = 0;
        _pulsesUsed = 0;
        _medkitsUsed = 0;

        SpawnPlayerCar();
        cameraController.StopAllCoroutines();
        cameraController.SetTarget(playerCar.transform);

        // Drops a pending combo reset from the previous run, so no combo bonus is added to the new
        // run's score.
        CancelInvoke("ResetComboValue");
    }

    /// <summary>
    /// Extends the combo and reschedules ResetComboValue. Kills on level GetSpawnerCount() - 2 do
    /// not build a combo.
    /// </summary>
    public void OnZombieKill()
    {
        if(_currentLevel != PrefabsList.instance.GetSpawnerCount()- 2)
        {
            CancelInvoke("ResetComboValue");
            _comboValue++;
            // From a combo of 18 upward, every further kill also increments the combo event by
            // one.
            if(comboValue >= 18)
            {
                ZombieGooglePlayGames.Instance.IncrementEvent("EVENT_ID_COMBO", 1);
            }
            // The wait shrinks as the combo grows: combos up to 5 wait 2.75 s, 6 to 10 wait 2 s,
            // 11 to 30 wait 1.25 s, and above 30 wait 0.8 s. For example, the 12th kill schedules
            // the reset 1.25 s later. Invoke counts scaled time, so timeScale 0 holds the combo
            // open.
            float delay = comboValue > 5 ? (comboValue > 10 ?  (comboValue > 30 ? 0.8f : 1.25f) : 2f): 2.75f;
            Invoke("ResetComboValue", delay);
        }
    }

    /// <summary>
    /// Ends the combo. A chain of 5 or more plays a sound, shows two floating texts above the car
    /// and adds 50 points per kill to _score, so a combo of 8 adds 400. Shorter chains are just
    /// cleared.
    /// </summary>
    public void ResetComboValue()
    {
        // Cancels any pending invoke, so a direct call is not followed by a second scheduled
        // reset.
        CancelInvoke("ResetComboValue");

        if (_comboValue >= 5)
        {
            AudioController.instance.PlayComboFinishSound();
            VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + _comboValue.ToString("n0", Configuration.Instance.currentCulture) + "!", 1.5f, playerCar.transform.position + Vector3.up * 4.75f, Common.redColor, 2f);
            VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 /> " + (_comboValue * 50).ToString("n0", Configuration.Instance.currentCulture), 1f, playerCar.transform.position + Vector3.up * 4.0f, Common.greenColor, 2f);

            _score += (_comboValue * 50);
        }

        _comboValue = 0;
    }

    /// <summary>
    /// Returns enemies to their pool by clearing PoolObject.IsActive instead of destroying them.
    /// Objects without a PoolObject are left as they are.
    /// </summary>
    void DestroyZombies()
    {
        GameObject[] zombieObjects = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject gO in zombieObjects)
        {
            PoolObject poolObject = gO.GetComponent<PoolObject>();

            if (poolObject != null)
            {
                poolObject.IsActive = false;
            }
        }
    }

    /// <summary>
    /// Same pool deactivation, applied to objects tagged Obstacle.
    /// </summary>
    void DestroyObstacles()
    {
        GameObject[] obstacleObjects = GameObject.FindGameObjectsWithTag("Obstacle");
        foreach (GameObject gO in obstacleObjects)
        {
            PoolObject poolObject = gO.GetComponent<PoolObject>();

            if (poolObject != null)
            {
                poolObject.IsActive = false;
            }
        }
    }

    /// <summary>
    /// Unlike the other clean-up methods, collectables are destroyed outright instead of being
    /// returned to a pool.
    /// </summary>
    void DestroyCollectables()
    {
        GameObject[] collectableObjects = GameObject.FindGameObjectsWithTag("Collectable");
        foreach (GameObject gO in collectableObjects)
        {
            Destroy(gO);
        }
    }

    /// <summary>
    /// Same pool deactivation for ragdolls, skipping objects that have no PoolObject.
    /// </summary>
    void DestroyRagdolls()
    {
        GameObject[] ragdollObjects = GameObject.FindGameObjectsWithTag("Ragdoll");
        foreach (GameObject gO in ragdollObjects)
        {
            PoolObject poolObject = gO.GetComponent<PoolObject>();
            if(poolObject != null)
            poolObject.IsActive = false;
        }
    }

    /// <summary>
    /// Allocated in Start; InitializeRoads and SpawnRoad rotate road pieces through its two slots.
    /// </summary>
    protected GameObject[] currentRoads;

    /// <summary>
    /// Puts the newest road piece at the origin, drawing a random environment from GlobalPool if
    /// slot 1 is empty, and returns the older piece in slot 0 to the pool.
    /// </summary>
    protected virtual void InitializeRoads()
    {
        if(currentRoads[1] == null)
            currentRoads[1] = GlobalPool.instance.GetElement(levelController.enviromentList[UnityEngine.Random.Range(0, levelController.enviromentList.Length)], Vector3.zero, Quaternion.identity);
        else
            currentRoads[1].transform.position = Vector3.zero;


        if (currentRoads[0] != null)
            currentRoads[0].GetComponent<PoolObject>().IsActive = false;
    }


    /// <summary>
    /// Advances the road chain. The older piece goes back to the pool, the front piece becomes the
    /// back one, and a random new piece is placed 400 units ahead of it, so a front piece at z 800
    /// yields a new one at z 1200. Slot 1 must already hold a piece.
    /// </summary>
    public void SpawnRoad()
    {
        if(currentRoads[0] != null)
            currentRoads[0].GetComponent<PoolObject>().IsActive = false;

        currentRoads[0] = currentRoads[1];
        currentRoads[1] = GlobalPool.instance.GetElement(_levelConfig.enviromentList[UnityEngine.Random.Range(0, _levelConfig.enviromentList.Length)], currentRoads[0].transform.position + Vector3.forward * 400, Quaternion.identity);
    }

    /// <summary>
    /// Starts level content at z. Index 1 runs the endless controller's coroutine; any other index
    /// instantiates that spawner prefab, adopts its LevelModuleController and copies its max speed
    /// to the car. Roads are reset in both cases. Begin on level 0 passes 1 and so takes the
    /// endless path, while MainMenu passes 0.
    /// </summary>
    void SpawnObstacleSpawner(float z, int spawnerIndex)
    {
        if(endlessSpawnCoroutine != null)
        {
            StopCoroutine(endlessSpawnCoroutine);
        }

        if (spawnerIndex != 1)
        {
            GameObject levelObject = Instantiate(PrefabsList.instance.GetSpawners()[spawnerIndex], new Vector3(0, 0, z), new Quaternion(0, 0, 0, 0));
            _levelConfig = levelObject.GetComponent<LevelModuleController>();
            playerCar.maxSpeed = levelController.maxSpeed;
        }
        else
        {
            endlessSpawnCoroutine = StartCoroutine(endlessLevelController.SpawnLevelsCoroutine(new Vector3(0, 0, z)));
        }

        InitializeRoads();
    }

    /// <summary>
    /// Replaces the car with the configured type, falling back to CarF150 when the store reports
    /// the chosen car as not bought. It spawns again if the loaded weapon is not bought. Each new
    /// car starts at x 0, y 0.3, z 50, with one extra downward unit added to its velocity.
    /// </summary>
    void SpawnPlayerCar()
    {
        // The old car is destroyed first; the playerCar getter's bool test decides whether one
        // exists.
        if (this.playerCar)
            Destroy(this.playerCar.gameObject);


        GameObject player = PrefabsList.instance.getPlayerCar(Configuration.Instance.getPlayerCarType());

        CarProduct carProduct = Market.Store.Current.FindProduct(Configuration.Instance.getPlayerCarType().ToString()) as CarProduct;

        if (!carProduct.IsBought())
        {
            player = PrefabsList.instance.getPlayerCar(ePlayerCarType.CarF150);
            // The fallback type is also saved, so later spawns pick it directly.
            Configuration.Instance.setPlayerCarType(ePlayerCarType.CarF150);
        }

        GameObject playerCar = Instantiate(player, new Vector3(0.0f, 0.3f, 50.0f), new Quaternion(0, 0, 0, 0));

        this.playerCar = playerCar.GetComponent<CarController>();
        playerCar.GetComponent<Rigidbody>().velocity = playerCar.GetComponent<Rigidbody>().velocity + Vector3.down;

        // LoadWeapon has to run before _playerCar.weapon is read for the store check below.
        this.playerCar.LoadWeapon();


        WeaponProduct weaponProduct = Market.Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;

        // Weapon index 0 is stored before the car is rebuilt from the same prefab.
        if (!weaponProduct.IsBought())
        {
            Configuration.Instance.SetWeaponIndex(0);
            Destroy(this.playerCar.gameObject);

            playerCar = Instantiate(player, new Vector3(0.0f, 0.3f, 50.0f), new Quaternion(0, 0, 0, 0));
            this.playerCar = playerCar.GetComponent<CarController>();
            playerCar.GetComponent<Rigidbody>().velocity = playerCar.GetComponent<Rigidbody>().velocity + Vector3.down;
        }
    }


    /// <summary>
    /// Shorthand for a state change that also switches the GUI.
    /// </summary>
    public void SetGameState(eGameState pState)
    {

        SetGameState(pState, true);
    }

    /// <summary>
    /// Order matters here. UpdateGameState and UpdateAudio run while _gameState still holds the old
    /// state, which the MainMenu branch compares against. The new state is stored only afterwards,
    /// and then either ChangeInterface switches screens or UpdateTimeScale is applied directly.
    /// </summary>
    public void SetGameState(eGameState pState, bool changeUI)
	{        
        // Every state change resets the camera viewport to the full screen.
        cameraController.GetComponent<Camera>().rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

        UpdateGameState(pState);
		UpdateAudio(pState);

        // Win saves results here. End saves them in ChangeInterface, and only when no revive is
        // offered.
        if (pState == eGameState.Win)
            SavePlayerGameInfo();

        // Recorded before the screen changes, so that a later Revive can reuse this z.
        if (pState == eGameState.End)
            lastPosition = playerCar.transform.position;


        _gameState = pState;

        if (changeUI == true)
        {
            ChangeInterface(pState);
        }
        else
        {
            UpdateTimeScale(pState);
        }
    }


    /// <summary>
    /// Defaults the car volume to 0.5, then adjusts per state. Begin raises it to full and starts
    /// game music, MainMenu starts menu music, and Pause, Win, End, MissionBrief and Options mute
    /// the car. Play and Resume keep 0.5.
    /// </summary>
    void UpdateAudio(eGameState pState)
    {
        if(playerCar)
            playerCar.audioVolume = 0.5f;
        
        switch (pState)
        {
            case eGameState.MainMenu:
                AudioController.instance.PlayMenuMusic();
                break;

            case eGameState.Begin:
                if (playerCar)
                    playerCar.audioVolume = 1f;

                AudioController.instance.PlayGameMusic();

                break;

            case eGameState.Pause:
                if (playerCar)
                    playerCar.audioVolume = 0.0f;
                break;

            case eGameState.Win:
                if (playerCar)
                    playerCar.audioVolume = 0;
                break;

            case eGameState.End:
                if (playerCar)
                    playerCar.audioVolume = 0;
                break;
            case eGameState.MissionBrief:
                if (playerCar)
                    playerCar.audioVolume = 0;
                break;
            case eGameState.Options:
                if (playerCar)
                    playerCar.audioVolume = 0;
                break;
        }
    }







    /// <summary>
    /// Freezes time only for Pause, with timeScale 0; every other state sets it to 1.
    /// </summary>
    public void UpdateTimeScale(eGameState pState)
    {
        if (pState == eGameState.Pause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Same rule applied to the stored _gameState, usable as a parameterless callback.
    /// </summary>
    public void UpdateTimeScale()
    {
        if (_gameState == eGameState.Pause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then invokes the named method after delay times the current
    /// timeScale; with timeScale 0 the delay becomes 0.
    /// </summary>
    IEnumerator CallMethodNextFrame(string methodName, float delay)
    {
        yield return new WaitForEndOfFrame();
        Invoke(methodName, delay * Time.timeScale);
    }

    void UpdateGameState(eGameState pState)
	{

        switch (pState)
        {
            case eGameState.MainMenu:
                // Skipped when coming from MainMenu or Options, so leaving Options does not
                // rebuild the scene. Otherwise Init spawns a car, spawner 0 is placed 10 units
                // ahead of it, and the car is released.
                if (_gameState != eGameState.MainMenu && _gameState != eGameState.Options)
                {
                    Init();
                    cameraController.ChangeCamera(0);
                    SpawnObstacleSpawner(playerCar.transform.position.z + 10, 0);
                    playerCar.Stopped = false;
                }
                
                break;
            
            // Marks the car as crashed and writes the Play-seconds total at once.
            case eGameState.End:
                playerCar.isCrashed = true;
                PlayerPrefs.SetFloat("endlessSeconds", _endlessSeconds);
                break;

            case eGameState.Win:
                playerCar.isCrashed = true;
                break;

            // Rebuilds the run and places spawner _currentLevel + 1 ten units ahead of the new
            // car. The car is held with Stopped until Play releases it; camera 1 is used here and
            // camera 0 for the menu.
            case eGameState.Begin:
                Init();
                cameraController.ChangeCamera(1);
                SpawnObstacleSpawner(playerCar.transform.position.z + 10, _currentLevel + 1);
                playerCar.Stopped = true;
                break;
            case eGameState.Play:
                playerCar.Stopped = false;

                // Screen analytics are sent only for the Mission and Endless modes.
                if (GuiManager.instance.GetGameMode() == (int)eGameMode.Mission)
                {
                    AnalyticsController.instance.SendScreen("MissionGameplay");
                }
                else if (GuiManager.instance.GetGameMode() == (int)eGameMode.Endless)
                {
                    AnalyticsController.instance.SendScreen("EndlessGameplay");
                }
                break;
            case eGameState.Pause:
                break;
            case eGameState.Resume:
                break;
            case eGameState.Options:
                break;
        }
    }




    /// <summary>
    /// Reports whether a daily gift is due. It is disabled unless CanShowDailyGift is nonzero. The
    /// first call stores the current time and returns true; later calls need at least 22 hours
    /// since the stored time, which is then reset to now.
    /// </summary>
    public bool CheckForDailyGift()
    {
        if (PlayerPrefs.GetInt("CanShowDailyGift", 0) == 0)
            return false;

        if (PlayerPrefs.GetInt("dailyGiftInitialized", 0) == 0)
        {
            PlayerPrefs.SetInt("dailyGiftInitialized", 1);
            PlayerPrefs.SetString("giftDayTime",DateTime.Now.ToBinary().ToString());
            return true;
        }

        // The time is stored as the string of DateTime.ToBinary and rebuilt from it here.
        long temp = Convert.ToInt64(PlayerPrefs.GetString("giftDayTime"));
        DateTime oldDate = DateTime.FromBinary(temp);
        DateTime newDate = DateTime.Now;
        TimeSpan difference = newDate-oldDate;




        if (difference.TotalHours >= 22)
        {
            PlayerPrefs.SetString("giftDayTime", DateTime.Now.ToBinary().ToString());
            // With reset cycle 0, any gap of 22 hours or more counts. With another value, a gap
            // over 48 hours also resets ConsecutiveDays to 1. For example, 30 hours returns true
            // and keeps the streak, while 60 hours returns true and resets it.
            int resetCicleType = IxviRo.GetInstance().GetIntProperty("DailyGiftResetCicle", 0);
            if (resetCicleType == 0)
            {
                return true;
            }
            else
            {
                if (difference.TotalHours <= 48)
                {
                    return true;
                }
                else
                {
                    PlayerPrefs.SetInt("ConsecutiveDays",1);
                    return true;
                }

            }
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Same scheme as the daily gift with a 12-hour gap, active only when OfferEnabled is 1. For
    /// example, after 11.5 hours it returns false and leaves the stored time unchanged; after 13
    /// hours it returns true and restamps.
    /// </summary>
    public bool CheckForOffer()
    {
        if (PlayerPrefs.GetInt("OfferEnabled", 0) == 1)
        {     
            if (PlayerPrefs.GetInt("OfferInitialized", 0) == 0)
            {
                PlayerPrefs.SetInt("OfferInitialized", 1);
                PlayerPrefs.SetString("OfferDayTime", DateTime.Now.ToBinary().ToString());
                return true;
            }

            long temp = Convert.ToInt64(PlayerPrefs.GetString("OfferDayTime"));
            DateTime oldDate = DateTime.FromBinary(temp);
            DateTime newDate = DateTime.Now;
            TimeSpan difference = newDate - oldDate;

            Debug.Log("Elapsed Time : " + (int)difference.TotalHours);

            if (difference.TotalHours >= 12)
            {
                PlayerPrefs.SetString("OfferDayTime", DateTime.Now.ToBinary().ToString());
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }


    /// <summary>
    /// Returns to the previous GUI screen, with UpdateTimeScale as the callback.
    /// </summary>
    public void BackFromBoosters()
    {
        GuiManager.instance.ChangeGUIBack(UpdateTimeScale);
    }



    /// <summary>
    /// The cost is truncated to an int before multiplying: 5000 times 2 gives 10000, and 7500.5
    /// times 1.5 gives 11250.
    /// </summary>
    public void IncrementReviveCost()
    {
        _reviveCost = (int)_reviveCost * _reviveCostMultiplier; 
    }

    public void ResetReviveCost()
    {
        _reviveCost = _reviveInitialCost;
    }

    /// <summary>
    /// Chooses the screen for the new state, passing UpdateTimeScale or a closure as the callback.
    /// Pause is the exception: it sets the time scale first and passes null.
    /// </summary>
    void ChangeInterface(eGameState pState)
    {
        Debug.Log(pState.ToString());
        switch (pState)
        {
            case eGameState.MainMenu:
                GuiManager.instance.ChangeGUI(GUIType.MainMenu,UpdateTimeScale);
                break;

            case eGameState.End:
                // On End, a revive is offered if a rewarded ad can be shown or the cash stock
                // covers _reviveCost. The game-over count in PlayerPrefs rises either way.
                _adAvailable = ContinuesManager.Instance.CheckForRewarded() && IxviRo.GetInstance().IsRewardedAdAvailableToShow();
                _enoughCash = ZombieStore.instance.FindCurrency("Cash").Stock >= _reviveCost;

                int deathCount = PlayerPrefs.GetInt("SPGameOverCount", 0);
                deathCount++;

                PlayerPrefs.SetInt("SPGameOverCount", deathCount);

                if (_adAvailable || _enoughCash)
                {
                    GuiManager.instance.ChangeGUI(GUIType.Revive,UpdateTimeScale);
                }
                else
                {
                    // With no revive offered, the run is final: results are saved and the revive
                    // price returns to its initial value before EndGame opens.
                    SavePlayerGameInfo();
                    ResetReviveCost();
                    GuiManager.instance.ChangeGUI(GUIType.EndGame, () => { GuiManager.instance.CallIxviRoDie(false, 0.5f);
                    });
                }
                break;

            case eGameState.Win:
                // The debrief callback restores the time scale and calls CallIxviRoDie with true,
                // whereas End passes false. The win count in PlayerPrefs also rises.
                GuiManager.instance.ChangeGUI(GUIType.MissionDebrief, ()=> { UpdateTimeScale(); GuiManager.instance.CallIxviRoDie(true, 0.5f);
                    });

                int winCount = PlayerPrefs.GetInt("SPWinCount", 0);
                winCount++;

                PlayerPrefs.SetInt("SPWinCount", winCount);
                break;

            case eGameState.Play:
                GuiManager.instance.ChangeGUI(GUIType.HUD,UpdateTimeScale);
                break;
            case eGameState.Begin:
                // Only levels strictly between 0 and GetSpawnerCount() - 2 show a mission brief;
                // the other two go straight to Play through LateUpdate.
                if (_currentLevel >0 && _currentLevel < PrefabsList.instance.GetSpawnerCount() - 2)
                {
                    GuiManager.instance.ChangeGUI(GUIType.MissionBrief, UpdateTimeScale);
                }
                break;
            case eGameState.Pause:
                UpdateTimeScale();
                GuiManager.instance.ChangeGUI(GUIType.Options, null);
                break;
            case eGameState.Resume:    
                GuiManager.instance.ChangeGUI(GUIType.HUD,UpdateTimeScale);
                break;
            case eGameState.Options:
                GuiManager.instance.ChangeGUI(GUIType.Options, UpdateTimeScale);
                break;
        }
    }


    public void SetMusic(bool pInGame)
	{
	}


    /// <summary>
    /// Commits the run: the high score, the lifetime totals from the still-unflushed
    /// _checkIncrementalKills and _checkMeters, and per-run maxima. It also sends a distance event
    /// in whole kilometres (3750 gives 3), gives TotalScore times moneyPerPoint as cash, then
    /// updates achievements.
    /// </summary>
    public void SavePlayerGameInfo()
    {
        Configuration.Instance.SetHighScore(TotalScore);
        Configuration.Instance.AddTotalKills(_checkIncrementalKills);
        Configuration.Instance.AddTotalMeters((int)_checkMeters);
        Configuration.Instance.SetMaxKills(_kills);
        Configuration.Instance.SetMaxMeters((int)_distance);

        int distanceKm = (int)Mathf.Floor(_distance / 1000);
        ZombieGooglePlayGames.Instance.IncrementEvent("EVENT_ID_DISTANCE_KM", distanceKm);

        // The store is saved only when Give reports success.
        if (ZombieStore.instance.Give("Cash", TotalScore * moneyPerPoint))
            ZombieStore.instance.Save();

        UpdateAchievements();
        Configuration.Instance.UpdateAchievementLevels();
    }

    /// <summary>
    /// Adds scaled frame time only while in Play, so menus and pauses do not count.
    /// </summary>
    void Update()
    {
        if(gameState == eGameState.Play)
            _endlessSeconds += Time.deltaTime;
    }

    /// <summary>
    /// Sends the unflushed meters, in hundreds (2350 gives 23), and the unflushed kills to all five
    /// total achievements. Then, only on level 0, it unlocks each distance, kill and score
    /// threshold this run reached; a distance of 5300 unlocks 1000, 2000 and 5000.
    /// </summary>
    private void UpdateAchievements()
    {
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_1", (int)(_checkMeters/100));
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_2", (int)(_checkMeters / 100));
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_3", (int)(_checkMeters / 100));
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_4", (int)(_checkMeters / 100));
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_5", (int)(_checkMeters / 100));

        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_1", _checkIncrementalKills);
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_2", _checkIncrementalKills);
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_3", _checkIncrementalKills);
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_4", _checkIncrementalKills);
        ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_5", _checkIncrementalKills);

        if (currentLevel == 0)
        {
            if (_distance >= 1000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_DISTANCE_1000");
            }
            if (_distance >= 2000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_DISTANCE_2000");
            }
            if (_distance >= 5000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_DISTANCE_5000");
            }
            if (_distance >= 7000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_DISTANCE_7000");
            }
            if (_distance >= 10000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_DISTANCE_10000");
            }

            if (_kills >= 25)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_KILLS_25");
            }
            if (_kills >= 50)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_KILLS_50");
            }
            if (_kills >= 100)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_KILLS_100");
            }
            if (_kills >= 250)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_KILLS_250");
            }
            if (_kills >= 500)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_KILLS_500");
            }

            if (TotalScore >= 10000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_SCORE_10000");
            }
            if (TotalScore >= 20000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_SCORE_20000");
            }
            if (TotalScore >= 30000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_SCORE_30000");
            }
            if (TotalScore >= 40000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_SCORE_40000");
            }
            if (TotalScore >= 50000)
            {
                ZombieGooglePlayGames.Instance.UnlockingAchievement("ACHIEVEMENT_ID_SCORE_50000");
            }
        }
    }
    /// <summary>
    /// Runs on each Play frame. It adds the speedometer's distance to _distance, _score and
    /// _checkMeters, keeps the best-value achievement slots as maxima, and flushes meters and kills
    /// to Configuration and the total achievements when a lifetime tier is crossed.
    /// </summary>
    void UpdateInGamePlayerCarData()
	{

        float distance = playerCar.speedometer.Distance;
        _distance += distance;

        // Mathf.Max keeps the best value seen during the run; the int cast truncates the
        // distances.
        _achievements[(int)AchievementType.BestMultiplierWithoutDying].quantity = Mathf.Max(_achievements[(int)AchievementType.BestMultiplierWithoutDying].quantity, (int)playerCar.distanceWithoutPickUp);
        _achievements[(int)AchievementType.DeepestRunWithoutDying].quantity = Mathf.Max(_achievements[(int)AchievementType.DeepestRunWithoutDying].quantity, (int)playerCar.distanceWithoutCrash);
        _achievements[(int)AchievementType.TotalMetersDriven].quantity = (int)_distance;

        _score += distance * _pointsPerDistance;

        _checkMeters += distance;
        // Tiers are checked from highest to lowest, and only the first matching branch runs. A
        // branch needs the lifetime total plus pending meters to exceed its tier while
        // AchievementTotalMetersCurrent is below its level. For example, a total of 49,900 plus
        // 150 pending at level 0 saves 150, reports 1 hundred and resets _checkMeters.
        if (Configuration.Instance.GetTotalMeters() + _checkMeters > 1000000 && Configuration.Instance.AchievementTotalMetersCurrent < 5)
        {
            Configuration.Instance.AddTotalMeters((int)_checkMeters);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_1", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_2", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_3", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_4", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_5", (int)(_checkMeters / 100));
            Configuration.Instance.UpdateAchievementLevels();
            _checkMeters = 0;
        }
        else if (Configuration.Instance.GetTotalMeters() + _checkMeters > 500000 && Configuration.Instance.AchievementTotalMetersCurrent < 4)
        {
            Configuration.Instance.AddTotalMeters((int)_checkMeters);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_1", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_2", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_3", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_4", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_5", (int)(_checkMeters / 100));
            Configuration.Instance.UpdateAchievementLevels();
            _checkMeters = 0;
        }
        else if (Configuration.Instance.GetTotalMeters() + _checkMeters > 250000 && Configuration.Instance.AchievementTotalMetersCurrent < 3)
        {
            Configuration.Instance.AddTotalMeters((int)_checkMeters);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_1", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_2", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_3", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_4", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_5", (int)(_checkMeters / 100));
            Configuration.Instance.UpdateAchievementLevels();
            _checkMeters = 0;
        }
        else if (Configuration.Instance.GetTotalMeters() + _checkMeters > 100000 && Configuration.Instance.AchievementTotalMetersCurrent < 2)
        {
            Configuration.Instance.AddTotalMeters((int)_checkMeters);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_1", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_2", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_3", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_4", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_5", (int)(_checkMeters / 100));
            Configuration.Instance.UpdateAchievementLevels();
            _checkMeters = 0;
        }
        else if (Configuration.Instance.GetTotalMeters() + _checkMeters > 50000 && Configuration.Instance.AchievementTotalMetersCurrent < 1)
        {
            Configuration.Instance.AddTotalMeters((int)_checkMeters);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_1", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_2", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_3", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_4", (int)(_checkMeters / 100));
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_METERS_5", (int)(_checkMeters / 100));
            Configuration.Instance.UpdateAchievementLevels();
            _checkMeters = 0;
        }


        // Counts kills gained since the previous frame, then applies the same tiered flush as
        // meters with thresholds 500, 1000, 2500, 5000 and 10000.
        _checkIncrementalKills += _kills - _lastKills;
        _lastKills = kills;
        if (Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 10000 && Configuration.Instance.AchievementTotalKillsCurrent < 5)
        {
            Configuration.Instance.AddTotalKills(_checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_1", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_2", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_3", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_4", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_5", _checkIncrementalKills);
            Configuration.Instance.UpdateAchievementLevels();
            _checkIncrementalKills = 0;
        }
        else if (Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 5000 && Configuration.Instance.AchievementTotalKillsCurrent < 4)
        {
            Configuration.Instance.AddTotalKills(_checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_1", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_2", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_3", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_4", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_5", _checkIncrementalKills);
            Configuration.Instance.UpdateAchievementLevels();
            _checkIncrementalKills = 0;
        }
        else if (Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 2500 && Configuration.Instance.AchievementTotalKillsCurrent < 3)
        {
            Configuration.Instance.AddTotalKills(_checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_1", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_2", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_3", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_4", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_5", _checkIncrementalKills);
            Configuration.Instance.UpdateAchievementLevels();
            _checkIncrementalKills = 0;
        }
        else if (Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 1000 && Configuration.Instance.AchievementTotalKillsCurrent < 2)
        {
            Configuration.Instance.AddTotalKills(_checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_1", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_2", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_3", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_4", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_5", _checkIncrementalKills);
            Configuration.Instance.UpdateAchievementLevels();
            _checkIncrementalKills = 0;
        }
        else if (Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 500 && Configuration.Instance.AchievementTotalKillsCurrent < 1)
        {
            Configuration.Instance.AddTotalKills(_checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_1", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_2", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_3", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_4", _checkIncrementalKills);
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_TOTAL_KILLS_5", _checkIncrementalKills);
            Configuration.Instance.UpdateAchievementLevels();
            _checkIncrementalKills = 0;
        }


        // Any change in the CarCrashes tally sends exactly one increment, however large the
        // change.
        if (_achievements[(int)AchievementType.CarCrashes].quantity != _startCrashes)
        {
            _startCrashes = _achievements[(int)AchievementType.CarCrashes].quantity;
            ZombieGooglePlayGames.Instance.IncrementAchievement("ACHIEVEMENT_ID_CAR_CRASHES", 1);                
        }            
    }

    /// <summary>
    /// Ends the run through the normal state path, which shows either Revive or EndGame, then calls
    /// LimitHUD with every flag false.
    /// </summary>
    public void OnCarCrash()
	{
		SetGameState(eGameState.End);
		GuiManager.instance.LimitHUD(false, false, false, false);
	}

    public void onAdLoadClosed(bool success)
    {

    }

    private void GetPlayerStatType(ePlayerStatType pPlayerStatType)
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

    }

    public void onAdLoadClosed()
    {

    }

    public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp)
    {
    }
}
