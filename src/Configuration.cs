/*
 * Keeps the player's settings, progress and statistics in one lazily created instance, and stores
 * most of them in PlayerPrefs under fixed keys. The Instance getter builds the object and runs
 * loadData once. That call reads every stored value, derives achievement tiers, loads mission
 * stars, unlocks the first two missions and picks a language index from the device language.
 * Setters such as SetSound or SetMaxKills update the field and write the key at once, so there is
 * no separate save step. Mission stars use -1 to mean locked. Their key is "Mission" plus the
 * index, and the load, save, set and serialize paths all share it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class Configuration {
    /// <summary>
    /// Only the Instance getter assigns this, so one object serves the whole run.
    /// </summary>
    private static Configuration g_instance;
    
    /// <summary>
    /// Raised by the currentLanguage setter with the clamped index. The language detection in
    /// loadData does not raise it.
    /// </summary>
    public static Action<int> OnLanguageChanged;
    
    sInputMode _inputMode;
    ePlayerCarType _playerCarType;
    eWeaponType _weaponType ;
    int _weaponIndex;
    eGameMode _gameMode;
    bool _loginLeaderboardShowed;

    bool _soundEnabled;
    bool _musicEnabled;
    bool _nightMode;
    /// <summary>
    /// Loaded with a default of 1. SetAutoAim only ever stores 1 or 2.
    /// </summary>
    Int32 _autoAimMode;
    Int32 _moveMode;
    CultureInfo _currentCulture;
    
    int _currentLanguage;
    
    float _highScore;
    eInputMode _turnMode;
    MissionData[] _missionData;
    Vector3 _shadowOffset;
    
    bool _tutorialShown;
    int _ownedCars;
    int _ownedWeapons;

    int _totalMeters;
    int _maxMeters;
    int _totalKills;
    int _maxKills;
    int _crashTimes;

    /// <summary>
    /// These tiers run from 0 to 5 and are derived from the stored totals by
    /// UpdateAchievementLevels.
    /// </summary>
    public int AchievementTotalMetersCurrent;
    public int AchievementTotalKillsCurrent;
    public int AchievementTotalScoreCurrent;
    
    /// <summary>
    /// Marks the start of the span not yet added to the stored play time. refreshTotalPlayedTime
    /// moves it forward.
    /// </summary>
    System.DateTime _sessionStartTime;
    public bool showStarterPackGui;
    int _coinsForVideo;

    #region GAME
    public static Configuration Instance
    {
        get
        {
            if (g_instance == null)
            {
                // g_instance is assigned before loadData runs. Calls to Configuration.Instance
                // made inside loadData, such as the ones in LoadMissionData, therefore get this
                // object instead of building another.
                g_instance = new Configuration();
                g_instance.loadData();
            }
            
            return g_instance;
        }
    }

    public CultureInfo currentCulture
    {
        get
        {
            return _currentCulture;
        }
    }
    public int currentLanguage
    {
        set
        {
            // Out-of-range values are clamped, so 7 becomes 3 (ru) and -1 becomes 0 (en). The
            // index chooses both the native language code and the culture used when building
            // mission keys.
            _currentLanguage = Mathf.Clamp(value, 0, 3);
            
            switch(_currentLanguage)
            {
                default:
                case 0:
                    BxNativeLanguage.Instance.SetApplicationLanguage("en");
                    _currentCulture = CultureInfo.CreateSpecificCulture("en");
                    break;
                case 1:
                    BxNativeLanguage.Instance.SetApplicationLanguage("es");
                    _currentCulture = CultureInfo.CreateSpecificCulture("es");
                    break;
                case 2:
                    BxNativeLanguage.Instance.SetApplicationLanguage("pt");
                    _currentCulture = CultureInfo.CreateSpecificCulture("pt");
                    break;
                case 3:
                    BxNativeLanguage.Instance.SetApplicationLanguage("ru");
                    _currentCulture = CultureInfo.CreateSpecificCulture("ru");
                    break;
            }
            
            // Listeners run after _currentCulture is replaced, so they can read currentCulture.
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(_currentLanguage);
            }
        }
        
        get
        {
            return (_currentLanguage);
        }
    }
    public Vector3 shadowOffset
    {
        get
        {
            return _shadowOffset;
        }
        set
        {
            _shadowOffset = value;
        }
    }
    public int coinsForVideo{
        get{ return _coinsForVideo; }
        set{ _coinsForVideo = value; }
    }
    private void resetGame()
    {
        PlayerPrefs.DeleteAll();
    }
    /// <summary>
    /// Reads each stored setting with defaults for a fresh install: sound and music on, auto-aim
    /// and move mode 1, and one owned car and one owned weapon.
    /// </summary>
    public void loadData()
    {
        _sessionStartTime = System.DateTime.Now;

        _turnMode = (eInputMode) PlayerPrefs.GetInt("TurnMode", 0);
        _inputMode.accelerateMode = (eInputMode) PlayerPrefs.GetInt("AccelerationMode", 3);
        _playerCarType = (ePlayerCarType) PlayerPrefs.GetInt("PlayerCar", 0);
        _weaponType = (eWeaponType) PlayerPrefs.GetInt("Weapon", 0);
        // Reads the same "Weapon" key as _weaponType. SetWeaponIndex is the method that writes it.
        _weaponIndex = PlayerPrefs.GetInt("Weapon", 0);
        _soundEnabled = (PlayerPrefs.GetInt("Sound", 1) == 1);
        _musicEnabled = (PlayerPrefs.GetInt("Music", 1) == 1);
        _autoAimMode = PlayerPrefs.GetInt("AutoAimMode", 1);
        _moveMode = PlayerPrefs.GetInt("MoveMode", 1);
        _ownedCars = PlayerPrefs.GetInt("OwnedCars", 1);
        _ownedWeapons = PlayerPrefs.GetInt("OwnedWeapons", 1);
        
        _highScore = PlayerPrefs.GetFloat("HighScore", 0);

        // When the stored flag is exactly 1, OnPurchaseCompleted on IxviRo's instance is called
        // again on every load.
        if (PlayerPrefs.GetFloat("RemoveAdsPurchased", 0f) == 1f) IxviRo.GetInstance().OnPurchaseCompleted();
        
        PlayerPrefs.GetFloat("HighScore", 0);
        _tutorialShown = (PlayerPrefs.GetInt("TutorialShown", 0) == 1);

        _totalMeters = PlayerPrefs.GetInt("TotalMeters", 0);
        _maxMeters = PlayerPrefs.GetInt ("MaxMeters", 0);
        _totalKills = PlayerPrefs.GetInt ("TotalKills", 0);
        _maxKills = PlayerPrefs.GetInt ("MaxKills", 0);
        _crashTimes = PlayerPrefs.GetInt ("CrashTimes", 0);

        // This must come after the totals are read, because the tiers are derived from them.
        UpdateAchievementLevels();
        
        // LoadMissionData sizes the array from the spawner count. The two unlock calls then raise
        // missions 0 and 1 from -1 to at least 0 and write that back, so both are open after every
        // load.
        LoadMissionData();
        SetMissionUnlocked(0);
        SetMissionUnlocked(1);
        string lang = BxNativeLanguage.Instance.GetApplicationLanguage();

        // A code shorter than two characters falls back to "en". Longer codes keep their first two
        // letters in lower case, so "pt-BR" becomes "pt". Any code not listed falls into the
        // default case and gives index 0.
        if(lang.Length < 2)
        {
            lang = "en"; 
        }
        else 
        {
            lang = lang.Substring(0, 2);
            lang = lang.ToLower();
        }
        
        // _currentLanguage is set directly, not through the setter. _currentCulture therefore
        // stays null and OnLanguageChanged is not raised until currentLanguage is assigned.
        switch(lang)
        {
            default:
            case "en":
                _currentLanguage = 0;
                break;

            case "es":
                _currentLanguage = 1;
                break;

            case "pt":
                _currentLanguage = 2;
                break;

            case "ru":
                _currentLanguage = 3;
                break;
        }

        // The value comes from IxviRo's property "coins_for_video", with 500 when the property is
        // absent.
        _coinsForVideo = IxviRo.GetInstance().GetIntProperty("coins_for_video", 500);
    }

    /// <summary>
    /// Thresholds are checked from the highest down, so 300000 meters gives tier 3 and 499 kills
    /// gives tier 0. AddTotalMeters and AddTotalKills do not call this, so the tiers reflect the
    /// totals at the last call.
    /// </summary>
    public void UpdateAchievementLevels()
    {
        if (_totalMeters >= 1000000) AchievementTotalMetersCurrent = 5;
        else if (_totalMeters >= 500000) AchievementTotalMetersCurrent = 4;
        else if (_totalMeters >= 250000) AchievementTotalMetersCurrent = 3;
        else if (_totalMeters >= 100000) AchievementTotalMetersCurrent = 2;
        else if (_totalMeters >= 50000) AchievementTotalMetersCurrent = 1;
        else AchievementTotalMetersCurrent = 0;
        
        if (_totalKills >= 10000) AchievementTotalKillsCurrent = 5;
        else if (_totalKills >= 5000) AchievementTotalKillsCurrent = 4;
        else if (_totalKills >= 2500) AchievementTotalKillsCurrent = 3;
        else if (_totalKills >= 1000) AchievementTotalKillsCurrent = 2;
        else if (_totalKills >= 500) AchievementTotalKillsCurrent = 1;
        else AchievementTotalKillsCurrent = 0;
        
    }
    
    public int GetOwnedCars() { return _ownedCars; }
    public void SetOwnedCars(int value) { _ownedCars = value; PlayerPrefs.SetInt("OwnedCars", value); }
    public int GetOwnedWeapons() { return _ownedWeapons; }
    public void SetOwnedWeapons(int value) { _ownedWeapons = value; PlayerPrefs.SetInt("OwnedWeapons", value); }

    public bool GetTutorialShown()
    {
        return (_tutorialShown);
    }
    
    public string GetLanguageValue(string id)
    {
        return(GetLanguageValue(id, 0));
        
    }

    public string GetLanguageValue(string id, int pDivisor)
    {
        return (DividirTexto(BxNativeLanguage.Instance.GetLanguageValue(id), pDivisor));
    }

    /// <summary>
    /// Inserts line breaks between space-separated words so each line stays under roughly pDivisor
    /// characters. Text no longer than pDivisor, or a pDivisor of zero or less, is returned
    /// unchanged.
    /// </summary>
    public string DividirTexto(string _pal, int pDivisor)
    {
        string _result = string.Empty;
        string _pTexto = _pal;

        if (_pTexto.Length > pDivisor && pDivisor > 0)
        {
            float auxTamaño = _pTexto.Length / pDivisor;

            int auxSize_pal = 0;
            string[] _palabras = _pTexto.Split(' ');
            int auxSalto = 1;
            foreach (string _palabra in _palabras)
            {
                auxSize_pal = _result.Length;
                auxSize_pal += _palabra.Length;
                // auxSalto counts lines, so the limit grows by pDivisor per line and is compared
                // with the length of all text so far, separators included. With pDivisor 10,
                // "hello world foo bar" gives "hello", then 10 is not below 10, so the result
                // becomes "hello\nworld". After that, 14 and 18 are below 20, so the result is
                // "hello\nworld foo bar". A first word of pDivisor or more characters produces a
                // leading line break.
                if (auxSize_pal < pDivisor * auxSalto)
                {
                    if (_result == string.Empty) _result = _palabra;
                    else _result = _result + " " + _palabra;
                }
                else
                {
                    auxSalto++;
                    _result = _result + "\n" + _palabra;
                }
            }
            _pTexto = _result;
        }
        return _pTexto;
    }

    public void SetTutorialShown(bool value)
    {
        _tutorialShown = value;
        int intValue = ((value == true) ? 1 : 0);
        PlayerPrefs.SetInt("TutorialShown", intValue);
    }

    private void LoadMissionData()
    {
        if (_missionData == null)
        {
            // The array is sized only once, from the spawner count, and later calls reuse it.
            _missionData = new MissionData[PrefabsList.instance.GetSpawners().Length];
        }
        
        for (int index = 0; index < _missionData.Length; index++)
        {
            // The key is "Mission" plus the index formatted with "n0", so index 3 gives
            // "Mission3". A missing key reads as -1, which means locked.
            string id = "Mission" + index.ToString("n0", Configuration.Instance.currentCulture);

            int value = PlayerPrefs.GetInt(id, -1);
        
            _missionData[index].stars = value;
        }
    }
    
    private void SaveMissionData()
    {
        for (int index = 0; index < _missionData.Length; index++)
        {
            string id = "Mission" + index.ToString("n0", Configuration.Instance.currentCulture);
            // Entries that are not unlocked are written as -1, whatever their stars are.
            int value = (_missionData[index].isUnlocked == true) ? _missionData[index].stars : -1;

            PlayerPrefs.SetInt(id, value);
        }
    }
    
    public MissionData[] GetMissionData()
    {
        return (_missionData);
    }

    public MissionData GetMissionData(int index)
    {
        return (_missionData[index]);
    }

    public void SetMissionData(int index, int value)
    {
        _missionData[index].stars = value;

        string id = "Mission" + index.ToString("n0", Configuration.Instance.currentCulture);

        PlayerPrefs.SetInt(id, value);
    }

    public void SetMissionUnlocked(int index)
    {
        // Max keeps any stars already earned and turns only the locked value -1 into 0.
        _missionData[index].stars = Mathf.Max(_missionData[index].stars, 0);
        
        string id = "Mission" + index.ToString("n0", Configuration.Instance.currentCulture);

        PlayerPrefs.SetInt(id, _missionData[index].stars);
    }

    public void SetMissionLocked(int index)
    {
        _missionData[index].stars = -1;

        string id = "Mission" + index.ToString("n0", Configuration.Instance.currentCulture);

        PlayerPrefs.SetInt(id, _missionData[index].stars);
    }
    
    public eInputMode GetTurnMode()
    {
        return (_turnMode);
    }
    
    public void setAccelerationMode(eInputMode pMode)
    {
        _inputMode.accelerateMode = pMode;
        PlayerPrefs.SetInt("AccelerationMode", (int) pMode);
    }
    
    public void setTurnMode(eInputMode pMode)
    {
        _turnMode = pMode;
        PlayerPrefs.SetInt("TurnMode", (int) pMode);
    }
    
    public float GetHighScore()
    {
        return(_highScore);
    }
    public void SetHighScore(float value)
    {
        // Only a higher score is stored, so lower values are ignored.
        if (value > _highScore)
        {
            PlayerPrefs.SetFloat("HighScore", value);
            _highScore = value;
        }
    }

    public int GetTotalMeters()
    {
        return _totalMeters;
    }

    public void AddTotalMeters(int value)
    {
        // Zero and negative amounts are ignored, so the total never drops here.
        if (value > 0)
        {
            _totalMeters += value;
            PlayerPrefs.SetInt("TotalMeters", _totalMeters);
        }
    }
    
    public int GetMaxMeters()
    {
        return _maxMeters;
    }
    
    public void SetMaxMeters(int value)
    {
        // Only a new maximum is kept and written.
        if (value > _maxMeters)
        {
            _maxMeters = value;
            PlayerPrefs.SetInt("MaxMeters", _maxMeters);
        }
    }

    public int GetTotalKills()
    {
        return _totalKills;
    }

    public void AddTotalKills(int value)
    {
        if (value > 0)
        {
            _totalKills += value;
            PlayerPrefs.SetInt("TotalKills", _totalKills);
        }
    }
    
    public int GetMaxKills()
    {
        return _maxKills;
    }
    
    public void SetMaxKills(int value)
    {
        if (value > _maxKills)
        {
            _maxKills = value;
            PlayerPrefs.SetInt("MaxKills", _maxKills);
        }
    }

    public ePlayerCarType getPlayerCarType()
    {
        return (_playerCarType);
    }
    
    public void setPlayerCarType(ePlayerCarType pType)
    {
        _playerCarType = pType;
        PlayerPrefs.SetInt("PlayerCar", (int) pType);
    }

    public int getPlayerCarColor(ePlayerCarType  pType)
    {
        // Each car type has its own key, so type 2 reads "PlayerCarColor_2", with 0 when it is
        // unset.
        return ( PlayerPrefs.GetInt("PlayerCarColor_" + (int) pType, 0));
    }

    public void setPlayerCarColor(ePlayerCarType pType, int IdColor)
    {
        PlayerPrefs.SetInt("PlayerCarColor_" + (int) pType, IdColor);
    }

    public void SetWeaponIndex(int index)
    {
        _weaponIndex = index;
        PlayerPrefs.SetInt("Weapon", index);
    }

    public void SetAutoAim(int autoAimMode)
    {
        // Any other value leaves both the field and the stored key untouched.
        if( autoAimMode != 1 && autoAimMode != 2 ) // 1=automatico 2=semi-automatico 
            return; 
    
        PlayerPrefs.SetInt("AutoAimMode",autoAimMode);
        _autoAimMode = autoAimMode; 
    }

    public int GetAutoAim()
    {
        return(_autoAimMode); 
    }

    public void SetMoveMode(int moveMode)
    {
        PlayerPrefs.SetInt("MoveMode",moveMode);
        _moveMode = moveMode; 
    }

    public int GetMoveMode()
    {
        return(_moveMode); 
    }

    public int GetWeaponIndex()
    {
        return (_weaponIndex);
    }
    
    public int getCamara()
    {
        return (PlayerPrefs.GetInt("Camara", 0));
    }
    
    public void setCamara(int pType)
    {
        PlayerPrefs.SetInt("Camara", pType);
    }

    public void setInputSelectionShowed()
    {
        PlayerPrefs.SetInt("InputSelection", 1);
    }

    public bool getInputSelectionShowed()
    {
        // SetInputSelectionShowed sets this flag to 1, and nothing in this class clears it.
        return PlayerPrefs.GetInt("InputSelection", 0) == 1 ? true : false;
    }

    public void SetMusic( bool value )
    {
        _musicEnabled = value;
        PlayerPrefs.SetInt("Music",_musicEnabled ? 1 : 0);
    }

    public void ToggleMusic()
    {
        _musicEnabled = !_musicEnabled;
        PlayerPrefs.SetInt("Music", _musicEnabled ? 1 : 0);
    }

    public void SetSound( bool value )
    {
        _soundEnabled = value;
        PlayerPrefs.SetInt("Sound", _soundEnabled ? 1 : 0);
    }
    
    public void ToggleSound()
    {
        _soundEnabled = !_soundEnabled;
        PlayerPrefs.SetInt("Sound", _soundEnabled ? 1 : 0);
    }

    public bool getMusic()
    {
        return _musicEnabled;
    }

    public bool getSound()
    {
        return _soundEnabled;
    }
    
    /// <summary>
    /// Loads the game scene of the stored day or night choice.
    /// </summary>
    public void loadIngame()
    {
        Application.LoadLevel(_nightMode ? "SceneInGameNight" : "SceneInGame");
    }

    public bool getNightMode()
    {
        return _nightMode;
    }
    
    public void setNightMode(bool pMode)
    {
        // Not written to PlayerPrefs. It lasts only for the run and decides which scene loadIngame
        // opens.
        _nightMode = pMode;
    }
    
    public float getScaleXFactor()
    {
        float width = (float) Screen.width;
        float heigth = (float) Screen.height;
        float finalHeigth = 0.6f;
        
        // This equals 0.6 times width over height, clamped to the range 0.5 to 2. A 1920x1080
        // screen gives 0.6 / 0.5625, which is about 1.07.
        float valorRetorno = finalHeigth / (heigth / width);
        if(valorRetorno > 2f) 
        {
            valorRetorno = 2f;
        }
        if(valorRetorno < 0.5f) 
        {
            valorRetorno = 0.5f;  
        }
        return(valorRetorno);
    }
    public float getScaleYFactor()
    {
        return(1f); 
    }

    public bool getLoginLeaderboardShowed()
    {
        return PlayerPrefs.GetInt("LoginLeaderboardShowed", 0) == 1 ? true : false;
    }
    
    public void setLoginLeaderboardShowed()
    {
        PlayerPrefs.SetInt("LoginLeaderboardShowed", 1);
    }

    public bool getShowUnlockGui()
    {
        // Always returns false.
        bool _retrun = false;
        return(_retrun);
    }

    public TimeSpan getTotalPlayedTime()
    {
        string _keyName = "playTime";
        System.TimeSpan tsZero = System.TimeSpan.Zero;
        // The total is stored as TimeSpan text and read back with TimeSpan.Parse, which throws if
        // the stored text is not a valid span.
        return System.TimeSpan.Parse(PlayerPrefs.GetString(_keyName, tsZero.ToString()));
    }

    public void refreshTotalPlayedTime()
    {
        // _sessionStartTime is set in loadData and moved on here, so each call adds only the span
        // since the previous one to the stored total.
        System.DateTime now = System.DateTime.Now;
        System.TimeSpan _tsTotalSessionTime = now - _sessionStartTime;
        System.TimeSpan _tsRecoveredTime = getTotalPlayedTime();

        _tsTotalSessionTime = _tsTotalSessionTime.Add(_tsRecoveredTime);
        _sessionStartTime = now;

        PlayerPrefs.SetString("playTime", _tsTotalSessionTime.ToString());
    }

    public byte[] SerializeToByteArray()
    {
        // Create a new memorystream
        MemoryStream _mem = new MemoryStream();

        // Create a new binarywriter using the memory stream
        BinaryWriter _binWriter = new BinaryWriter(_mem);

        if (_missionData == null)
        {
            _missionData = new MissionData[PrefabsList.instance.GetSpawners().Length];
        }
        
        // The layout is the mission count as Int32, then for each mission its key as a
        // length-prefixed string and its stars as Int32. Deserialize reads it back in the same
        // order.
        _binWriter.Write(_missionData.Length);
	
        for (int index = 0; index < _missionData.Length; index++)
        {
            string id = "Mission" + index.ToString("n0", Configuration.Instance.currentCulture);

            _binWriter.Write(id);
            
            _binWriter.Write(_missionData[index].stars);
        }
        

        // Return the byte array of the memorystream
        return _mem.ToArray();
    }

    public void Deserialize(byte[] data)
    {
        MemoryStream _mem = new MemoryStream(data);
        BinaryReader _binReader = new BinaryReader(_mem);

        // Each id/value pair goes straight into PlayerPrefs, and _missionData is read back from
        // them. A truncated array makes BinaryReader throw partway through, after the earlier
        // pairs are already stored.
        int _count = _binReader.ReadInt32();
        
        // The loop count comes from the data, not from _missionData. Keys beyond the current array
        // are still stored but are not loaded back.
        for (int _i = 0; _i < _count; _i++)
        {
            string _id = _binReader.ReadString();
            
            int _value = _binReader.ReadInt32();
            
            PlayerPrefs.SetInt(_id, _value);
        }
        LoadMissionData();

        _binReader.Close();
    }
    
    public void setGPSLastSaveTime(DateTime date)
    {
        // Stored as the 12-digit text that DateTimeUnParse produces.
        PlayerPrefs.SetString("LastGPSSave", DateTimeUnParse(date));
    }
    
    public System.DateTime DateTimeParse(string sTime)
    {
        // Expects year, month, day, hour and minute as 4+2+2+2+2 digits. Text of any other length
        // gives a default DateTime, and non-digit text makes Int32.Parse throw.
        if (sTime.Length == 12)
        {
            return (new System.DateTime(
                System.Int32.Parse(sTime.Substring(0, 4)),
                System.Int32.Parse(sTime.Substring(4, 2)),
                System.Int32.Parse(sTime.Substring(6, 2)),
                System.Int32.Parse(sTime.Substring(8, 2)),
                System.Int32.Parse(sTime.Substring(10, 2)),
                0));
        }
        else
        {
            return (new System.DateTime());
        }
    }

    public string DateTimeUnParse(System.DateTime date)
    {
        // Zero-padding keeps the output at 12 characters for four-digit years, which is the length
        // DateTimeParse accepts.
        return (date.Year.ToString("d4") +
        date.Month.ToString("d2") +
        date.Day.ToString("d2") +
        date.Hour.ToString("d2") +
        date.Minute.ToString("d2"));
    }
    #endregion
}
