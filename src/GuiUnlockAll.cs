/*
 * Confirms or declines an unlock-all offer. Start copies the configured show flag into _show and
 * hides the Controls object. Touch releases are raycast from the camera named "GUI Camera". "No"
 * destroys the whole panel, "yes" only writes a log line, and Escape returns to mode selection.
 */
using UnityEngine;
using Market;

public class GuiUnlockAll : MonoBehaviour
{
	[SerializeField]
	private LayerMask Layer;

	[SerializeField]
	private GameObject Controls;

	bool _show;

	// Use this for initialization
	void Start ()
	{
		_show = Configuration.Instance.getShowUnlockGui ();
		Controls.SetActive (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void clickUnlockAll(bool pValue)
	{
	}

	void buyUnlockAllSuccess(ITransaction transaction)
	{
	}

	/// <summary>
	/// Destroys the panel's own GameObject, so this component and its children go with it.
	/// </summary>
	void noBuy ()
	{
		Destroy (gameObject);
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
						case "btn_unlock_no":
							noBuy();
						break;
						case "btn_unlock_yes":
							Debug.Log(" unlock");
						break;
					}
				}
			}
		}
	}
	void leerTouch()
	{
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
