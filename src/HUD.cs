/*
 * Turns in-game touches, keys, joystick and tilt into the player car's control values. Each Update
 * clears the per-frame touch flags. While the game is in Play, it reads touches: a touch's first
 * frame goes to OnPointerDown for tap buttons, and later frames go to OnPointerHold for held
 * controls. It then turns the flags into a steering axis, which tilt replaces in accelerometer
 * mode. Finally it pushes steering, aim, reload and fire to the car's inputer. init shows only the
 * fire and move control sets that match the saved auto aim level and turn mode.
 */
using UnityEngine;

public class HUD : MonoBehaviour {

	[SerializeField]
	private LayerMask Layer;

	// Actuales valoraes de los ejes
	private float ejeX;
	private float ejeY;
	private float aimXAxis;
	/// <summary>
	/// These flags live for one frame only: Update clears them before input is read again.
	/// </summary>
	private bool TouchFire;
	private bool TouchAimLeft;
	private bool TouchAimRight;
	private bool TouchTurnLeft;
	private bool TouchTurnRight;
	private bool TouchReload;

	/// <summary>
	/// Stays null if no camera is named "GUI Camera", and both raycast methods would then throw.
	/// </summary>
	private Camera _guiCamera;

	private Game _game;
	private CarController car;

	// Botones de la interfaz
	[SerializeField]
	private GameObject FireInput1;
	[SerializeField]
	private GameObject FireInput2;

	[SerializeField]
	private GameObject MoveInput1;
	[SerializeField]
	private GameObject MoveInput2;

	[SerializeField]
	private Transform aimTransform;

	public Animation bloodDownLeft;
	public Animation bloodUpLeft;
	public Animation bloodDownRight;
	public Animation bloodUpRight;

