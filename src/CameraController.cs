/*
 * Moves and turns a camera to follow a target transform on each physics step, using one of several
 * serialized view settings that hold an offset from the target and a fixed rotation. Start picks
 * the first setting and may raise the in-game views for two car types. SetTarget snaps the camera
 * into place, then FixedUpdate runs AdjustPosition and AdjustRotation, which read the current
 * setting plus a shake offset written by ShakeCameraRoutine. ChangeCamera and ChangeIngameCamera
 * swap the current setting, with the in-game choice kept in PlayerPrefs. Particle hits on the
 * camera's collider start HUD blood overlays chosen by quadrant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Maximum speed passed to Vector3.SmoothDamp when the current setting is smooth.
    /// </summary>
    [SerializeField]
    private float _speed = 5;

    /// <summary>
    /// Smoothing time shared by position and rotation damping; smaller values follow the target
    /// more tightly.
    /// </summary>
    [SerializeField]
    private float _adjustTime = 0.3f;

    /// <summary>
    /// If this is the camera for the weapon
    /// </summary>
    [SerializeField]
    private bool WeaponCamera;

    /// <summary>
    /// Index 0 is the menu view, and ChangeCamera picks the in-game view at index 1 or 2 from the
    /// stored preference. Entries are class instances, so the edits made in Start and
    /// RotateAroundTarget change these entries themselves.
    /// </summary>
    [SerializeField]
    private CameraSetting[] _cameraSettings;

    private Transform _target;

    /// <summary>
    /// Setting currently followed; it stays null until Start or ChangeCamera assigns one, and
    /// SetTarget skips positioning while it is null.
    /// </summary>
    private CameraSetting _actualCamera;

    /// <summary>
    /// Added to the position after the x clamp, so a shake can move the camera slightly past the
    /// clamp.
    /// </summary>
    private Vector3 _shakeOffset;
    private Vector3 _targetPosition;

    private bool _isAdjusting;


    /// <summary>
    /// Degrees per second used by RotateAroundTarget.
    /// </summary>
    public float _rotationSpeed = 45;

    /// <summary>
    /// Passed to SmoothDampAngle as the maximum angular speed.
    /// </summary>
    [SerializeField]
    private float _angularSpeed = 0;

    private Camera _camera;
    
    private Vector3 finalPosition;
    private Quaternion finalRotation;
    private Collider m_collider;

    public bool _debugMode;

    /// <summary>
    /// Velocity state that SmoothDamp reads and updates by ref; it must persist between steps for
    /// the damping to stay continuous.
    /// </summary>
    private Vector3 _currentSpeed;
    public bool autoRotate;
    /// <summary>
    /// Per-axis angular velocity kept between steps for SmoothDampAngle.
    /// </summary>
    private Vector3 _currentAngularSpeed;
    const float cColisiontime = 0.1f;
    private Coroutine shakeCameraCoroutine;
    private bool _isShaking;

    /// <summary>
    /// Hides the inherited Component.collider member and caches the GetComponent result on first
    /// use.
    /// </summary>
    public new Collider collider
    {
        get
        {
            if(m_collider == null)
            {
                m_collider = GetComponent<Collider>();
            }
            return m_collider;
        }
    }

    /// <summary>
    /// Camera Settings
    /// </summary>
    [System.Serializable]
    public class CameraSetting
    {
        /// <summary>
        /// Used as an offset from the target on x and z, but as an absolute height on y.
        /// </summary>
        public Vector3 Position;

        public CameraLock PositionLocks;

        /// <summary>
        /// Absolute Euler angles for the camera, not relative to the target.
        /// </summary>
        public Vector3 Rotation;

        public CameraLock RotationLocks;
        
        /// <summary>
        /// When false, position and rotation snap to the setting on every step.
        /// </summary>
        public bool smooth;

        /// <summary>
        /// Applied to the Camera only by ChangeCamera.
        /// </summary>
        [Range(1, 179)]
        public int FieldOfView = 45;

    }

    [System.Serializable]
    public struct CameraLock
    {
        public bool X;
        public bool Y;
        public bool Z;
    }

    // Use this for initialization
    void Awake ()
    {
        _camera = GetComponent<Camera>();
    }

    void Start ()
    {
        // With a single setting, _actualCamera stays null here until debug mode or ChangeCamera
        // sets it.
        if (_cameraSettings.Length > 1)
        {
		    _actualCamera = _cameraSettings[0];
        }
        
        _shakeOffset = Vector2.zero;

        if (_debugMode)
        {
            // Debug mode follows any CarController in the scene and forces the first setting even
            // when only one exists.
            SetTarget(FindObjectOfType<CarController>().transform);
            _actualCamera = _cameraSettings[0];
        }

        // For these two car types, every in-game setting is raised one unit and widened by 8
        // degrees, so a field of view of 45 becomes 53. Index 0, the menu view, is left unchanged.
        if (FindObjectOfType<Game>().playerCar.getCarType() == ePlayerCarType.CarHarvester || FindObjectOfType<Game>().playerCar.getCarType() == ePlayerCarType.CarGigaHorse)
        {
            for (int i = 1; i < _cameraSettings.Length; i++)
            {
                _cameraSettings[i].Position.y++;
                _cameraSettings[i].FieldOfView += 8;
            }
        }

    }


    void FixedUpdate()
    {
        // Without a target, or on the weapon camera, the camera is left where it is.
        if (!_target || WeaponCamera)
            return;

        AdjustPosition();

        AdjustRotation();
    }

    /// <summary>
    /// Here we decide the behaiviour of the adjustment of the position of the camera
    /// </summary>
    private void AdjustPosition()
    {
        Vector3 newPos = _target.position + _actualCamera.Position;
        
        if (_actualCamera.smooth)
        {
            // Only the x component keeps the damped value, because y and z are overwritten below.
            newPos = Vector3.SmoothDamp(transform.position, newPos, ref _currentSpeed, _adjustTime, _speed, Time.fixedDeltaTime);	
        }
	
        // Height comes from the setting's y alone and z follows the target rigidly, so only
        // sideways motion lags.
        newPos.y =  _actualCamera.Position.y;
        newPos.z =  _target.position.z + _actualCamera.Position.z;
        
        // Keeps the camera between x -9.3 and 9.3; a target at x 12 with a zero x offset puts the
        // camera at 9.3.
        newPos.x = Mathf.Clamp(newPos.x, -9.3f, 9.3f);

        transform.position = newPos + _shakeOffset;
    }

    /// <summary>
    /// The rotation of the camera
    /// </summary>
    private void AdjustRotation()
    {
        Vector3 newRot = _actualCamera.Rotation;
        
        if (_actualCamera.smooth)
        {
            // SmoothDampAngle works on the shortest arc, so going from 359 to 1 degree turns 2
            // degrees rather than 358.
            newRot.x = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.x, newRot.x, ref _currentAngularSpeed.x, _adjustTime, _angularSpeed);
            newRot.y = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, newRot.y, ref _currentAngularSpeed.y, _adjustTime, _angularSpeed);
            newRot.z = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.z, newRot.z, ref _currentAngularSpeed.z, _adjustTime, _angularSpeed);
        }

        transform.rotation = Quaternion.Euler(newRot);
    }

    public void RotateAroundTarget()
    {
        // Rotation about world up by one step of _rotationSpeed; at 45 degrees per second and a
        // 0.02 second fixed step, that is 0.9 degrees.
        Quaternion rotationAmount = Quaternion.AngleAxis(_rotationSpeed * Time.fixedDeltaTime, Vector3.up);
       
        Vector3 sourceVector = _actualCamera.Position;
        sourceVector = rotationAmount * sourceVector;

        // Writes back into the shared setting, so the orbit accumulates across calls and stays in
        // _cameraSettings.
        _actualCamera.Position = sourceVector;

        Quaternion ActualRotation = Quaternion.Euler(_actualCamera.Rotation);

        Quaternion otroQ = Quaternion.Euler(_actualCamera.Rotation);

        // With A as the current rotation and R as the step, this gives A times A inverse times R
        // times A, which is R times A. The view yaws about world up by the same step as the
        // offset, so it keeps facing the target.
        otroQ *=Quaternion.Inverse(ActualRotation) * rotationAmount * ActualRotation;


        _actualCamera.Rotation = otroQ.eulerAngles;
    }

    public void ShakeCamera(float duration, float magnitude, float speed)
	{
	}

    public IEnumerator ShakeCameraRoutine(float duration, float magnitude, float speed)
    {
        _isShaking = true;
        float elapsed = 0.0f;

        // Used to randomize the direction the camera is moved
        float randomStart = Random.Range(-1000.0f, 1000.0f);
        _shakeOffset = Vector3.zero;
        while (elapsed < duration)
        {
            // Advances by frame time and yields once per frame, while AdjustPosition applies the
            // offset on physics steps.
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // The damper falls linearly from 1 to 0, so the shake dies out; with magnitude 0.5 at
            // half the duration, offsets reach at most 0.25.
            float damper = 1.0f - percentComplete;

            // speed sets how fast the noise is sampled, and the random start picks a different
            // stretch of noise for each shake.
            float alpha = randomStart + speed * percentComplete;

            // map to [-1, 1]
            float x = Mathf.PerlinNoise(0f, alpha) * 2.0f - 1.0f;
            float y = Mathf.PerlinNoise(0f, alpha) * 2.0f - 1.0f;

            x *= magnitude * damper;
            y *= magnitude * damper;

            _shakeOffset.x = x;
            _shakeOffset.y = y;
            _shakeOffset.z = 0;

            yield return null;
        }


        // Cleared at the end so no residual offset stays in the camera position.
        _shakeOffset = Vector3.zero;
        _isShaking = false;
    }

    /// <summary>
    /// Set the target (Player Car) to move and rotate around with it
    /// </summary>
    /// <param name="target">Player Car</param>
    public void SetTarget(Transform target)
    {
        // The target is stored even when null, and a null target makes FixedUpdate stop following.
        _target = target;

        if (!_target) return;

        _shakeOffset = Vector3.zero;

        if (_actualCamera == null)
            return;

        // Snaps straight to the setting, without smoothing and without the x clamp used in
        // AdjustPosition.
        Vector3 newPos = _target.position + _actualCamera.Position;

        newPos.z =  _target.position.z + _actualCamera.Position.z;
        newPos.y = _actualCamera.Position.y;

        transform.position = newPos;	
    }

    public IEnumerator MoveToPosition(Vector3 position)
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// We are using this for now, but we should have a different method for changing the camera view.
	/// Maybe we use this in the future when we have different view and options in the game.
    /// </summary>
    /// <param name="camera"></param>
    public void ChangeCamera(int camera)
    {
        // Out-of-range indices are ignored and the current view stays.
        if (camera < 0 || camera >= _cameraSettings.Length)
        {
            return;
        }

        //El 0 es la de Menu
        if (camera == 0)
        {
            _actualCamera = _cameraSettings[0];
            _camera.fieldOfView = _cameraSettings[0].FieldOfView;
        }

        else
        {
            // Any valid index other than 0 selects the in-game view saved under IngameCamera,
            // defaulting to 1; the argument's own value is not used beyond that.
            int ingameCamera = PlayerPrefs.GetInt("IngameCamera",1);
            _actualCamera = _cameraSettings[ingameCamera];
            _camera.fieldOfView = _cameraSettings[ingameCamera].FieldOfView;

        }
    }

    public void ChangeIngameCamera()
    {
        // Toggles the saved view between 1 and 2, then applies it; passing 1 to ChangeCamera only
        // selects the in-game branch.
        if (PlayerPrefs.GetInt("IngameCamera", 1) == 1)
        {
            PlayerPrefs.SetInt("IngameCamera", 2);
        }
        else
        {
            PlayerPrefs.SetInt("IngameCamera", 1);
        }
       
        ChangeCamera(1);
    }



    public void ChangeCamera()
    {
    }

    /// <summary>
    /// For Blood VFX
    /// </summary>
    /// <param name="other"></param>
    public void OnParticleCollision(GameObject other)
    {
        // Unity calls this when particles hit this object. The event array is sized with
        // GetSafeCollisionEventSize, and GetCollisionEvents returns how many entries it filled.
        ParticleSystem part = other.GetComponent<ParticleSystem>();
        int collCount = part.GetSafeCollisionEventSize();
        ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[collCount];

        int length = part.GetCollisionEvents(gameObject,collisionEvents);

        // Without a HUD there is nowhere to show the effect, so the hits are dropped.
        HUDController hud = FindObjectOfType<HUDController>();

        if (hud == null)
            return;

        for (int i = 0; i < length; i++)
        {
            Vector3 pos = collisionEvents[i].intersection;

            // Each hit picks one of four overlays by comparing the hit point with the centre of
            // this collider; a point left of and below the centre plays bloodDownLeft.
            if (pos.x < collider.bounds.center.x)
            {
                if (pos.y < collider.bounds.center.y)
                {
                    hud.bloodDownLeft.Rewind();
                    hud.bloodDownLeft.enabled = true;
                    hud.bloodDownLeft.gameObject.SetActive(true);
                    hud.bloodDownLeft.Play();
                }
                else
                {
                    hud.bloodUpLeft.Rewind();
                    hud.bloodUpLeft.enabled = true;
                    hud.bloodUpLeft.gameObject.SetActive(true);
                    hud.bloodUpLeft.Play();
                }
            }
            else
            {
                if (pos.y < collider.bounds.center.y)
                {
                    hud.bloodDownRight.Rewind();
                    hud.bloodDownRight.enabled = true;
                    hud.bloodDownRight.gameObject.SetActive(true);
                    hud.bloodDownRight.Play();
                }
                else
                {
                    hud.bloodUpRight.Rewind();
                    hud.bloodUpRight.enabled = true;
                    hud.bloodUpRight.gameObject.SetActive(true);
                    hud.bloodUpRight.Play();
                }
            }
        }
    }
}
