/*
 * Shows a billboard health bar that is visible only between zero and full health. Setting Health
 * rescales the bar object along x and shows or hides every child sprite renderer. Init sets the
 * maximum and fills the bar. FixedUpdate keeps the bar turned toward the main camera.
 */
using UnityEngine;
public class HealthBar : MonoBehaviour {
    [SerializeField]
    private GameObject _healthBar;
    [SerializeField]
    private float _maxHealth;
    [SerializeField]
    private float _health;
    private Camera _mainCamera;
    private Camera mainCamera {
        get {
            if(_mainCamera == null) {
                _mainCamera = Camera.main;
            }
            return _mainCamera;
        }
    }

    public float MaxHealth {
        get { return _maxHealth; }
        set { _maxHealth = value; }
    }

    public float Health {
        get { return _health; }
        set {
            _health = value;
            if (MaxHealth > 0) {
                // The x scale is health over max times 100, so 50 of 200 gives 25; with a max of
                // zero or less, the scale is left untouched to avoid dividing by zero.
                _healthBar.transform.localScale = new Vector3(_health / MaxHealth * 100, 1, 1);
            }
            if (_health < MaxHealth && _health > 0) {
                SetVisible(true);
            } else {
                SetVisible(false);
            }
        }
    }

    public void SetVisible(bool value) {
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in spriteRenderers) {
            // Only renderers whose state differs are written.
            if (spriteRenderer.enabled != value)
                spriteRenderer.enabled = value;
        }
    }

    public void Init(float maxHealth) {
        MaxHealth = maxHealth;
        // Assigning through Health runs the scale and visibility update, and the bar is then
        // hidden regardless.
        Health = MaxHealth;
        SetVisible(false);
    }
    private void Start() {
        SetVisible(false);
    }

    private void FixedUpdate() {
        if(!mainCamera) {
            return;
        }
        // Looks along the line from the camera through the bar, so the bar's face is toward the
        // camera. Yaw is then zeroed.
        var rotation = Quaternion.LookRotation(transform.position - mainCamera.transform.position, Vector3.up);
        var eulerAngles = rotation.eulerAngles;
        eulerAngles.y = 0;
        rotation.eulerAngles = eulerAngles;
        transform.rotation = rotation;
    }
}
