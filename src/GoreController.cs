/*
 * Fades out the particle system on the same object by cutting its emission rate by a fixed amount
 * each second: at the default 0.15, it is 1.5 lower after ten seconds.
 */
using UnityEngine;

public class GoreController : MonoBehaviour {
    private ParticleSystem m_particleSystem;
    public ParticleSystem particleSystem {
        get {
            if(m_particleSystem == null) {
                m_particleSystem = GetComponent<ParticleSystem>();
            }
            return m_particleSystem;
        }
    }
    [SerializeField]
    private float dampAmmount = 0.15f;
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        particleSystem.emissionRate -= dampAmmount * Time.deltaTime;
	}
}
