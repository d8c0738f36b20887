/*
 * Draws a two-point line from this object to an end point and fades it out, then asks the object's
 * other components to go inactive. DrawTracer sets up the line and starts the fade, and Update
 * lowers the alpha each frame until fadeTime has passed.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(PoolObject))]
public class BulletTracer : MonoBehaviour {
	
	LineRenderer lineRenderer;
	bool vanishing;
	float elapsedTime;
	float fadeTime;
	Color startColor;
	Color endColor;
	void Awake () {
		lineRenderer = GetComponent<LineRenderer>();
	}
	
	void Init () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(vanishing)
		{
			//animated
			elapsedTime+=Time.deltaTime;
			if(elapsedTime >= fadeTime)
			{
				vanishing = false;
				lineRenderer.enabled = false;
                // DontRequireReceiver means no error is raised when no component on this object
                // handles SetInactive.
                SendMessage("SetInactive",SendMessageOptions.DontRequireReceiver);
                
            }
			else
			{
				// Alpha falls linearly to zero. For example, 0.1 s into a 0.4 s fade, a start
				// alpha of 0.8 becomes 0.6. The end color fades the same way.
				float alpha = startColor.a - (startColor.a*(elapsedTime/fadeTime));
				Color tempColor = startColor;
				tempColor.a = alpha;
				
				alpha = endColor.a - (endColor.a*(elapsedTime/fadeTime));
				Color tempColor2 = endColor;
				tempColor2.a = alpha;
				lineRenderer.SetColors(tempColor,tempColor2);
			}
		}
	}
	
	public void DrawTracer(Vector3 endPoint,float startWidth, float endWidth, Color startColor, Color endColor, float fadeTime)
	{
		lineRenderer.enabled = true;
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetColors(startColor, endColor);
		lineRenderer.SetWidth(startWidth, endWidth);
		lineRenderer.SetPosition(0,transform.position);
		lineRenderer.SetPosition(1,endPoint);
		this.startColor = startColor;
		this.endColor = endColor;
		this.fadeTime = fadeTime;
		vanishing = true;
		elapsedTime = 0;
		
	}
}
