/*
 * Drives the day or night choice, scaled by the configured screen factors. Touch releases are
 * raycast from the camera named "GUI Camera". Day or night stores night mode in Configuration,
 * then loads that mode's match scene, or the input selection screen if it hasn't been seen yet.
 * Back and Escape both return to mode selection.
 */
using UnityEngine;

public class GuiTimeSelection : MonoBehaviour
{
	
	[SerializeField]
	private LayerMask Layer;

	// Use this for initialization
	void Start ()
	{
		transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(),
		                                   Configuration.Instance.getScaleYFactor(),1f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		leerTouch ();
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
						case "btn_day":
							Configuration.Instance.setNightMode( false);
							// The first visit goes through input selection, which sets this flag,
							// so later visits load the match directly.
							if ( Configuration.Instance.getInputSelectionShowed() )
								Application.LoadLevel ("SceneInGame");
							else
								Application.LoadLevel ("SceneInputSelection");
							break;
						case "btn_night":
							Configuration.Instance.setNightMode(true);
							if ( Configuration.Instance.getInputSelectionShowed() )
								Application.LoadLevel ("SceneInGameNight");
							else
								Application.LoadLevel ("SceneInputSelection");
							break;
						case "btn_back":
							Application.LoadLevel ("SceneModeSelection");
						break;
					}
				}
			}
		}
	}
	
	void leerTouch()
	{
		// Escape is checked before touches each frame, so it wins over a button released in the
		// same frame.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("SceneModeSelection");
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
