/*
 * Destroys its object once it has no children left; while children remain, it lowers the emission
 * rate of each system in childBlood every frame.
 */
using UnityEngine;

public class FiambreController : MonoBehaviour {
    public float _emissionRateDamping = 1f;
    private float _originalEmissionRate;
    private ParticleSystem[] childBlood;
    // Use this for initialization
    void Start () {
        var particles = GetComponentsInChildren<ParticleSystem>();
        if(particles.Length > 0) {
            _originalEmissionRate = particles[0].emissionRate;
        }        
    }
	
	// Update is called once per frame
	void Update () {
        if(transform.childCount == 0) {
            Destroy(gameObject);
        } else {
            if(childBlood != null) {
                foreach (var particleSystem in childBlood) {
                    // The cut is proportional to the current rate: with damping 1 at 60 fps, a
                    // rate of 30 drops by 0.5 this frame.
                    var dampingAmmount = particleSystem.emissionRate * _emissionRateDamping * Time.deltaTime;
                    particleSystem.emissionRate -= dampingAmmount;
                }
            }
        }
	}


}
