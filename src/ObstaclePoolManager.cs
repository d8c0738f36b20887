/*
 * Manages a group of child obstacles. Reset and Init send Disable or Init to each direct child.
 * Children report back through OnChildDisable, and when every child has reported, this object gets
 * a SetInactive message. OnChildCollision marks every ObstacleController below it inactive.
 */
using UnityEngine;

public class ObstaclePoolManager : MonoBehaviour {

	private int _inactiveChilds = 0;

	private PoolObject _poolObject;

	public Vector2 obstacleModuleSize;


	public void Reset(){
		foreach(Transform child in transform){
			child.gameObject.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Init(){
		_inactiveChilds = 0;
		foreach(Transform child in transform){
			child.gameObject.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnChildCollision(){
		foreach(ObstacleController oc in GetComponentsInChildren<ObstacleController>()){
			oc.isActive = false;
		}
	}

	void OnChildDisable(){
		_inactiveChilds++;
		// Init sets the count back to zero. Because the check is for equality, reports beyond the
		// child count do not send SetInactive again.
		if(_inactiveChilds == transform.childCount){
			this.SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
		}
	}


	void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;

		Gizmos.color = Color.red;

		Vector3 drawSize = new Vector3(obstacleModuleSize.x * 3, 2f, obstacleModuleSize.y * 3);
		Gizmos.DrawWireCube(Vector3.up, drawSize);

	}
}
