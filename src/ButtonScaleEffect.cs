/*
 * Shrinks this object to half its Start scale while a touch presses on it, and restores the scale
 * on release or when the touch slides off. Every frame it walks Input.touches and sends each phase
 * to a handler. Each handler casts a ray from the camera named GUI Camera, limited to 20 units and
 * to this object's layer. No pressed flag is kept; the current scale is the only state.
 */
using UnityEngine;

public class ButtonScaleEffect : MonoBehaviour {

    private Camera _camera;
    [SerializeField] SpriteRenderer[] _ButtonRenders;
    Vector3 initialScale;
    
    // Use this for initialization
    void Start () {

        foreach (Camera c in Camera.allCameras)
            if (c.name == "GUI Camera")
                _camera = c;

        if (_ButtonRenders.Length < 1)
            _ButtonRenders = GetComponentsInChildren<SpriteRenderer>();

        // Captured once at Start; a press then sets half of it on every axis. For example, (2, 2,
        // 1) becomes (1, 1, 0.5), and a release or slide-off puts back (2, 2, 1).
        initialScale = transform.localScale;
    }
	
	// Update is called once per frame
	void Update () {
        CheckTouch();      
    }

    private void CheckTouch()
    {
        CheckOnMobile();
    }

    void OnPointerPressed(Vector3 pointer)
    {
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1 << this.gameObject.layer))
        {
            GameObject objectHit = hit.transform.gameObject;
            if (objectHit == this.gameObject)
            {
                transform.localScale = initialScale*0.5f;
            }
        }
    }

    void OnPointerRelease(Vector3 pointer)
    {
        // The release restores the scale only when the ray still hits this object. Lifting the
        // finger elsewhere leaves whatever scale the last move set.
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1 << this.gameObject.layer))
        {
            GameObject objectHit = hit.transform.gameObject;
            if (objectHit == this.gameObject)
            {
                transform.localScale = initialScale;
            }
        }
    }

    void OnPointerStay(Vector3 pointer)
    {
        RaycastHit hit = new RaycastHit();
        // A move restores the scale when the ray misses everything or hits another object on the
        // layer; a move that stays on this object keeps the current scale.
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1 << this.gameObject.layer))
        {
            GameObject objectHit = hit.transform.gameObject;
            if (objectHit != this.gameObject)
            {
                transform.localScale = initialScale;
            }
        }else
            transform.localScale = initialScale;
    }

    private void CheckOnEditor()
    {
        if (Input.GetMouseButtonDown(0))
            OnPointerPressed(Input.mousePosition);
        else if (Input.GetMouseButton(0))
            OnPointerStay(Input.mousePosition);
        else if (Input.GetMouseButtonUp(0))
            OnPointerRelease(Input.mousePosition);
    }

    private void CheckOnMobile()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerPressed(new Vector3(touch.position.x, touch.position.y, 0));
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerRelease(new Vector3(touch.position.x, touch.position.y, 0));
            }
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerStay(new Vector3(touch.position.x, touch.position.y, 0));
            }
        }
    }
}
