/// <summary>
/// Shows an overlay that hides the HUD until the Escape key or a timer destroys it. Awake disables
/// each child collider not named "Wall", saves the four GuiManager HUD flags and hides the HUD.
/// Start can pause the Game, schedules timed destruction and turns all colliders back on about one
/// second later. OnDestroy resumes the game. For the final image it switches to mode selection and
/// then enables the whole HUD; otherwise it restores the saved flags.
/// </summary>
public class TapToDestroy : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private bool isFinalImage;

	[UnityEngine.SerializeField]
	private bool stopGameplay = true;

	[UnityEngine.SerializeField]
	private float destroyAfter;

	private bool isQuitting;

	private float lastTimeScale;

	public UnityEngine.Collider[] colliders;

	private bool pause;

	private bool movement;

	private bool fire;

	private bool reload;

	private void Awake()
	{
		colliders = gameObject.GetComponentsInChildren<UnityEngine.Collider>();
		foreach (UnityEngine.Collider collider in colliders)
		{
			if (collider.gameObject.name != "Wall")
			{
				collider.enabled = false;
			}
		}
		pause = GuiManager.instance.pauseEnabled;
		movement = GuiManager.instance.movementEnabled;
		fire = GuiManager.instance.fireEnabled;
		reload = GuiManager.instance.reloadEnabled;
		GuiManager.instance.LimitHUD(false, false, false, false);
	}

	private void Start()
	{
		isQuitting = false;
		float timeScale = UnityEngine.Time.timeScale;
		if (stopGameplay)
		{
			UnityEngine.Object.FindObjectOfType<Game>().SetGameState(eGameState.Pause, false);
		}
		if (destroyAfter > 0f)
		{
			// The delay is the time scale read at the top of Start multiplied by destroyAfter, so
			// 4 at a time scale of 0.5 gives 2. The scale is read before SetGameState runs, so any
			// change that call makes to it does not affect the delay.
			UnityEngine.Object.Destroy(base.gameObject, timeScale * destroyAfter);
		}
		StartCoroutine(CallEnableColliders());
	}

	private void Update()
	{
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
		{
			ButtonOnClick();
		}
	}

	private System.Collections.IEnumerator CallEnableColliders()
	{
		yield return new UnityEngine.WaitForEndOfFrame();
		// Colliders stay off until the first frame ends and then 1 second times the time scale
		// passes. At a time scale of 0 the Invoke delay is 0.
		Invoke("EnableColliders", 1f * UnityEngine.Time.timeScale);
	}

	private void EnableColliders()
	{
		foreach (UnityEngine.Collider collider in colliders)
		{
			collider.enabled = true;
		}
	}

	private void OnDestroy()
	{
		if (stopGameplay)
		{
			Game.instance.SetGameState(eGameState.Resume, false);
		}
		if (isFinalImage)
		{
			GuiManager.instance.ChangeGUI(GUIType.ModeSelection, delegate
			{
				GuiManager.instance.LimitHUD(true, true, true, true);
			});
		}
		else
		{
			// The saved flags are passed as movement, fire, reload, pause. That is not the order
			// Awake read them in.
			GuiManager.instance.LimitHUD(movement, fire, reload, pause);
		}
	}

	private void OnApplicationQuit()
	{
		isQuitting = true;
	}

	private void ButtonOnClick()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