	/// <summary>
	/// Hides all four sets, then shows one fire set for auto aim 1 or 2 and one move set per turn
	/// mode; other values leave that group hidden.
	/// </summary>
	public void init(){
		FireInput1.SetActive (false);
		FireInput2.SetActive (false);
		MoveInput1.SetActive (false);
		MoveInput2.SetActive (false);
		int autoAim = Configuration.Instance.GetAutoAim ();
		eInputMode turnMode = Configuration.Instance.GetTurnMode ();
		
		switch (autoAim) {
		case 1:
			FireInput1.SetActive (true);
			break;
		case 2:
			FireInput2.SetActive (true);
			break;
		}
		switch (turnMode) {
		case eInputMode.turnTouchButton:
			MoveInput1.SetActive (true);
			break;
		case eInputMode.turnAccelerometer:
			MoveInput2.SetActive (true);
			break;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Valores iniciales de los ejes
		ejeX = 0;
		ejeY = 0;
		aimXAxis = 0;

		TouchAimLeft = false;
		TouchAimRight = false;
		TouchTurnLeft = false;
		TouchTurnRight = false;
		TouchReload = false;
		TouchFire = false;

		foreach (var cam in Camera.allCameras){
			if(cam.name == "GUI Camera"){
				_guiCamera = cam;
			}
		}

		_game = GameObject.Find ("Game").GetComponent<Game>();

		car = null;
		init ();
		// The car is read once here; Update skips pushing input while it is null.
		car = _game.playerCar;
	}

	void OnPointerHold(Vector3 position){
		Ray ray = _guiCamera.ScreenPointToRay (position);
		RaycastHit hit = new RaycastHit ();
		
		// Held controls are cast 20 units deep, while taps reach only 10.
		bool isRayCast = Physics.Raycast (ray, out hit, 20f, Layer.value);
		if (isRayCast) {
			GameObject gui = hit.transform.gameObject;
			switch( gui.name ){
			case "btn_fire":
				TouchFire = true;
				break;
			case "btn_aimRight":
				TouchAimRight = true;
				break;
			case "btn_aimLeft":
				TouchAimLeft = true;
				break;
			case "btn_left":
				TouchTurnLeft = true;
				break;
			case "btn_right":
				TouchTurnRight = true;
				break;
			case "area_turn_left":
				TouchTurnLeft = true;
				break;
			case "area_turn_right":
				TouchTurnRight = true;
				break;
			case "aim_hud":
				TouchFire = true;

				// Offset from the collider centre divided by half its width gives -1 to 1; with
				// centre x 2, width 4 and hit x 3, the result is (3-2)/2 = 0.5.
				aimXAxis= (hit.point.x - hit.collider.bounds.center.x) / (hit.collider.bounds.size.x * 0.5f);
				// The axis is scaled to at most 55 degrees and negated, so 0.5 tilts the aim
				// graphic -27.5 degrees about z.
				aimTransform.localRotation = Quaternion.Euler(0f,0f,-aimXAxis*55);
				
				break;
			case "button_fire":
				TouchFire = true;
				break;
			}
		}
	}

	/// <summary>
	/// Handles one-shot buttons on a touch's first frame: reload, camera switch, and pause with a
	/// click sound.
	/// </summary>
	void OnPointerDown(Vector3 position){
		Ray ray = _guiCamera.ScreenPointToRay (position);
		RaycastHit hit = new RaycastHit ();
		
		bool isRayCast = Physics.Raycast (ray, out hit, 10, Layer.value);
		if (isRayCast) {
			GameObject gui = hit.transform.gameObject;
			switch( gui.name ){
				case "btn_reload":
					TouchReload = true;
					break;
				case "btn_camara":
					GameObject.Find("Main Camera").GetComponent<CameraController>().ChangeCamera();
					break;
				case "btn_pause":
					AudioController.instance.PlayButtonSound();
					_game.SetGameState (eGameState.Pause);
					break;
			}
		}
	}

	/// <summary>
	/// Escape pauses at once; the return value reports whether any aim or turn flag was set.
	/// </summary>
	private bool leerTouch(){

		if( Input.GetKeyDown(KeyCode.Escape))
						_game.SetGameState (eGameState.Pause);

		foreach( Touch t in Input.touches ){
			Vector3 v = Vector3.zero;
			v.x = t.position.x;
			v.y = t.position.y;

			if(t.phase == TouchPhase.Began){
				OnPointerDown (v);
			}else{
				OnPointerHold(v);
			}
			
		}

		// With both keys held, A wins here; Update checks each key again on its own afterwards.
		if(Input.GetKey(KeyCode.A))
			TouchTurnLeft = true;
		else
		if(Input.GetKey(KeyCode.D))
			TouchTurnRight = true;

		if( TouchAimRight || TouchAimLeft || TouchTurnRight || TouchTurnLeft )
			return true;
		return false;
	}

	// Lee los ejes del joystick y aplica sus valores a los ejes.
	private void leerEjes(){
		float jsEjeX = Input.GetAxis ("Horizontal");
		float jsEjeY = Input.GetAxis ("Vertical");

		// A 0.05 dead zone keeps stick noise from steering; past it, the stick sets the same flags
		// as the touch buttons.
		if( jsEjeX > 0.05f)
			TouchTurnRight = true;
		else
			if( jsEjeX < -0.05f)
				TouchTurnLeft = true;

		actualizarEjes ();
	}

	// Lee el acelerometro y devuelve true cuando lo ha leido
	private bool leerAcelerometro(){
		// Acts only in accelerometer mode. Tilt under 0.1 counts as 0, and larger tilt is tripled
		// and capped at ±1: x 0.2 gives 0.6, and x 0.5 gives 1.5, capped to 1.
		if (Configuration.Instance.GetTurnMode () == eInputMode.turnAccelerometer) { 
			Vector3 dir = Vector3.zero;
			if (Mathf.Abs (Input.acceleration.x) > 0.1f) {
				dir.x = Input.acceleration.x * 3;
			} else {
				dir.x = 0;
			}
			if (Mathf.Abs (dir.x) > 1) {
				// Dividing by its own size keeps the sign, so 1.5 becomes 1 and -1.5 becomes -1.
				dir.x = dir.x / Mathf.Abs (dir.x);
			}
			ejeX = dir.x;
			return true;
		}
		return false;
	}

	private void actualizarEjes(){
		// Right wins when both turn flags are set; with neither set, steering returns to 0.
		if (TouchTurnRight) {
			ejeX = 1f;
		} else
		if (TouchTurnLeft) {
			ejeX = -1f;
		} else {
			ejeX = 0f;
		}
	}


	// Update is called once per frame
	void Update (){

		TouchAimLeft = false;
		TouchAimRight = false;
		TouchTurnLeft = false;
		TouchTurnRight = false;
		TouchReload = false;
		TouchFire = false;


		// Input is read only while playing; otherwise steering is zeroed, but aimXAxis keeps its
		// last value.
		if (_game.gameState == eGameState.Play) { 
				leerTouch ();
				if(Input.GetKey(KeyCode.A))
					TouchTurnLeft = true;
				if(Input.GetKey(KeyCode.D))
					TouchTurnRight = true;
			actualizarEjes ();
			// Called after actualizarEjes, so in accelerometer mode tilt overwrites the touch and
			// key steering.
			leerAcelerometro();
		} else {
			ejeX = 0;
			ejeY = 0;
		}
		// Values are pushed every frame, including the zeroed ones while not playing.
		if (car != null && car.getInputer () != null) { 
						car.getInputer ().SetAxis (ejeX);
						car.getInputer ().SetAimAxis (aimXAxis);
						car.getInputer ().SetReload (TouchReload);
						car.getInputer ().SetFire (TouchFire);
				}

	}
}
