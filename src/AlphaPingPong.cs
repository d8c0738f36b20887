/*
 * Fades the sprite's alpha back and forth between maxValue and minValue, each leg lasting time
 * (0.5) seconds of unscaled time, so the fade keeps going while Time.timeScale is zero.
 */
using UnityEngine;

public class AlphaPingPong : MonoBehaviour {
	[SerializeField]
	private float maxValue = 0.2f;
	[SerializeField]
	private float minValue;
	private float time = 0.5f;
	
	private bool goingUp;
	
	private float elapsed;
	
	private SpriteRenderer sprite;
	private Color spriteColor;
	
	private void Awake ()
	{
		goingUp = true;
		sprite = GetComponent<SpriteRenderer>();
		spriteColor = sprite.color;
		elapsed = 0;
	}
	
	private void LateUpdate ()
	{
		elapsed += Time.unscaledDeltaTime;
		if(goingUp)
		{
			// With goingUp set, alpha runs from maxValue down to minValue. Lerp clamps, so a frame
			// past time holds the end value.
			spriteColor.a = Mathf.Lerp(maxValue, minValue,elapsed / time);
			sprite.color = spriteColor;
			if(elapsed > time)
			{
				goingUp = false;
				elapsed= 0.0f;
			}
		}
		else
		{
			spriteColor.a = Mathf.Lerp(minValue, maxValue ,elapsed / time);
			sprite.color = spriteColor;
			if(elapsed > time)
			{
				goingUp = true;
				elapsed = 0.0f;
			}
		}
	}
}
