/*
 * Trigger that shows a tutorial image when the player's car enters it, using the ads variant while
 * a banner is showing; with setTurnMode it also switches to touch-button turning and restores the
 * earlier mode when destroyed.
 */
using UnityEngine;

public class TutorialImageSpawner : MonoBehaviour {

	[SerializeField] private GameObject theImage;
	[SerializeField] private GameObject theImageAdsEnabled;
	[SerializeField] private bool setTurnMode;
	private eInputMode previousInput;

	private Collider m_collider;
	
    public Collider collider{
        get{
            if( m_collider == null )
            {
                m_collider = GetComponent<Collider> ();
            }

            return m_collider;
        }
    }
	
	void OnTriggerEnter(Collider other)
	{

		if (other.CompareTag ("PlayerCar")) {
			// Makes the trigger fire once.
			collider.enabled = false;
			if(setTurnMode){
				previousInput = Configuration.Instance.GetTurnMode();
				// The HUD is reloaded after each mode change, here and in OnDestroy.
				Configuration.Instance.setTurnMode(eInputMode.turnTouchButton);
				HUDController hud = GameObject.FindObjectOfType<HUDController>();
				if(hud){
					hud.Reload();
				}


			}
			if( IxviRo.GetInstance().IsBannerShowing() )
			{
				Instantiate(theImageAdsEnabled , Vector3.zero ,Quaternion.identity);
			}
			else
			{
				Instantiate(theImage , Vector3.zero ,Quaternion.identity);
			}
		}

	}

	void OnDestroy(){
		// Only a step the car reached changed the mode and saved the one to restore.
		if(setTurnMode && !collider.enabled){
			Configuration.Instance.setTurnMode(previousInput);
			HUDController hud = GameObject.FindObjectOfType<HUDController>();
			if(hud){
				hud.Reload();
			}
		}
	}

	void Awake()
	{
		// An unset ads variant falls back to the plain image.
		if( theImageAdsEnabled == null )
		{
			theImageAdsEnabled = theImage;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
