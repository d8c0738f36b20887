/*
 * Counts checkpoint passes. When the player car enters the trigger, it shows a localized
 * checkpoint message, increments Game.instance.checkpointCount and turns the trigger off. A
 * coroutine then moves the checkpoint _checkpointDistance further along z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckpointController : MonoBehaviour {

    [SerializeField]
    private float _checkpointDistance = 1000f;

    private Coroutine moveCoroutine;

    private Collider _collider;

	// Use this for initialization
	void Start () {
        _collider = GetComponent<Collider>();	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PlayerCar")
        {
            VFXController.instance.ComboTextFadeEffectScreenSpace("<quad material=1 size=100 " +
            " x=.55 y=.73 width=0.55 height=0.55 />"
            + BxNativeLanguage.Instance.GetLanguageValue("lblCheckpoint"), 1, new Vector2(Screen.width * 0.5f, Screen.height * 0.85f),
            Color.yellow, 2f);

            // The trigger stays off until the checkpoint is moved, so one pass counts only once.
            _collider.enabled = false;

            Game.instance.checkpointCount++;
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }
            moveCoroutine = StartCoroutine(WaitAndMove());
        }
    }

    IEnumerator WaitAndMove()
    {
        // Checked once a second until the car is 20 units past the checkpoint; a checkpoint at z
        // 1000 moves to 2000 once the car reaches 1020.
        while(Game.instance.playerCar.transform.position.z - transform.position.z < 20f)
        {
            yield return new WaitForSeconds(1f);
        }

        transform.position += new Vector3(0, 0, _checkpointDistance);
        _collider.enabled = true;


    }
}
