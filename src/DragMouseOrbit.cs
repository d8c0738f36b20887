/*
 * Orbits the camera around a target given through setTarget, turning touch drags into rotation
 * velocity and two-finger pinches into distance changes. Each LateUpdate, once a target exists,
 * leerTouch adds to velocityX and velocityY, which move the stored yaw and pitch. Pitch is
 * clamped, the camera is placed distance units behind the target, and the velocities decay, so a
 * drag keeps turning the camera briefly after release.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse drag Orbit with zoom")]
public class DragMouseOrbit : MonoBehaviour
{
    public float distance = 4f;
    public float xSpeed = 2.5f;
    public float ySpeed = 2.5f;
    public float yMinLimit = 5f;
    public float yMaxLimit = 80f;
    public float distanceMin = 3f;
    public float distanceMax = 4f;
    public float smoothTime = 2f;

    Transform target;

    float rotationYAxis = 0.0f;
    float rotationXAxis = 0.0f;

    float velocityX = 0.0f;
    float velocityY = 0.0f;

    /// <summary>
    /// Yaw and pitch are seeded from the rotation before it is overwritten below, so LateUpdate
    /// starts from the earlier rotation, not from the fixed one.
    /// </summary>
    void Start() {
        Vector3 angles = transform.eulerAngles;
        rotationYAxis = angles.y;
        rotationXAxis = angles.x;

        Rigidbody rigidbody = GetComponent<Rigidbody>();
        if (rigidbody) {
            rigidbody.freezeRotation = true;
        }

        //THIS IS THE INITIALIZATION FOR THE CAMERA -7.085715
        gameObject.transform.position = new Vector3(-0.2000211f, 1.680671f, -7.085715f);
        gameObject.transform.rotation = Quaternion.Euler(new Vector3(13.73f, 0, 0));
    }

    void OnEnable() {
    }

    void LateUpdate() {
        if (target) {
            leerTouch();
            rotationYAxis += velocityX;
            rotationXAxis -= velocityY;

            rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);
            Quaternion fromRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0f);
            Quaternion toRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
            Quaternion rotation = toRotation;

            //ZOOM
            if (Input.touchCount == 2) {
                if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                    if (Input.GetTouch(1).phase == TouchPhase.Moved) {
                        Vector3 touchDeltaMag = (Input.GetTouch(0).position - Input.GetTouch(1).position);
                        Vector3 prevTouchDeltaMag = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));

                        if (touchDeltaMag.magnitude > prevTouchDeltaMag.magnitude) {
                            distance = Mathf.Clamp(distance - Time.fixedDeltaTime * 5f, distanceMin, distanceMax);
                        } else {
                            distance = Mathf.Clamp(distance + Time.fixedDeltaTime * 5f, distanceMin, distanceMax);
                        }
                    }
                }
            }

            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            // Puts the camera distance units behind the target; identity rotation, distance 4 and
            // a target at the origin give (0,0,-4).
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;

            // Exponential decay: with deltaTime 0.02 and smoothTime 2, each velocity keeps 96% per
            // frame.
            velocityX = Mathf.Lerp(velocityX, 0f, Time.deltaTime * smoothTime);
            velocityY = Mathf.Lerp(velocityY, 0f, Time.deltaTime * smoothTime);
        }
    }

    /// <summary>
    /// Wraps at most one turn, then clamps: 370 becomes 10 and stays within 5..80, while -370
    /// becomes -10 and is clamped to 5.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Adds velocity once per moving touch, so two moving fingers add twice. Yaw scales with
    /// distance: xSpeed 2.5, axis 1 and distance 4 add 0.2.
    /// </summary>
    void leerTouch() {
        foreach (Touch touch in Input.touches) {
            Vector3 pos = Vector3.zero;
            pos.x = touch.position.x;
            pos.y = touch.position.y;

            if (touch.phase == TouchPhase.Moved) {
                velocityX += xSpeed * Input.GetAxis("Mouse X") * distance * 0.02f;
                velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;
            }
        }
    }

    public void setTarget(Transform _val) {
        target = _val;
    }

    /// <summary>
    /// Equal distanceMin and distanceMax make the pinch clamp always return _distance.
    /// </summary>
    public void setTarget(Transform _val, float _distance) {
        target = _val;
        distance = _distance;
        distanceMin = _distance;
        distanceMax = _distance;
    }
}
