/*
 * On contact with an object tagged PlayerCar, it asks VFXController to play a car explosion on
 * this object and spins its Rigidbody with the same force vector. If _setOnFire is set, it keeps
 * the flame it gets back so Disable can later stop the flame and detach it.
 */
using UnityEngine;

public class Explodable : MonoBehaviour {

	[SerializeField]
	private Vector3 explosionForce = new Vector3(100000, 100000, 0f);

	[SerializeField]
	private bool _destroyObject = false;

	[SerializeField]
	private bool _setOnFire = true;

	private GameObject flameEffect;

	public void Disable(){
		if(flameEffect){
			flameEffect.GetComponent<FlameController>().Disable();
			flameEffect.transform.parent = null;
			flameEffect = null;
		}
	}

	public void MakeInvisible()
	{
		this.GetComponent<Renderer>().enabled = false;
	}

	void OnCollisionEnter (Collision col)
	{
		GameObject go = col.gameObject;

		if (go && go.tag == "PlayerCar") {
			var force = explosionForce;
			// The x force pushes away from the hit side. A contact to the left of this object
			// gives +x, one to the right gives −x.
			force.x = col.contacts[0].point.x < this.transform.position.x ? explosionForce.x : -explosionForce.x;

			if(_setOnFire) {
				// The out argument stores the created flame in flameEffect. Disable needs this to
				// stop and detach it.
				VFXController.instance.CarExplosion (
					this.gameObject, 
					Vector3.zero,
					force,
					out flameEffect);
			} else {
				VFXController.instance.CarExplosion (
					this.gameObject, 
					Vector3.zero,
					force);
			}

			// The force vector is used as torque, so its components set how hard the object spins
			// around each axis.
			this.GetComponent<Rigidbody>().AddTorque(force);

			if(_destroyObject) {
				MakeInvisible();
			}
		}
	}
}
