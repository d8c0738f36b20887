/*
 * Spins the object about its local Z axis, easing from rest up to rotationSpeed degrees per
 * second.
 */
using UnityEngine;

public class DrillController : MonoBehaviour {

    public Transform pivot;

    private float _currentSpeed;

    public float rotationSpeed = 45f;

    private void Start()
    {
        _currentSpeed = 0f;
    }

    private void Update()
    {
        // Speed gains a fifth of rotationSpeed each second, so full speed takes five seconds.
        _currentSpeed = Mathf.Clamp(_currentSpeed + (rotationSpeed / 5f) * Time.deltaTime, 0f, rotationSpeed);
        transform.Rotate(Vector3.forward, _currentSpeed * Time.deltaTime);
    }
}
