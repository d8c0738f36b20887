using UnityEngine;

/// <summary>
/// The game's analytics front. The analytics service is outside code that is not part of the
/// game, so every report is written to the log as one line. The controller keeps only the state the
/// reports need: the current screen, the FPS meter and the start times of the play sessions.
/// </summary>
public class AnalyticsController : MonoBehaviour
{
    private static AnalyticsController _instance;

    private string _currentScreen = string.Empty;

    // The meter counts frames and unscaled seconds between Start and Stop, skipping paused spans.
    private bool _fpsMeterStarted;
    private bool _fpsMeterPaused;
    private int _fpsFrames;
    private float _fpsSeconds;

    // Realtime of the last Start; a negative value means no session is running.
    private float _missionPlayStart = -1f;
    private float _endlessPlayStart = -1f;

    /// <summary>
    /// Looked up in the scene, or created on a new object kept across scene loads, so the first
    /// scene can report without placing one.
    /// </summary>
    public static AnalyticsController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AnalyticsController>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("AnalyticsController");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AnalyticsController>();
                }
            }
            return _instance;
        }
    }

    void Update()
    {
        if (_fpsMeterStarted && !_fpsMeterPaused)
        {
            _fpsFrames++;
            _fpsSeconds += Time.unscaledDeltaTime;
        }
    }

    public void SendScreen(string screenName)
    {
        _currentScreen = screenName;
        Debug.Log("Analytics screen: " + screenName);
    }

    public void SaveEvent(string category, string action, string label, long value)
    {
        Debug.Log("Analytics event: " + category + " / " + action + " / " + label + " / " + value);
    }

    public void SaveCustomDimension(int index, string value)
    {
        Debug.Log("Analytics dimension " + index + ": " + value);
    }

    /// <summary>
    /// The player's segment is the category GooglePlayServicesPlayerStats stores under
    /// "PlayerStatType".
    /// </summary>
    public void CheckSegmentID()
    {
        ePlayerStatType segment = (ePlayerStatType)PlayerPrefs.GetInt("PlayerStatType", (int)ePlayerStatType.uncategorized);
        Debug.Log("Analytics segment: " + segment);
    }

    public void StartFPSMeter()
    {
        _fpsFrames = 0;
        _fpsSeconds = 0f;
        _fpsMeterStarted = true;
        _fpsMeterPaused = false;
    }

    public void PauseFPSMeter()
    {
        _fpsMeterPaused = true;
    }

    public void ResumeFPSMeter()
    {
        _fpsMeterPaused = false;
    }

    /// <summary>
    /// Reports the average frame rate since StartFPSMeter. Does nothing when the meter was not
    /// started, so a second Stop sends nothing.
    /// </summary>
    public void StopFPSMeter()
    {
        if (_fpsMeterStarted)
        {
            float fps = _fpsSeconds > 0f ? _fpsFrames / _fpsSeconds : 0f;
            Debug.Log("Analytics FPS: " + _currentScreen + " " + fps.ToString("0.0") + " fps over " + _fpsSeconds.ToString("0.0") + " s");
            _fpsMeterStarted = false;
            _fpsMeterPaused = false;
        }
    }

    public void StartMissionPlay()
    {
        _missionPlayStart = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Reports the seconds since StartMissionPlay. A pause stops the session and a resume starts a
    /// new one, so each span is reported on its own.
    /// </summary>
    public void StopMissionPlay()
    {
        if (_missionPlayStart >= 0f)
        {
            Debug.Log("Analytics timing: Mission Play " + (Time.realtimeSinceStartup - _missionPlayStart).ToString("0.0") + " s");
            _missionPlayStart = -1f;
        }
    }

    public void StartEndlessPlay()
    {
        _endlessPlayStart = Time.realtimeSinceStartup;
    }

    public void StopEndlessPlay()
    {
        if (_endlessPlayStart >= 0f)
        {
            Debug.Log("Analytics timing: Endless Play " + (Time.realtimeSinceStartup - _endlessPlayStart).ToString("0.0") + " s");
            _endlessPlayStart = -1f;
        }
    }
}
