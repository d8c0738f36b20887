/*
 * Turns touches into named messages for UI colliders. Each Update with a listener, ReadTouch maps
 * each handled touch's phase to OnPointerDown, OnPointerHold or OnPointerUp. These raycast from
 * the camera against UIMask up to 15 units and message the listener with the hit collider's name
 * plus an event suffix. _lastClickedGOs holds objects pressed and not yet released, and
 * _touchedThisFrame holds objects hit this frame. CheckPointerUp, run after each ReadTouch pass,
 * releases any pressed object not hit this frame, then clears the frame list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component lets you pass the touch screen state into a NGUI hierarchy via SendMessage.
/// </summary>
/// <example>
/// Example Usage:    
/// Add <c>"using UnityEngine"</c> to a C# script, then add the following functions to do something with the collider object once triggered.  
/// <code>
/// protected virtual void OnPointerHold(DragEventArgs args)
/// {
///		//code
/// } 
/// </code>
/// Example function names: OnPointerHold, OnPointerDown, OnPointerUp, OnClick
/// </example>

public class GuiController : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private GameObject listener;

    public GameObject Listener
    {
        set
        {
            listener = value;
        }

        get
        {
            return listener;
        }
    }

    /// <summary>
    /// Only colliders on these layers are hit by the pointer raycasts.
    /// </summary>
    [SerializeField]
    private LayerMask UIMask;

    /// <summary>
    /// When set, down, hold and up events reach every collider along the ray instead of only the
    /// nearest.
    /// </summary>
    [SerializeField]
    private bool _clickPassThrough;

    /// <summary>
    /// Like _clickPassThrough, but only for hold events.
    /// </summary>
    [SerializeField]
    private bool _dragPassThrough;

    /// <summary>
    /// When set, sliding a held touch onto a new collider sends the listener OnPointerDown for it;
    /// no OnButtonDown is sent to the object.
    /// </summary>
    public bool touchDownOnHover = false;

    [SerializeField]
    private bool autoSetListener = true;

    /// <summary>
    /// When set, every touch is processed; otherwise only the first one.
    /// </summary>
    public bool multitouch;

    /// <summary>
    /// Objects pressed and not yet released; OnClick goes only to objects in this list.
    /// </summary>
    [SerializeField]
    private List<GameObject> _lastClickedGOs;

    [SerializeField]
    private List<GameObject> _touchedThisFrame;

    private Vector2 _lastMousePosition;

    /// <summary>
    /// The camera falls back to an object named GUI Camera, then to any camera in the scene. The
    /// listener defaults to this object when autoSetListener is set.
    /// </summary>
    private void Start()
    {
        _lastClickedGOs = new List<GameObject>();
        _touchedThisFrame = new List<GameObject>();

        if (!_camera)
        {
            GameObject guiCameraGO = GameObject.Find("GUI Camera");

            if (guiCameraGO)
            {
                _camera = guiCameraGO.GetComponent<Camera>();
            }
            else
            {
                _camera = FindObjectOfType<Camera>();
            }
        }

        if (!listener && autoSetListener)
            listener = gameObject;
    }

    private void Update()
    {
        if (listener != null)
        {
            ReadTouch(Time.deltaTime);
        }
    }

    private void OnPointerDown(Vector2 position)
    {
        Ray ray = _camera.ScreenPointToRay(position);
        RaycastHit[] hits;

        if (_clickPassThrough)
            hits = Physics.RaycastAll(ray, 15, UIMask);
        else
        {
            // A single Raycast into a one-element array lets one loop serve both modes. When
            // nothing is hit, hits[0].collider is null and the loop skips it.
            hits = new RaycastHit[1];
            Physics.Raycast(ray, out hits[0], 15, UIMask);
        }

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider)
            {
                if (!_lastClickedGOs.Contains(hit.collider.gameObject))
                {
                    _lastClickedGOs.Add(hit.collider.gameObject);
                }

                if (!_touchedThisFrame.Contains(hit.collider.gameObject))
                {
                    _touchedThisFrame.Add(hit.collider.gameObject);
                }

                PointerEventArgs args;
                args.position = position;
                args.gameObject = hit.collider.gameObject;
                // The method name is built from the collider name: a collider named Play calls
                // PlayOnPointerDown. DontRequireReceiver makes a missing method a no-op.
                listener.SendMessage(hit.collider.name + "OnPointerDown", args, SendMessageOptions.DontRequireReceiver);
                hit.collider.gameObject.SendMessage("OnButtonDown", args, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnPointerHold(Vector2 position, Vector2 deltaPosition, float deltaTime)
    {
        Ray ray = _camera.ScreenPointToRay(position);
        RaycastHit[] hits;

        if (_clickPassThrough || _dragPassThrough)
            hits = Physics.RaycastAll(ray, 15, UIMask);
        else
        {
            hits = new RaycastHit[1];
            Physics.Raycast(ray, out hits[0], 15, UIMask);
        }

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider)
            {
                if (touchDownOnHover)
                {
                    if (!_lastClickedGOs.Contains(hit.collider.gameObject))
                    {
                        _lastClickedGOs.Add(hit.collider.gameObject);
                        PointerEventArgs pointerEvent;
                        pointerEvent.gameObject = hit.collider.gameObject;
                        pointerEvent.position = position;
                        listener.SendMessage(hit.collider.name + "OnPointerDown", pointerEvent, SendMessageOptions.DontRequireReceiver);
                    }
                }

                if (!_touchedThisFrame.Contains(hit.collider.gameObject))
                {
                    _touchedThisFrame.Add(hit.collider.gameObject);
                }

                DragEventArgs args;
                // Unlike the down and up args, drag args carry the world-space hit point, not the
                // screen position.
                args.position = hit.point;
                args.deltaPosition = deltaPosition;
                args.deltaTime = deltaTime;
                args.gameObject = hit.collider.gameObject;
                listener.SendMessage(hit.collider.name + "OnPointerHold", args, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnPointerUp(Vector2 position)
    {
        Ray ray = _camera.ScreenPointToRay(position);
        RaycastHit[] hits;

        if (_clickPassThrough)
            hits = Physics.RaycastAll(ray, 15, UIMask);
        else
        {
            hits = new RaycastHit[1];
            Physics.Raycast(ray, out hits[0], 15, UIMask);
        }

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider)
            {
                PointerEventArgs args;
                args.position = position;
                args.gameObject = hit.collider.gameObject;

                // A click needs an earlier press still listed here; an object the finger slid off
                // was already released by CheckPointerUp and gets no click. This handler does not
                // mark the object as touched, so CheckPointerUp releases it this same frame unless
                // another touch hits it.
                if (_lastClickedGOs.Contains(hit.collider.gameObject))
                {
                    listener.SendMessage(hit.collider.name + "OnClick", args, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

    }

    private void CheckPointerUp()
    {
        if (_lastClickedGOs.Count > 0)
        {
            // Walking backwards keeps RemoveAt from shifting entries not yet visited. Destroyed
            // objects compare equal to null and are dropped without an up event.
            for (int i = _lastClickedGOs.Count - 1; i >= 0; i--)
            {
                if (_lastClickedGOs[i] == null)
                {
                    _lastClickedGOs.RemoveAt(i);
                    continue;
                }

                // A pressed object not hit this frame is released: the finger lifted, slid off, or
                // was Canceled, a phase ReadTouch does not dispatch. The release args carry a zero
                // position.
                if (!_touchedThisFrame.Contains(_lastClickedGOs[i]))
                {
                    PointerEventArgs args;
                    args.position = Vector2.zero;
                    args.gameObject = _lastClickedGOs[i];
                    listener.SendMessage(_lastClickedGOs[i].name + "OnPointerUp", args, SendMessageOptions.DontRequireReceiver);
                    _lastClickedGOs[i].SendMessage("OnButtonUp", args, SendMessageOptions.DontRequireReceiver);
                    _lastClickedGOs.RemoveAt(i);
                }
            }
        }

        // Clearing here makes each frame's hits count only toward that frame's release check.
        _touchedThisFrame.Clear();
    }

    private void ReadTouch(float deltaTime)
    {
        // Phases other than Began, Ended, Stationary and Moved send nothing. With no touches,
        // CheckPointerUp still runs and releases every pressed object.
        if (multitouch)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    OnPointerDown(touch.position);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    OnPointerUp(touch.position);
                }
                else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
                {
                    OnPointerHold(touch.position, touch.deltaPosition, touch.deltaTime);
                }
            }
        }
        else if (Input.touches.Length > 0)
        {
            Touch touch = Input.touches[0];

            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(touch.position);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(touch.position);
            }
            else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
            {
                OnPointerHold(touch.position, touch.deltaPosition, touch.deltaTime);
            }
        }
        CheckPointerUp();
    }
}
