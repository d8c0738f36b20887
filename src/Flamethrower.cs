/*
 * Fires flame particles from the muzzle and passes damage, damage rate and burn time to a
 * FlamethrowerController found under the particle transform. Each particle's velocity is built
 * from the car's motion, the muzzle direction and a random spread. Both constructors find that
 * controller, switch the flame light off and take the Rigidbody of a CarController in the scene if
 * one exists. Sound uses two sources: the weapon's own source plays a start clip once, and a
 * looping source added to the weapon's GameObject follows it. OnFire starts both sources, while
 * OnNotFiring and an empty magazine in AfterFireActions stop them.
 */
using System;
using UnityEngine;

public class Flamethrower : Weapon
{
    private Rigidbody carRigidBody;
    private Light flameLight;
    private AudioSource startAudio;
    private AudioSource loopAudio;
    private FlamethrowerController flamethrowerController;

    public Flamethrower(WeaponProperties properties, Transform transform) : base(properties, transform)
    {
	    flamethrowerController = _particleTransform.GetComponentInChildren<FlamethrowerController>();
	    // The controller receives the reciprocal of _rateOfFire, so a rate of 10 gives 0.1; Shoot
	    // sets this value and the damage again on every shot.
	    flamethrowerController.fireDamageRate = 1 / _rateOfFire;
	    flamethrowerController.damage = _damage;
	    flamethrowerController.timeOnFire = 3;

        flameLight = flamethrowerController.flameLight;
        // If no CarController exists, carRigidBody stays null and Shoot later looks for a
        // Rigidbody in the weapon transform's parents.
        var carController = GameObject.FindObjectOfType<CarController>();
        if (carController)
        {
            carRigidBody = carController.GetComponent<Rigidbody>();
        }

        if (flameLight)
        {
            flameLight.enabled = false;
        }

        //AUDIO
        startAudio = audioSource;
		startAudio.clip = _audioClips[0];
        startAudio.loop = false;

        // A second source is needed because the loop is queued to start while the start clip is
        // still playing on the first one; this constructor needs at least two audio clips.
        loopAudio = transform.gameObject.AddComponent<AudioSource>();
        loopAudio.clip = _audioClips[1];
        loopAudio.loop = true;

        loopAudio.Stop();
        startAudio.Stop();
    }
	
    /// <summary>
    /// Given no audio clips, this constructor starts with the clip the weapon's audio source holds
    /// and loops no sound after it.
    /// </summary>
    public Flamethrower(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, null)
    {
	    flamethrowerController = _particleTransform.GetComponentInChildren<FlamethrowerController>();
	    flamethrowerController.fireDamageRate = 1 / _rateOfFire;
	    flamethrowerController.damage = _damage;
	    flamethrowerController.timeOnFire = 3;

	    flameLight = flamethrowerController.flameLight;
        var carController = GameObject.FindObjectOfType<CarController>();
        if (carController)
        {
            carRigidBody = carController.GetComponent<Rigidbody>();
        }

        if (flameLight)
        {
            flameLight.enabled = false;
        }

        startAudio = audioSource;
        loopAudio = transform.gameObject.AddComponent<AudioSource>();
        loopAudio.loop = true;
    }

    protected override void OnFire(float deltaTime)
    {
		// audio
        if (!startAudio.isPlaying && !loopAudio.isPlaying)
        {
            startAudio.Play();
            // Delaying the loop by the start clip's length makes it begin as that clip ends, and
            // checking both sources above keeps held fire from restarting the pair every frame.
            loopAudio.PlayDelayed(startAudio.clip.length);
        }

		base.OnFire(deltaTime);		
    }

    protected override void OnNotFiring(float deltaTime)
    {
        base.OnNotFiring(deltaTime);

        if (flameLight)
        {
            flameLight.enabled = false;
        }

		startAudio.Stop();
		loopAudio.Stop();
	}

	protected override void AfterFireActions()
    {
		base.AfterFireActions();

		// Only an empty magazine silences the flames here; between ordinary shots the sounds keep
		// running.
		if (_currentAmmo <= 0)
		{
			startAudio.Stop();
			loopAudio.Stop();
		}
	}

	protected override void Shoot()
		{

        Vector3 velocity;
        // The Rigidbody lookup is retried on every shot until one is found; without any, the
        // flames inherit no motion.
        if (!carRigidBody)
            carRigidBody = _transform.GetComponentInParent<Rigidbody>();
        if (carRigidBody)
        {
            velocity = carRigidBody.velocity;
        }
        else
        {
            velocity = Vector3.zero;
        }

        // Worked example: a car velocity of (10, 0, 20) becomes (4, 0, 12.5) after these two
        // steps, before the muzzle term is added.
        velocity.z -= 7.5f;
        velocity.x *= 0.4f;

        var missVector = new Vector3(UnityEngine.Random.Range(-_missRatio, _missRatio), UnityEngine.Random.Range(-_missRatio, _missRatio), UnityEngine.Random.Range(-_missRatio, _missRatio));
			// Each spread component is drawn between -_missRatio and _missRatio, and the shifted
			// forward vector is scaled by half the range, so a range of 20 multiplies it by 10.
			velocity += (_muzzle.transform.forward + missVector) * _range / 2;

            // The store upgrades come after the constructor, so the flames take the weapon's
            // current damage and rate.
            flamethrowerController.damage = _damage;
            flamethrowerController.fireDamageRate = 1 / _rateOfFire;

            // Emits one particle of size 1 at the muzzle with a random lifetime of 2.25 to 3.25
            // seconds, using only the first particle system.
            _particleSystems[0].Emit(_muzzle.transform.position, velocity, 1.0f, UnityEngine.Random.Range(2.25f, 3.25f), Color.white);

            if (flameLight)
            {
                // The light is switched off again in OnNotFiring.
                flameLight.enabled = true;
            }
	}
}
