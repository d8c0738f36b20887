/*
 * Pulls the player car back to x = 0 once it enters this trigger, optionally killing the enemies
 * attached to it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CenterCar : MonoBehaviour
{
    public bool KillZombies;
    private Collider m_collider;

    public new Collider collider
    {
        get
        {
            if (m_collider == null)
            {
                m_collider = GetComponent<Collider>();
            }
            return m_collider;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerCar"))
        {
            // Disabling the trigger stops a second entry from starting another centring routine.
            collider.enabled = false;
            if (KillZombies)
            {
                FindObjectOfType<CarController>().KillAttachedEnemies();
            }
            StartCoroutine("CenterCarRoutine");
        }
    }

    IEnumerator CenterCarRoutine()
    {
        bool adjusting = true;

        CarController _playerCar = FindObjectOfType<CarController>();

        while (adjusting)
        {
            Vector3 newVelocity = _playerCar.rigidbody.velocity;

            if (Mathf.Abs(_playerCar.transform.position.x) > 0.01f)
            {
                // Sideways velocity is twice the distance from the centre, so x = 3 gives -6 and
                // the push shrinks as the car nears the middle. The loop ends within 0.01 of the
                // centre and zeroes the x speed.
                newVelocity.x = -_playerCar.rigidbody.position.x * 2f;
                _playerCar.rigidbody.velocity = newVelocity;

                yield return null;
            }
            else
            {
                newVelocity.x = 0;
                _playerCar.rigidbody.velocity = newVelocity;
                adjusting = false;
            }
        }
    }

}
