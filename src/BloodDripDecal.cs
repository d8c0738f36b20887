/*
 * Leaves a trail of blood decals under a moving object. Each frame Update adds to a timer, and
 * once enough time has passed and the object has moved far enough across the ground plane while at
 * or below maxHeight, it casts a ray straight down against decalLayers. On a hit it spawns a
 * random prefab from splatterDecals and stretches it along the path from the last drop point to
 * the current one, making it narrower the higher the object is. _lastPosition, kept with y set to
 * 0, is the state that Init, Awake and Update reset or compare against.
 */
using UnityEngine;

public class BloodDripDecal : MonoBehaviour
{
    public float scale = 1;
    public float lifeTime = 5.0F;
    public int maxDecalsPerSec = 3;

    public float DistanceBetweenDecals = 0.1f;

    [SerializeField]
    private GameObject[] splatterDecals;

    private float _elapsedTime;
    private Vector3 _lastPosition;
    [SerializeField]
    private LayerMask decalLayers;
    public float heightOffset = 0.02f;
    public float maxHeight = 5.0f;


    public void Init()
    {
		_lastPosition = transform.position;
        _lastPosition.y = 0;
    }


    void Awake()
    {
		_lastPosition = transform.position;
        _lastPosition.y = 0;
    }



    /// <summary>
    /// Puts the transform at the midpoint of the two points, raised by heightOffset, and turns its
    /// local x axis along the segment. It sets x scale to the segment length and multiplies z scale
    /// by a random 0.6–1. Example: start (0,0,0) and end (2,0,0) give position (1, heightOffset, 0)
    /// and x scale 2.
    /// </summary>
    void PositionSize(ref Transform theTransform, Vector3 v3Start, Vector3 v3End)
    {
        Vector3 v3Res = (v3End - v3Start) / 2 + v3Start;
        v3Res += Vector3.up * heightOffset;
        theTransform.position = v3Res;

        // finding the direction:
        Vector3 v3Dir = v3End - v3Start;
		theTransform.rotation = Quaternion.FromToRotation(Vector3.right, v3Dir);
        float rndYS = Random.Range(0.6f, 1);
        // Get the direction's magnitude and scale only the z value
        // This can also be -= or a *= if you decended the pivot point.
        theTransform.localScale = new Vector3(v3Dir.magnitude, theTransform.localScale.y, theTransform.localScale.z * rndYS);
    }

    void Update()
    {


        // With no prefabs assigned, the method returns before the timer advances.
        if (splatterDecals.Length < 1)
            return;

        _elapsedTime += Time.deltaTime;

        // Example: maxDecalsPerSec 3 means at least about 0.333 s between drops. If it is 0, the
        // float division gives infinity, so the condition is never met.
        if (_elapsedTime >= 1.0f / maxDecalsPerSec)
        {
			Vector3 curPoint = transform.position;
            // Setting y to 0 makes the spacing check measure horizontal movement only.
            curPoint.y = 0;
            float dist = Vector3.Distance(_lastPosition, curPoint);

            if (dist > DistanceBetweenDecals)
            {
				if(transform.position.y <= maxHeight)
                {
                    // The timer resets only when a drop is attempted, so while the object barely
                    // moves the time keeps adding up and the next qualifying frame drops at once.
                    _elapsedTime = 0f;
					RaycastHit hit;
					if (Physics.Raycast (transform.position, Vector3.down, out hit, Mathf.Infinity, decalLayers)) {
                        // Range(0, n) gives 0 to n-1, so any of the prefabs can be picked.
                        int random = Random.Range(0, splatterDecals.Length);
                        GameObject decal = Instantiate(splatterDecals[random], hit.point + hit.normal * heightOffset, Quaternion.identity);
                        decal.transform.parent = GameObject.Find("Active Decals").transform;
                        decal.transform.up = hit.normal;
                        float angle = Random.Range(0, 359);
                        // Only the first child spins, around the surface normal, by a whole number
                        // of degrees from 0 to 358 (the int overload excludes 359).
                        decal.transform.GetChild(0).RotateAround(hit.point, hit.normal, angle);
                        decal.transform.localScale = new Vector3(scale, scale, scale);

                        // This replaces the hit position. Both points have y 0, so the decal ends
                        // up at height heightOffset, not at the height of the hit.
                        Vector3 v3Res = (curPoint - _lastPosition) / 2 + _lastPosition;
                        v3Res += Vector3.up * heightOffset;
                        decal.transform.position = v3Res;

                        // finding the direction:
                        Vector3 v3Dir = curPoint - _lastPosition;
                        decal.transform.rotation = Quaternion.FromToRotation(Vector3.right, v3Dir);
						// Example: maxHeight 5 and object height 1 give 0.8. At height 5 the
						// factor is 0, so the decal has no width.
						float distToMaxHeight = 1 - ((transform.position.y)/maxHeight);
                        float rndYS = Random.Range(0.8f, 1);
                        // Get the direction's magnitude and scale only the z value
                        // This can also be -= or a *= if you decended the pivot point.
                        decal.transform.localScale = new Vector3(v3Dir.magnitude, decal.transform.localScale.y, decal.transform.localScale.z * distToMaxHeight * rndYS);

                        // The position is stored with y set to 0 so it can be compared with
                        // curPoint on the next check.
                        _lastPosition = transform.position;
						_lastPosition.y = 0;
                    }
                }
            }
        }
    }
}
