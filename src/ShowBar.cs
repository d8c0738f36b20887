/*
 * Slides a bar between an off-screen hide position and its start position. init places it off to
 * the left or right, and show moves it in at 3 units per second. Once it has sat exactly at the
 * show position for 2.5 seconds, it slides back out.
 */
using UnityEngine;

public class ShowBar : MonoBehaviour {
	const float cMaxShowTime = 2.5f;
	const float cSlideTime = 1f;

	private float _time;
	private Vector3 _showPos;
	private Vector3 _hidePos;
	private bool _show;

	public void init(bool pLeft) {
		_show = false;

		_hidePos = transform.position;
		_showPos = transform.position;

		if(pLeft){
			_hidePos.x -= (Configuration.Instance.getScaleXFactor() * 2);
		} else {
			_hidePos.x += (Configuration.Instance.getScaleXFactor() * 2);
		}

		transform.position = _hidePos;
	}

	public void show () {
		_show = true;
	}

	void Start() {
	}

	void Update() {
		if(gameObject.transform.position.x == _showPos.x) {
			_time += Time.deltaTime; 
		}

		if (_time > cMaxShowTime) {
			_time = 0;
			_show = false;
		}

		if(_show) {
			transform.position = Vector3.MoveTowards (gameObject.transform.position, _showPos, Time.deltaTime * 3);

		}
		else {
			transform.position = Vector3.MoveTowards (gameObject.transform.position, _hidePos, Time.deltaTime * 3);
		}

	}
}
