/*
 * Shows a health fraction by scaling a bar along x; only the scale is clamped to 0..1.
 */
using UnityEngine;

public class LevelBarHealth : MonoBehaviour {
	[SerializeField] Transform _healthLevel;
	float _health;
	public float health {
		get { return _health; }
		set { 
			_health = value;
			value = Mathf.Clamp01(value);
			if(_healthLevel != null) {
				_healthLevel.localScale = new Vector3(value, 1, 1);
			}
		}
	}

	void Start() {
	
	}
	
	void Update() {

	}
}
