/*
 * Counts frames and writes the total to a text mesh about once a second, and also tracks a small
 * stepwise sequence of states.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
  
  private float _timer;
  private int _fps;
  [SerializeField] private TextMesh text;
  bool state1, state2, state3, state4, state5;

	// Use this for initialization
	void Start () {
		_timer = 0;
		_fps = 0;
		state1 = state2 = state3 = state4 = false;
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		_fps++;
		// The counter resets only after more than one second has accumulated, so the shown number
		// covers slightly more than a second.
		if(_timer > 1.0f){
			_timer = 0;
			if(text!=null) text.text = _fps.ToString(Configuration.Instance.currentCulture);
			_fps = 0;
		}

	}

	/// <summary>
	/// Each id only advances if the previous state is set: 1, 2, 3, 4 in order; id 4 after 3
	/// overwrites the display with "000".
	/// </summary>
	public void setState(int pId){

		if (pId == 1) {
			state1 = true;
			state2 = false;
			state3 = false;
		}

		if (pId == 2 && state1) {
			state1 = false;
			state2 = true;
			state3 = false;
		}

		if (pId == 3 && state2) {
			state1 = false;
			state2 = false;
			state3 = true;
		}

		if (pId == 4 && state3) {
			state3 = false;
			state4 = true;
			if(text!=null) text.text = "000";
		}
	}
}
