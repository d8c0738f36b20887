/*
 * When the player car enters this trigger, it passes the four flags to the GUI manager's LimitHUD
 * to restrict the HUD controls.
 */
using UnityEngine;

public class ControlEnabler : MonoBehaviour
{
    public bool enableFire, enableMovement, enableReload, enablePause;

    Collider m_collider;
    public Collider collider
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
            // Turning off the collider makes the trigger act only once.
            collider.enabled = false;
            GuiManager.instance.LimitHUD(enableMovement, enableFire, enableReload, enablePause);
        }
    }
}
