/*
 * Drops splatter decals under a moving particle object. A decal is placed at most decalsPerSec
 * times per second, and only after the object has moved more than minimumDistance from the last
 * one. Each decal is placed just above the surface hit by a ray cast down on the Default layer,
 * faces into that surface, is shrunk and spun at random, and is destroyed after lifeTime.
 */
using UnityEngine;

public class particleDecal : MonoBehaviour
{
    public float lifeTime = 5.0F;
    public int decalsPerSec = 3;
    public float minimumDistance = 0.1f;
    public GameObject splatterDecal;

    private float _elapsedTime;
    private Vector3 _lastPosition;
    private LayerMask layerFloor;
    private ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[16]; //this is here so it doesnt generate garbade each frame

    void Start()
    {
        _elapsedTime = 0;
        _lastPosition = Vector3.zero;
        // In Unity, Default is layer 0, so the mask is 1 and the ray hits only that layer.
        layerFloor = 1 << LayerMask.NameToLayer("Default"); //ignore all layers except the floor
    }

    void Update()
    {
        if (!splatterDecal)
            return;

        _elapsedTime += Time.deltaTime;

        // The timer resets only when both the time and distance checks pass. _lastPosition starts
        // at the origin, so the first decal needs the object more than minimumDistance from there.
        if (_elapsedTime >= 1.0f / decalsPerSec && Vector3.Distance(_lastPosition, transform.position) > minimumDistance)
        {
            _elapsedTime = 0;

            // Broadcasts a ray of given layer downwards 
            // to project onto a layer on the ground
            RaycastHit hit;
            if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, layerFloor))
            {
                GameObject decal = Instantiate(splatterDecal,
                hit.point + hit.normal * 0.02f, Quaternion.identity);
                decal.transform.forward = -hit.normal;
                float value = Random.value;
                // Random.value is between 0 and 1. It scales x and y by the same amount and leaves
                // z unchanged.
                decal.transform.localScale = new Vector3(decal.transform.localScale.x * value, decal.transform.localScale.y * value, decal.transform.localScale.z);

                float angle = Random.Range(0, 359);
                decal.transform.RotateAround(hit.point, hit.normal, angle);
                Destroy(decal, lifeTime);
                // This is updated only on a hit, so a ray that misses does not move the spacing
                // reference.
                _lastPosition = transform.position;
            }
        }
    }
}
