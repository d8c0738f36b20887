using UnityEngine;

/// <summary>
/// A generic class for a GUI component. Can be used to control behavior common to all GUI components.
/// </summary>
public class GuiBehaviour : MonoBehaviour
{
    /// <summary>
    /// Only stored here; ignoring input when false is up to code that reads it.
    /// </summary>
    [SerializeField]
    protected bool _inputActive;

    /// <summary>
    /// If false, all input should be ignored.
    /// </summary>
    public bool inputActive
    {
        get { return _inputActive; }
        set { _inputActive = value; }
    }

    /// <summary>
    /// Always returns the current value set inside the GameObject.
    /// </summary>
    public virtual bool activeSelf
    {
        get { return gameObject.activeSelf; }
    }

    /// <summary>
    /// Always returns the current value set inside the Scene.
    /// </summary>
    public virtual bool activeInHierarchy
    {
        get { return gameObject.activeInHierarchy; }
    }

    /// <summary>
    /// By default sets whether this component gameobject is active inside the scene or not.
    /// </summary>
    public virtual void SetGuiActive(bool value)
    {
        // Deactivating the GameObject also stops its Update calls and running coroutines.
        gameObject.SetActive(value);
    }
}
