using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// While this trigger overlaps damaging obstacles, it pushes the player car sideways away from each
/// one, unless the car has crashed. Trigger enter and exit keep a list of the overlapping obstacle
/// colliders. Each physics step, FixedUpdate walks that list, drops destroyed entries and applies
/// velocity changes to the car's rigidbody. Update turns a check flag back on 0.1 s after it goes
/// off.
/// </summary>
public class PullAside : MonoBehaviour
{
    [SerializeField]
    private CarController _carController;

    private CapsuleCollider capsuleCollider;

    [SerializeField]
    private float moveSpeed = 0.5f;

    public float pushForce = 75f;

    private float _raspaditaCheckTime = 0.1f;

    private Rigidbody m_playerCarRigidbody;    public Rigidbody playerCarRigidbody
    {
        get
        {
            // Cached on first use from the serialized car controller, which must be assigned.
            if (m_playerCarRigidbody == null) m_playerCarRigidbody = _carController.GetComponent<Rigidbody>();
            return m_playerCarRigidbody;
        }
    }
    
    private Collider m_collider;    public new Collider collider
    {
        get
        {
            if (m_collider == null) m_collider = GetComponent<Collider>();
            return m_collider;
        }
    }

    // Use this for initialization
    void Start()
    {
		// The as cast gives null when this object's collider is not a CapsuleCollider.
		capsuleCollider = GetComponent<Collider> () as CapsuleCollider;
    }

    private Vector3 _currentVelocity;

    private void Update()
    {
        // After the flag has been off for _raspaditaCheckTime seconds, it turns back on and the
        // timer restarts.
        if (!_raspaditaCheckEnabled)
        {
            _raspaditaElapsed += Time.deltaTime;

            if (_raspaditaElapsed >= _raspaditaCheckTime)
            {
                _raspaditaElapsed = 0f;
                _raspaditaCheckEnabled = true;
            }
        }
    }

    private List<Collider> _stayCheckColliders;

    private bool _raspaditaCheckEnabled;

    private float _raspaditaElapsed;

    public List<Collider> stayCheckColliders
    {
        get
        {
            if (_stayCheckColliders == null) _stayCheckColliders = new List<Collider>();
            return _stayCheckColliders;
        }
    }

    private void OnDisable()
    {
        // Emptied on disable so that stale entries cannot push the car after the object is enabled
        // again.
        stayCheckColliders.Clear();
    }

    private void OnTriggerExit(Collider other)
    {
        stayCheckColliders.Remove(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Every Obstacle-tagged object must carry an ObstacleController, because its doesDamage is
        // read directly.
        if (other.gameObject.tag == "Obstacle" && other.gameObject.GetComponent<ObstacleController>().doesDamage) 
        {
            stayCheckColliders.Add(other);
        }
    }

    private void FixedUpdate()
    {

        if (_carController.isCrashed)
        {
            return;
        }

        Collider collider;

        // The loop runs backward so that removing a null entry does not shift items it has not
        // visited yet.
        for (int i = stayCheckColliders.Count - 1; i >= 0; i--)
        {
            collider = stayCheckColliders[i];
            if (collider != null)
            {
                // Forward speed as a fraction of maxSpeed scales the push. For example, at 10
                // units/s with a max of 20, the push is half of baseHandlingAcceleration.
                float speedPercentage = playerCarRigidbody.velocity.z / _carController.maxSpeed;


                // An obstacle at a smaller x pushes the car right, and any other obstacle pushes
                // it left.
                if (collider.transform.position.x < transform.position.x)
                {
                    // counterSpeed times 3 is -6 times the lateral velocity, so an x velocity of 1
                    // becomes -5 before the push is added.
                    float counterSpeed = -playerCarRigidbody.velocity.x * 2f;
                    playerCarRigidbody.AddForce(Vector3.right * counterSpeed * 3f, ForceMode.VelocityChange);
                    playerCarRigidbody.AddForce(Vector3.right * _carController.baseHandlingAcceleration * speedPercentage, ForceMode.VelocityChange);
                }
                else
                {
                    float counterSpeed = -playerCarRigidbody.velocity.x * 2f;
                    playerCarRigidbody.AddForce(Vector3.right * counterSpeed * 3f, ForceMode.VelocityChange);
                    playerCarRigidbody.AddForce(Vector3.left * _carController.baseHandlingAcceleration * speedPercentage, ForceMode.VelocityChange);

                }

                if (_raspaditaCheckEnabled)
                {
                }
            }
            else
            {
                stayCheckColliders.Remove(collider);
            }
        }
    } 
}
