/*
 * At Start, scales the object by Configuration's X and Y screen factors and keeps Z at 1.
 */
using UnityEngine;

public class ScaleToScreen : MonoBehaviour
{
	[SerializeField]
	private bool bannerOffset;

	private void Start()
	{
		base.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1f);
	}
}
