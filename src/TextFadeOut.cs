/*
 * Fades a TextMesh, and optionally a second material used as an icon, by copying the public
 * textAlpha field into their colors. Initialize sets color, text and size, applies the current
 * textAlpha and plays the Animation on the parent, scaling the CoinUpAnim clip's speed to the fade
 * time. LateUpdate copies textAlpha into the colors whenever it differs from the last applied
 * value, so any writer of textAlpha during the frame takes effect.
 */
using UnityEngine;

public class TextFadeOut : MonoBehaviour
{
	public float rate = 0.1f;

	public float textAlpha;

	public TextMesh textMesh;

	private float timer;

	private float _lastAlpha;

	private Color newColor;

	private Color newIconColor;

	private Material iconMaterial;

	private bool updateIconMaterial;

	[SerializeField]
	private bool hasIcon;

	private Animation _animation;

	private void Awake()
	{
		if (!textMesh)
		{
			textMesh = GetComponent<TextMesh>();
		}
		newColor = textMesh.color;
		updateIconMaterial = false;
		if (hasIcon)
		{
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			if (meshRenderer && meshRenderer.materials.Length > 1)
			{
				iconMaterial = meshRenderer.materials[1];
				if (iconMaterial)
				{
					newIconColor = iconMaterial.color;
					updateIconMaterial = true;
				}
			}
		}
		// This needs a parent transform that carries the Animation that Initialize plays.
		_animation = base.transform.parent.GetComponent<Animation>();
	}

	public void Initialize(string text, float charSize)
	{
		Initialize(Color.white, text, charSize);
	}

	public void Initialize(Color color, string text, float charSize)
	{
		Initialize(color, text, charSize, 1f);
	}

	public void Initialize(Color color, string text, float charSize, float fadeTime)
	{
		_lastAlpha = textAlpha;
		newColor = color;
		newColor.a = textAlpha;
		textMesh.color = newColor;
		textMesh.text = text;
		textMesh.characterSize = charSize;
		if (updateIconMaterial)
		{
			newIconColor.a = textAlpha;
			iconMaterial.color = newIconColor;
		}
		if (fadeTime != 0f)
		{
			// The speed is the inverse of the fade time: fadeTime 2 gives 0.5, so the clip plays
			// at half rate. A fadeTime of 0 leaves the clip's speed as it was.
			_animation["CoinUpAnim"].speed = 1f / fadeTime;
		}
		_animation.Play();
	}

	private void LateUpdate()
	{
		if (textAlpha != _lastAlpha)
		{
			newColor.a = textAlpha;
			textMesh.color = newColor;
			if (updateIconMaterial)
			{
				newIconColor.a = textAlpha;
				iconMaterial.color = newIconColor;
			}
			_lastAlpha = textAlpha;
		}
	}
}
