/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class VFXPool : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
