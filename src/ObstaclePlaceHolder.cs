using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ObstaclePlaceHolder : MonoBehaviour {

    private LevelModuleController _moduleController;

	
	public Vector2 obstacleSize = new Vector2(2,1);
	
	public bool create = false;
	
	public bool random = false;

    public bool canFlip;

	public float randRotation;
	
	public List<GameObject> obstacles;

    public LevelModuleController moduleController
    {
        get {
            if (_moduleController == null && transform.parent != null)
            {
                _moduleController = transform.parent.GetComponent<LevelModuleController>();
            }
            return _moduleController;
        }

    }
	
	#region Unity_Methods
	
	// Update is called once per frame
	void Update ()
	{
		if (create){
			create = false;
			CreateObstacles();
		}
	}
	#endregion
	
	#region Public_Methods

	#endregion
	
	#region Private_Methods
	
	void CreateObstacles(){

		//Clean up
		for(int i = transform.childCount - 1; i >= 0; i--){
			DestroyImmediate(transform.GetChild(i).gameObject);
		}

        //Get a new object
        GameObject choosedObstacle = obstacles[Random.Range(0, obstacles.Count)];

        //Adding it
        GameObject go = Instantiate(choosedObstacle, transform.position, transform.rotation);

        //Parenting it
        go.transform.parent = this.transform;

        //Setting local position
        go.transform.localPosition = Vector3.zero;

        //Random rotation
        go.transform.localRotation = Quaternion.Euler(canFlip ? new Vector3(0, Random.Range(-randRotation, randRotation) + Random.Range(0, 2) * 180, 0) : new Vector3(0, Random.Range(-randRotation, randRotation) , 0));

	}

	void OnDrawGizmos()
	{
        if (moduleController != null)
        {
            Gizmos.matrix = transform.localToWorldMatrix;

            Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.3f);

            obstacleSize = new Vector2(1, 1);
            foreach (GameObject obstacle in obstacles)
            {

                if (obstacle != null)
                {
                    ObstaclePoolManager pm = obstacle.GetComponent<ObstaclePoolManager>();
                    if (pm != null)
                    {
                        obstacleSize.x = Mathf.Max(obstacleSize.x, pm.obstacleModuleSize.x);
                        obstacleSize.y = Mathf.Max(obstacleSize.y, pm.obstacleModuleSize.y);
                    }

                }

            }

            Vector3 drawSize = new Vector3(obstacleSize.x * moduleController.moduleBlockSize.x, 2f, obstacleSize.y * moduleController.moduleBlockSize.y);

            //only draw gizmo if it has no obstacle
            if (transform.childCount == 0){
			    Gizmos.DrawCube(Vector3.up, drawSize);
            }
            			
        }

	}
	#endregion
}
