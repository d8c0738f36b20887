/*
 * Draws three horizontal bars for the current, next and maximum level. Each image's X scale is set
 * to where its value sits between _minLevel and _maxLevel. The name label is filled once at Start.
 */
using UnityEngine;

public class LevelBar : MonoBehaviour
{
	[SerializeField]
	private string _nombre;

	[SerializeField]
	private float _minLevel;

	[SerializeField]
	private float _maxLevel;

	[SerializeField]
	private Transform _imgLevel;

	[SerializeField]
	private Transform _imgNextLevel;

	[SerializeField]
	private Transform _imgMaxLevel;

	[SerializeField]
	private TextMesh _labelNombre;

	private void Start()
	{
		this._labelNombre.text = this._nombre;
	}

	private void Update()
	{
	}

	public void setLevel(float pCarLevel, float pMaxCarLevel, float pNextLevel)
	{
		Vector3 localScale = default(Vector3);
		// Scale is the value's fraction of the range. With min 0, max 10 and level 4 it gives 0.4.
		// Values outside the range give scales below 0 or above 1, and equal bounds make the float
		// division give infinity or NaN.
		localScale.x = (pCarLevel - this._minLevel) / (this._maxLevel - this._minLevel);
		localScale.y = 1f;
		localScale.z = 1f;
		this._imgLevel.transform.localScale = localScale;
		// The same vector is reused, so Y and Z stay 1 and only the width changes for each bar.
		localScale.x = (pNextLevel - this._minLevel) / (this._maxLevel - this._minLevel);
		this._imgNextLevel.transform.localScale = localScale;
		localScale.x = (pMaxCarLevel - this._minLevel) / (this._maxLevel - this._minLevel);
		this._imgMaxLevel.transform.localScale = localScale;
	}
}
