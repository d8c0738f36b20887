/*
 * Animates the child line renderers as jittering arcs along local Z, and once a second damages
 * zombies caught in a short sphere cast ahead. Start sizes the lines and schedules ZapZombies.
 * Update redraws the arc points every updateRate seconds.
 */
using UnityEngine;

public class ElectricFieldController : MonoBehaviour {

    public Material material;

    private LineRenderer[] lineRenderers;
    private float updateTimer; 

    public float yOffset = .5f;
    public float xOffset = .15f;
    public float zDistanceDifference = .15f;
    public int minInnerSegments = 4;
    public int maxInnerSegments = 6;
    public int segments = 4;
    public float lenght = 4.55f;
    public float updateRate = .2f;
    public LayerMask zombieLayer;

    public float _damage = 10f;

    // Use this for initialization
    void Start() {
        updateTimer = 0;
        lineRenderers = GetComponentsInChildren<LineRenderer>();
        // Adds the two end vertices to the inner count, so the default of 4 gives 6 vertices.
        // UpdateLinePositions relies on this total.
        segments += 2;
        foreach (var lr in lineRenderers)
        {
            lr.material = material;
            lr.SetVertexCount(segments);
            lr.SetPosition(0, Vector3.zero);
            lr.SetPosition(segments-1, Vector3.zero + (Vector3.forward * lenght));
        }

        // The first zap comes after one second and then repeats every second, apart from the
        // frame-based arc redraw.
        InvokeRepeating("ZapZombies", 1.0f, 1.0f);

    }


    private void ZapZombies()
    {
        RaycastHit[] hits;
        // Casts a sphere of radius 0.2 for 4.5 units forward and hits only colliders on
        // zombieLayer.
        hits = Physics.SphereCastAll(transform.position, .2f, transform.forward, 4.5f, zombieLayer.value);
        foreach (RaycastHit hit in hits)
        {
            // The controller is looked up on the hit collider's parent, so each hit collider must
            // have a parent object.
            ZombieController zombieController = hit.collider.transform.parent.gameObject.GetComponent<ZombieController>();
            if (zombieController)
            {
                zombieController.DoDamage(_damage, false);
            }
        }
    }
	
    // Update is called once per frame
	void Update () {
        updateTimer += Time.deltaTime;
        // Resetting to zero instead of subtracting updateRate drops any overshoot, so redraws come
        // slightly less often than updateRate.
        if (updateTimer >= updateRate)
        {
            updateTimer = 0;
            UpdateLinePositions();
        }
	}

    void UpdateLinePositions()
    {

        foreach (var lr in lineRenderers)
        {
            // The endpoints keep their Z at 0 and lenght, but shift up or down by up to yOffset.
            lr.SetPosition(0, Vector3.zero + (Vector3.up * Random.Range(-yOffset, yOffset)));
            lr.SetPosition(segments-1, Vector3.zero + (Vector3.forward * lenght) + (Vector3.up * Random.Range(-yOffset, yOffset)));

            for (int i = 1; i <segments-1; i++)
            {
                // Inner points are spaced evenly along the length: with 6 vertices (5 gaps) and a
                // length of 4.55, each step is 0.91, plus or minus zDistanceDifference.
                Vector3 pos = new Vector3(Random.Range(-xOffset, xOffset),
                Random.Range(-yOffset, yOffset), (i * (lenght / (segments - 1)) + Random.Range(-zDistanceDifference, zDistanceDifference)));
                lr.SetPosition(i, pos);
            }
 
        }

    }

}
