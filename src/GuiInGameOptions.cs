/*
 * Runs the options panel, opened either from a paused match or from the main menu. Start scales
 * the panel by the configured screen factors, sets the music and sound buttons from saved
 * settings, and treats a paused Game as the in-game case. That case decides which buttons are
 * visible and what the close button does. Each frame, touch releases become raycasts from the
 * camera named "GUI Camera", and the name of the object hit selects the action. Settings are
 * written to the Configuration singleton, and audio changes also go straight to the listener or
 * the music source.
 */
using UnityEngine;

public class GuiInGameOptions : MonoBehaviour
{

	[SerializeField]
	private LayerMask Layer;

	[SerializeField]
	private GameObject _btn_back;
	[SerializeField]
	private GameObject _btn_mainmenu;
	[SerializeField]
	private GameObject _btn_resume;
	[SerializeField]
	private GameObject _btn_restart;

		

	[SerializeField]
	private GameObject btnMovement1;
	[SerializeField]
	private GameObject btnMovement2;
	[SerializeField]
	private GameObject btnAiming1;
	[SerializeField]
	private GameObject btnAiming2;
	[SerializeField]
	private GameObject _btn_sound;
	[SerializeField]
	private GameObject _btn_music;

	/// <summary>
	/// True only when Start found the game paused; it picks the visible buttons, where the close
	/// button leads and whether Escape is honoured.
	/// </summary>
	bool _inGame;
	Game _game;

	// Use this for initialization
	void Awake ()
	{

	}
	
	// Use this for initialization
	void Start ()
	{
		transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(),
		                                   Configuration.Instance.getScaleYFactor(),1f);

		_btn_music.GetComponent<BtnController>().changeSprite(Configuration.Instance.getMusic());
		_btn_sound.GetComponent<BtnController>().changeSprite( Configuration.Instance.getSound());

		_game = FindObjectOfType<Game>();
		if (_game.gameState == eGameState.Pause){
			_inGame = true;
		}				
		else{
			_inGame = false;
		}
		Debug.Log(_game.gameState.ToString());

		// From the main menu only the back button shows; inside a match the main menu, resume and
		// restart buttons show instead.
		setMainMenuOptions (!_inGame);
		loadBtn_modes ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		leerTouch ();
	}

	/// <summary>
	/// Saves the level first, then applies it to the car tagged PlayerCar if one exists; with no
	/// such car only the saved setting changes.
	/// </summary>
	void setAutoAim(int level){
		Configuration.Instance.SetAutoAim (level);
		CarController car = null;
		GameObject playerCar = GameObject.FindWithTag ("PlayerCar");
		if( playerCar ){ 
			car = playerCar.GetComponent<CarController>();
		}
		if( car )
			car.SetAutoAimLevel (level);
	}

	void setInputMode(eInputMode turn, eInputMode acceleration){
		Configuration.Instance.setTurnMode (turn);
		Configuration.Instance.setAccelerationMode (acceleration);
		loadBtn_modes ();
	}
	
	/// <summary>
	/// Clears the on state of both movement buttons and the first aiming button without reading the
	/// saved modes.
	/// </summary>
	void loadBtn_modes ()
	{
		BtnController b1 = btnMovement1.GetComponent<BtnController>();
		BtnController b2 = btnMovement2.GetComponent<BtnController>();
		BtnController b3 = btnAiming1.GetComponent<BtnController>();
		b1.changeSprite (false);
		b2.changeSprite (false);
		b3.changeSprite (false);
	}
	
	void mainMenu()
	{
		// Only the Play state leaves the scene, muting game music and resetting the time scale;
		// any other state is handed to Game as a MainMenu state change.
		if (_game.gameState == eGameState.Play) { 
			_game.SetMusic(false);
			Application.LoadLevel ("SceneMainMenu");
			Time.timeScale = 1;
		} else {
			_game.SetGameState (eGameState.MainMenu);
		}
	}

	public void setMainMenuOptions (bool pValue)
	{
		_btn_back.gameObject.SetActive (pValue);

		_btn_mainmenu.gameObject.SetActive (!pValue);
		_btn_resume.gameObject.SetActive (!pValue);
		_btn_restart.gameObject.SetActive (!pValue);
	}

	void changeSound()
	{
		Configuration.Instance.ToggleSound ();
		bool soundOn = Configuration.Instance.getSound ();
		_btn_sound.GetComponent<BtnController> ().changeSprite (soundOn);
		// Sound is switched through the global listener volume, which reaches every audio source
		// not set to ignore it.
		if (soundOn)
			AudioListener.volume = 1;
		else
			AudioListener.volume = 0;
	}

	void changeMusic()
	{
		Configuration.Instance.ToggleMusic ();
		bool musicOn = Configuration.Instance.getMusic ();
		_btn_music.GetComponent<BtnController> ().changeSprite (musicOn);
		if (musicOn)
			GameObject.Find ("MusicSource").audio.volume = 1f;
		else
			GameObject.Find ("MusicSource").audio.volume = 0f;
	}

	/// <summary>
	/// Only the camera named "GUI Camera" casts; the ray reaches 10 units on the serialized layer,
	/// and names with no case are ignored.
	/// </summary>
	void OnPointerDown(Vector3 position){
		foreach (var cam in Camera.allCameras){
			if(cam.name == "GUI Camera"){
				Ray ray = cam.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				
				bool isRayCast = Physics.Raycast (ray, out hit, 10, Layer.value);
				if (isRayCast) {
					GameObject gui = hit.transform.gameObject;
					switch(gui.name){
						case "btn_restart":
							GameObject.Find ("Game").GetComponent<Game>().Init();
							GameObject.Find ("Game").GetComponent<Game>().SetGameState(eGameState.Begin);
						break;
						case "btn_mainmenu":
							mainMenu();
						break;
						case "btn_resume":	
							GameObject.Find ("Game").GetComponent<Game>().SetGameState(eGameState.Begin);
							Destroy(gameObject);
						break;
						case "btn_back":
							Application.LoadLevel("SceneMainMenu");
						break;
						case "btn_cruz":			
							// Acts like resume inside a match and like back from the main menu.
							if (_inGame){// hemos llamado desde dentro de una partida
							GameObject.Find ("Game").GetComponent<Game>().SetGameState(eGameState.Begin);
										Destroy(gameObject);

							}else{// Hemos llamado desde opciones del mainmenu
								Application.LoadLevel("SceneMainMenu");
							}
						break;
						case "btn_inputmode1":
						setAutoAim(1);
						break;
						case "btn_inputmode2":
						setAutoAim(2);
						break;
						case "btn_inputmode3":
						break;
						case "btn_music":
						changeMusic();
						break;
						case "btn_sound":
						changeSound();
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Escape leaves for the main menu only outside a match; buttons act when a touch ends, so a
	/// press fires on release.
	/// </summary>
	void leerTouch()
	{
		if ( ! _inGame && Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("SceneMainMenu");
		}
		foreach (var t in Input.touches) {
						Vector3 v = Vector3.zero;
						v.x = t.position.x;
						v.y = t.position.y;
			if (t.phase == TouchPhase.Ended) {
								OnPointerDown (v);
						}
				}
	}
}
