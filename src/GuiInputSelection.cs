/*
 * Drives the input selection screen, scaled by the configured screen factors. Start clears the on
 * state of the three input buttons. Each frame, touch releases are raycast from the camera named
 * "GUI Camera", and the name of the object hit picks the action. Play records in Configuration
 * that this screen has been seen and then starts the game. Back returns to car selection, and the
 * input mode buttons have no action.
 */
using UnityEngine;

public class GuiInputSelection : MonoBehaviour
{
	[SerializeField]
	private LayerMask Layer;

	[SerializeField]
	private GameObject _btn_back;
	[SerializeField]
	private GameObject _btn_play;

	[SerializeField]
	private GameObject _btn_input1;
	[SerializeField]
	private GameObject _btn_input2;
	[SerializeField]
	private GameObject _btn_input3;
	
	// Use this for initialization
	void Awake ()
	{

	}
	
	// Use this for initialization
	void Start ()
	{
		transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(),
		                                   Configuration.Instance.getScaleYFactor(),1f);
		loadBtn_modes ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		leerTouch ();
	}
	
	void setInputMode(eInputMode turn, eInputMode acceleration){
		Configuration.Instance.setTurnMode (turn);
		Configuration.Instance.setAccelerationMode (acceleration);
		loadBtn_modes ();
	}
	
	void loadBtn_modes ()
	{
		BtnController b1 = _btn_input1.GetComponent<BtnController>();
		BtnController b2 = _btn_input2.GetComponent<BtnController>();
		BtnController b3 = _btn_input3.GetComponent<BtnController>();
		b1.changeSprite (false);
		b2.changeSprite (false);
		b3.changeSprite (false);
	}

	void OnPointerDown(Vector3 position){
		foreach (var cam in Camera.allCameras){
			if(cam.name == "GUI Camera"){
				Ray ray = cam.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				
				bool isRayCast = Physics.Raycast (ray, out hit, 10, Layer.value);
				if (isRayCast) {
					GameObject gui = hit.transform.gameObject;
					switch(gui.name){
						case "btn_play":
							// Setting this flag before loading makes the time selection screen
							// skip straight to the match scenes from then on.
							Configuration.Instance.setInputSelectionShowed();
							Configuration.Instance.loadIngame();
						break;
						case "btn_back":
							Application.LoadLevel("SceneCarSelection");
						break;
						case "btn_inputmode1":
						break;
						case "btn_inputmode2":
						break;
						case "btn_inputmode3":
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Buttons act only when a touch ends, so a press fires on release.
	/// </summary>
	void leerTouch(){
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
