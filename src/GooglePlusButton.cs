/*
 * Unity component with only empty Start and OnDestroy methods.
 */
using UnityEngine;

  
public class GooglePlusButton : MonoBehaviour 
{	
		
	void Start () 
	{	
	}
	

	void OnDestroy(){
	}

}
