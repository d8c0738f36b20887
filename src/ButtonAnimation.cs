using UnityEngine;
using System.Collections;


public class ButtonAnimation : MonoBehaviour
{
    [SerializeField]
    private Vector3 startPos;
    [SerializeField]
    private Vector3 endPos;

    [SerializeField]
    private AnimationCurve posXCurve;
    [SerializeField]
    private AnimationCurve posYCurve;
    [SerializeField]
    private AnimationCurve posZCurve;

    [SerializeField]
    private float enterTime;
    [SerializeField]
    private float exitTime;


    private bool state = false;
    
	
	private bool isMoving;

    [SerializeField]
    private bool debugToogle;

    void Start()
    {
		this.transform.localPosition = startPos;
		isMoving = false;
    }


	/// <summary>
	/// Every enable replays the entry slide; the moveTime argument is not used, the duration comes
	/// from enterTime.
	/// </summary>
	void OnEnable() {
		isMoving = false;
		StartCoroutine(MoveEndPos(1f));
	}

	/// <summary>
	/// Resets so the next enable starts from startPos with no move flagged as running.
	/// </summary>
	void OnDisable() {
		transform.localPosition = startPos;
		isMoving = false;
	}

	// Update is called once per frame
	void Update ()
	{
		
		if(debugToogle){
			if(!state)
				StartCoroutine(MoveEndPos(1f));
			else
				StartCoroutine(MoveStartPos(1f));
			state = !state;
			debugToogle = false;
		}
	}

	/// <summary>
	/// Moves from the current local position to endPos, shaping each axis by its curve. Returns at
	/// once if a move is already running, so a second call is ignored rather than queued.
	/// </summary>
	IEnumerator MoveEndPos(float moveTime)
	{
		if(!isMoving){
			isMoving = true;
			//localPosition debemos de usar, para moverse relativo a su gameObject padre.
			Vector3 vStart = transform.localPosition;
			Vector3 pDiff = endPos - vStart;
			
			float percent = 0f;
			float elapsedTime = 0f;
			while (percent < 1f)
			{
				// Unscaled time keeps the animation running while Time.timeScale is 0, as when the
				// game is paused.
				elapsedTime += Time.unscaledDeltaTime;
				// With enterTime zero the division gives infinity or NaN; Clamp01 turns infinity
				// into 1, ending the loop after one frame.
				percent = Mathf.Clamp01(elapsedTime / enterTime);
				
				Vector3 curveValues = new Vector3(posXCurve.Evaluate(percent), posYCurve.Evaluate(percent), posZCurve.Evaluate(percent));
				
				// localPosition debemos de usar, para moverse relativo a su gameObject padre.
				transform.localPosition = vStart + Vector3.Scale(pDiff, curveValues);
				
				Debug.Log(percent);
				yield return null;
			}
			isMoving = false;
		}
		
	}
	

	/// <summary>
	/// Mirror of MoveEndPos back to startPos, timed by exitTime and sharing the same isMoving
	/// guard.
	/// </summary>
	IEnumerator MoveStartPos(float moveTime)
	{
		if(!isMoving){
			isMoving = true;
			// localPosition debemos de usar, para moverse relativo a su gameObject padre.
			Vector3 vStart = transform.localPosition;
			Vector3 pDiff = startPos - vStart;
			
			float percent = 0f;
			float elapsedTime = 0f;
			while (percent < 1f)
			{
				elapsedTime += Time.unscaledDeltaTime;
				percent = Mathf.Clamp01(elapsedTime / exitTime);
				
				Vector3 curveValues = new Vector3(posXCurve.Evaluate(percent), posYCurve.Evaluate(percent), posZCurve.Evaluate(percent));
				
				// localPosition debemos de usar, para moverse relativo a su gameObject padre.
				transform.localPosition = vStart + Vector3.Scale(pDiff, curveValues);
				Debug.Log(percent);
				yield return null;
			}
			isMoving = false;
		}
	}
}
