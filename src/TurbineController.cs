/*
 * Drives the two turbine particle systems and the spark systems from the player car's speed.
 * Emission and start speed are scaled by currentSpeed over a fixed 25. Negative horizontal input
 * halves the left turbine's maxima, positive input halves the right turbine's, and no input leaves
 * both at full.
 */
using UnityEngine;

public class TurbineController : MonoBehaviour {

	[SerializeField]
	private CarController _playerCar;

	[SerializeField]
	private ParticleSystem _leftTurbine;
	[SerializeField]
	private ParticleSystem _rightTurbine;
	[SerializeField]
	private ParticleSystem[] _sparkSystems;

	private float minSpeed = 0f;
	private float maxSpeed = 4f;
	private float minEmission = 5f;
	private float maxEmission = 15f;

	private float carMaxSpeed = 25f;

	private void Update()
	{
		if (_playerCar.getInputer().horizontal == 0)
		{
				// Lerp clamps t to between 0 and 1, so any speed above 25 gives the maximum. For
				// example, at 12.5 the emission is 10 and the start speed is 2.
				_rightTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
				_rightTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);

				_leftTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
				_leftTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);
		}
		else
		{
			if (_playerCar.getInputer().horizontal < 0)
			{
				_rightTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
				_rightTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);

				// With halved maxima, at speed 25 the emission reaches 7.5 and the start speed 2,
				// instead of 15 and 4.
				_leftTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission * .5f, _playerCar.currentSpeed / carMaxSpeed);
				_leftTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed * .5f, _playerCar.currentSpeed / carMaxSpeed);
			}
			else
			{
				_rightTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission * .5f, _playerCar.currentSpeed / carMaxSpeed);
				_rightTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed * .5f, _playerCar.currentSpeed / carMaxSpeed);

				_leftTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
				_leftTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);
			}
		}

		foreach(ParticleSystem sparkSystem in _sparkSystems)
		{
			// Spark emission rises from 0 to 5 per second over the same speed range.
			sparkSystem.emissionRate = Mathf.Lerp(0f, 5f, _playerCar.currentSpeed / carMaxSpeed);
		}
	}
}
