/*
 * Sizes this sprite once, in Start, against the orthographic camera's view, whose width over
 * height is camera.aspect. ScaleToFill scales evenly until the view is covered, and ScaleToFit
 * until the whole sprite fits inside. StretchToFill scales the two axes separately and leaves
 * extra room when a banner shows.
 */
using UnityEngine;

public class BackGroundScale: MonoBehaviour 
{
	[SerializeField]
	private ScaleMode scaleMode ;
	[SerializeField]
	private Camera camera ;
	[SerializeField]
	private SpriteRenderer spriteRenderer ;
	[SerializeField]
	private bool bannerOffset;


	void Start () 
	{
		float w1 = spriteRenderer.bounds.size.x;
		float h1 = spriteRenderer.bounds.size.y;
		
		float w2 = camera.aspect;
		float h2 = 1f;
		
		float ratio1 = w1 / h1;
		float ratio2 = w2 / h2;
		


		switch (scaleMode) 
		{
		case ScaleMode.ScaleToFill:
			// A sprite wider than the view is matched on height, so its width overflows. Example:
			// orthographicSize 5 and aspect 1.5 give a 15 by 10 view. A 4 by 2 sprite has ratio 2,
			// above 1.5, so s = 10 / 2 = 5 and it becomes 20 by 10.
			if (ratio1 > ratio2) 
			{
				float s = (camera.orthographicSize * 2) / spriteRenderer.bounds.size.y;
				this.transform.localScale = Vector3.one * s;
			}
			else 
			{
				float s = camera.orthographicSize * camera.aspect * 2 / spriteRenderer.bounds.size.x;
				this.transform.localScale = Vector3.one * s;
			}
			break;


		case ScaleMode.ScaleToFit:
			if (ratio1 <= ratio2) 
			{
				float s = (camera.orthographicSize * 2) / spriteRenderer.bounds.size.y;
				this.transform.localScale = Vector3.one * s;
			}
			else 
			{
				float s = camera.orthographicSize * camera.aspect * 2 / spriteRenderer.bounds.size.x;
				this.transform.localScale = Vector3.one * s;
			}
			break;

		case ScaleMode.StretchToFill:
			Vector3 w2h2 = camera.WorldToScreenPoint(spriteRenderer.bounds.size);
			// The banner allowance is added in screen pixels, 32, 50 or 90 depending on screen
			// height, before the size is turned back into world units.
			if(bannerOffset && IxviRo.GetInstance().IsBannerShowing())
			{

				if(Screen.height < 400){
					w2h2.y += 32;;
				}else if(Screen.height >= 400 && Screen.height <= 720){
					w2h2.y += 50;;
				}else{
					w2h2.y += 90;;
				}
			}
			w2h2 = camera.ScreenToWorldPoint(w2h2);
			this.transform.localPosition = Vector3.up * (w2h2.y - spriteRenderer.bounds.size.y)  / 2;
			float a = camera.aspect;
			float ratio3 = w2h2.x /w2h2.y;
			float ratio4 = a / ratio3;
			 
			if (ratio3 > ratio2) 
			{
				float s = (camera.orthographicSize * 2) / w2h2.y;

				this.transform.localScale 
				= Vector3.up * s
				+ Vector3.right * s * ratio4
				+ Vector3.forward;
			}
			else 
			{
				float s = camera.orthographicSize * camera.aspect * 2 / spriteRenderer.bounds.size.x;

				this.transform.localScale 
				= Vector3.up * s / ratio4
				+ Vector3.right * s
				+ Vector3.forward;
			}
			break;
		}
	}
}
