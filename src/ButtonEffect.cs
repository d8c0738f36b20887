/*
 * Gives the button a press highlight from touch input. Each frame it walks Input.touches, as long
 * as Start found a camera named GUI Camera, and sends each touch phase to a press, move or release
 * handler. A press casts a ray from that camera; if the ray hits this object it sets the pressed
 * flag and paints the pressed color. A move keeps the pressed color only while the flag is set and
 * the ray still hits this object. A release clears the flag and restores the release color, as
 * does OnEnable.
 */
using UnityEngine;

public class ButtonEffect : MonoBehaviour {

	[SerializeField] SpriteRenderer[] _ButtonRenders;
	[SerializeField] Color _ColorPressed = Color.grey;
	[SerializeField] Color _ColorRelease = Color.white;
    [SerializeField] bool Animate = true;

    private Camera _camera;
    private bool pressed;
    private bool state = true;

    void Start () {

		foreach(Camera c in Camera.allCameras)
			if(c.name == "GUI Camera")
				_camera = c;

		// An empty serialized array falls back to the child sprite renderers found at Start;
		// inactive children are left out because no include-inactive flag is passed.
		if(_ButtonRenders.Length < 1)
			_ButtonRenders = GetComponentsInChildren<SpriteRenderer>();

        pressed = false;
    }

    private void OnEnable()
    {
        for (int i = 0; i < _ButtonRenders.Length; i++)
            _ButtonRenders[i].color = _ColorRelease;

        pressed = false;
    }

    void Update () {
		// Without the GUI camera there is nothing to cast rays from, so input is ignored.
		if(!_camera)
			return;
        CheckTouch();        
	}

    private void CheckTouch()
    {        
        CheckOnMobile();
    }

    void OnPointerPressed(Vector3 pointer)
    {
        RaycastHit hit = new RaycastHit();
        // The ray is limited to 20 units and to a mask holding only this object's layer bit. For
        // example, layer 5 gives 1 << 5 = 32, so objects on other layers neither count nor block
        // the ray.
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1 << this.gameObject.layer))
        {

            GameObject objectHit = hit.transform.gameObject;
            if (objectHit == this.gameObject)
            {
                pressed = true;
                SetButtonSpriteRenderersColor(_ColorPressed);
            } 
        }
    }

    void OnPointerRelease(Vector3 pointer)
    {
        pressed = false;
        SetButtonSpriteRenderersColor(_ColorRelease);
    }

    void OnPointerStay(Vector3 pointer)
    {
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1 << this.gameObject.layer))
        {

            GameObject objectHit = hit.transform.gameObject;
            if (objectHit == this.gameObject && pressed)
            {
                SetButtonSpriteRenderersColor(_ColorPressed);
                return;
            }
        }

        SetButtonSpriteRenderersColor(_ColorRelease);
    }

    void SetButtonSpriteRenderersColor(Color to)
    {
        // The first renderer stands for all of them. If it already has the target color nothing is
        // written, which spares the per-frame move calls from rewriting every renderer; an empty
        // array does nothing.
        if(_ButtonRenders.Length > 0 && _ButtonRenders[0].color != to)
        {
            for (int i = 0; i < _ButtonRenders.Length; i++)
                _ButtonRenders[i].color = to;
        }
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
        // Each touch is handled in turn, so with several fingers a later touch in the same frame
        // can override the color set by an earlier one. Stationary and canceled phases call no
        // handler.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerPressed(new Vector3(touch.position.x,touch.position.y, 0));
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
    
    public void State(bool pState)
    {
        state = pState;
    }
}
