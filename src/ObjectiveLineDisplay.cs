/*
 * Shows one objective line with a lit or unlit star. SetObjective places the line, sets its text
 * and activates it, while MarkObjective only switches the star.
 */
using UnityEngine;

public class ObjectiveLineDisplay : MonoBehaviour
{
	[SerializeField]
	private GameObject starOn;

	[SerializeField]
	private GameObject starOff;

	[SerializeField]
	private global::MultilanguageTextMesh textMesh;

	public void SetObjective(string line, bool on, Vector3 position)
	{
		base.transform.localPosition = position;
		this.textMesh.SetFont();
		this.textMesh.ResizeText();
		this.textMesh.text.text = line;
		// Exactly one of the two star objects is active at a time.
		this.starOn.SetActive(on);
		this.starOff.SetActive(!on);
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
	}

	public void MarkObjective(bool on)
	{
		this.starOn.SetActive(on);
		this.starOff.SetActive(!on);
	}
}
