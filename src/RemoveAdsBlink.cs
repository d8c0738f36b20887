/*
 * Pulses the sprite material's alpha between 0 and 1 at one unit per second each way, so one full
 * cycle takes about two seconds.
 */
using UnityEngine;

public class RemoveAdsBlink : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer _sprite;

	private bool _fadingOut;

	private void Start()
	{
		this._fadingOut = true;
	}

	private void Update()
	{
		Color color = this._sprite.material.color;
		if (this._fadingOut)
		{
			color.a -= Time.deltaTime;
			this._sprite.material.color = color;
			// Direction flips only after alpha has passed a bound, so it overshoots slightly for
			// one frame.
			if (color.a < 0f)
			{
				this._fadingOut = false;
			}
		}
		else
		{
			color.a += Time.deltaTime;
			this._sprite.material.color = color;
			if (color.a > 1f)
			{
				this._fadingOut = true;
			}
		}
	}
}
