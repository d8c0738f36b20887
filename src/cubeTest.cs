/*
 * Start places 25 copies of the first prefab, then 225 of the second, 2 units apart along x from 0
 * to 498. From 0.5 seconds on, it drops a cube every 0.5 seconds at a random x 0–1000, y 5, z
 * 0–50.
 */
using UnityEngine;

public class cubeTest : MonoBehaviour {
	public GameObject theCube;
	public GameObject theRBCube;
	public GameObject dropCube;

	// Use this for initialization
	void Start () {
		for(int i = 0; i < 25; ++i){
		GameObject itsaCube = Instantiate(theCube
			, new Vector3(i*2,0,0)
		    , Quaternion.identity);
		}
		for(int i = 25; i < 250; ++i){
		GameObject itsaCube = Instantiate(theRBCube
			, new Vector3(i*2,0,0)
			, Quaternion.identity);
		}
		InvokeRepeating("SpawnFallingCube",0.5f,0.5f);
	}

	void SpawnFallingCube(){
		Instantiate(dropCube
			        , new Vector3 (Random.Range (0f, 1000f), 5, Random.Range (0f, 50f))
			        , Quaternion.identity);

	}

	// Update is called once per frame
	void Update () {
		
	}
}
