/*
 * Moves a physics body through a stack of waypoints. Callers push points with SetNextMovePoint,
 * and each UpdateMovement call, given a frame time by an outside caller, steers toward the current
 * point. On arrival it pops the next point, and it stops once none remain. Points therefore come
 * back out last-pushed first.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour {
    public bool fakePhysics;
    public bool canMove;
    /// <summary>
    /// Cap on stored points: SetNextMovePoint drops any point pushed while the stack already holds
    /// this many.
    /// </summary>
    public int movePointMemory = 15;
    public float maxSpeed;
    public float currentMoveSpeed;
    public float acceleration;
    public Stack<Vector3> _currentMovePoints;
    public Vector3 _currentMovePoint;
    private bool _isMoving = false;
    private bool _isDead = false;
    private HealthController _health;
    private Rigidbody m_rigidbody;
    public Rigidbody rigidbody {
        get {
            if( m_rigidbody == null) {
                m_rigidbody = GetComponent<Rigidbody>();
            }
            return m_rigidbody;
        }
    }
    private void Awake() {
        _health = GetComponent<HealthController>();
        _currentMovePoints = new Stack<Vector3>();
    }


    public void SetNextMovePoint(Vector3 point) {
        if (_currentMovePoints.Count < movePointMemory) _currentMovePoints.Push(point);
    }

    public void UpdateMovement(float deltaTime) {
        // A point counts as reached within 0.01 units; until then the same target is kept.
        if (Vector3.Distance(transform.position, _currentMovePoint) < 0.01) {
            if (_currentMovePoints.Count > 0) {
                _currentMovePoint = _currentMovePoints.Pop();
            } else {
                _isMoving = false;
                return;
            }
        }
        // Speed grows by acceleration per second, up to maxSpeed.
        currentMoveSpeed = Mathf.Min(currentMoveSpeed + acceleration * deltaTime, maxSpeed);
        transform.LookAt(_currentMovePoint);
        // Velocity is overwritten rather than added to, so the body heads straight at the point at
        // the current speed.
        rigidbody.velocity = transform.forward * currentMoveSpeed;
    }
}
