/*
 * Each frame, shows or hides the snow, rain and sand objects according to their flags, and keeps
 * each shown one ahead of the player car on the z axis, with its velocity added. On a frame when
 * the car is not yet known, it is fetched from Game._instance, and positioning starts the next
 * frame. The set methods toggle the flags rather than set them.
 */
using UnityEngine;

public class WeatherController : MonoBehaviour {

	[Header("Snow Config")]
	[SerializeField]
	private bool _WithSnow;
	[SerializeField]
	private GameObject _Snow;

	[Header("Rain Config")]
	[SerializeField]
	private bool _WithRain;
	[SerializeField]
	private GameObject _Rain;

	[Header("Sand Config")]
	[SerializeField]
	private bool _WithSand;
	[SerializeField]
	private GameObject _Sand;


	private Rigidbody m_playerCarRigidbody;
	private GameObject _PlayerCar;

	public Rigidbody playerCarRigidbody
	{
		get
		{
			// The Rigidbody is looked up once and cached. _PlayerCar must already be set, and
			// Update checks that before reading it.
			if(m_playerCarRigidbody == null)
			{
				m_playerCarRigidbody = _PlayerCar.GetComponent<Rigidbody>();
			}
			return m_playerCarRigidbody;
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
		if (_WithSnow) 
		{
			_Snow.SetActive (true);

			if( _PlayerCar != null )
			{
				// Example: a car at z 100 moving at 20 along z puts snow at (0, 5, 128). Rain goes
				// to height 10 with no extra lead, and sand to height 0 with a lead of 10.
				_Snow.transform.position = new Vector3 (0, 5, _PlayerCar.transform.position.z + 8 + playerCarRigidbody.velocity.z);
			}
			else
			{
				_PlayerCar = Game._instance.playerCar.gameObject;
			}

		} 
		else 
		{
			_Snow.SetActive(false);
		}


		if (_WithRain)
		{
			_Rain.SetActive(true);
			
			if( _PlayerCar != null )
			{
				_Rain.transform.position = new Vector3 (0, 10, _PlayerCar.transform.position.z + playerCarRigidbody.velocity.z);
			}
			else
			{
				_PlayerCar = Game._instance.playerCar.gameObject;
			}		
		} 
		else 
		{
			_Rain.SetActive(false);
		}

		
		if (_WithSand)
		{
			_Sand.SetActive(true);
			
			if( _PlayerCar != null )
			{
				_Sand.transform.position = new Vector3 (0, 0, _PlayerCar.transform.position.z + 10 + playerCarRigidbody.velocity.z);
			}
			else
			{
				_PlayerCar = Game._instance.playerCar.gameObject;
			}		
		} 
		else 
		{
			_Sand.SetActive(false);
		}
	}

	public void setSnow()
	{
		_WithSnow = !_WithSnow;
	}

	public void setRain()
	{
		_WithRain = !_WithRain;
	}

	public void setSand()
	{
		_WithSand = !_WithSand;
	}
}
