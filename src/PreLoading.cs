/*
 * Starts loading sceneToLoad asynchronously at Start. When loading finishes, it writes the percent
 * field to the "TextPercent" label, and at 100 it removes that label's parent after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

public class PreLoading : MonoBehaviour
{
	[SerializeField]
	private string sceneToLoad;

	[SerializeField]
	private int percent;

	private void Start()
	{
		base.StartCoroutine(this.ChangeSceneCoroutine(this.sceneToLoad));
	}

	private IEnumerator ChangeSceneCoroutine(string sceneName)
	{
		// The scene name comes from the field, not from the coroutine's parameter.
		AsyncOperation async = Application.LoadLevelAsync(this.sceneToLoad);
		yield return async;
		// This lookup runs only after the load operation completes.
		TextMesh loadingText = GameObject.Find("TextPercent").GetComponent<TextMesh>();
		loadingText.text = this.percent.ToString("n0", Configuration.Instance.currentCulture) + "%";
		if (this.percent == 100)
		{
			// Destroying the parent removes the whole loading display half a second later.
			UnityEngine.Object.Destroy(loadingText.transform.parent.gameObject, 0.5f);
		}
		yield break;
	}
}
