/*
 * Charge-and-release beam: holding fire builds charge up to the reload time, and the barrel spin,
 * particle emission and the pitch of a looping charge sound all rise with it. Releasing fire
 * shoots once if at least a tenth of the full charge was built. Shoot sweeps a capsule along the
 * aimed direction and scales both damage and beam width by the charge fraction. It then has the
 * LazahControllah draw the beam to the hit point or to full range. OnFire, OnNotReady and Reload
 * are empty, so only OnFirePressed and OnNotFiring drive this weapon, and no ammo is spent here.
 */
using System;
using UnityEngine;

public class PlasmaCannon : Weapon
{
	private float _initialRotationTime;
	private float _elapsedRotationTime;
	private float _fullyChargedTime;
	private bool _barrelReady;
	private LazahControllah _lazah;

	public PlasmaCannon(WeaponProperties properties, Transform transform) : base(properties, transform)
	{
		_fullyChargedTime = _reloadTime;
		// With a reload time of 3 s, a full charge takes 3 s and the minimum charge for a shot
		// takes 0.3 s.
		_initialRotationTime = _fullyChargedTime * 0.1f;
		// Needs at least two extra objects: index 0 is the part that spins while charging, and
		// index 1 carries the LazahControllah.
		_lazah = properties.extraGameObjects[1].GetComponent<LazahControllah>();

		foreach (var ps in _particleSystems)
		{
			// 4 is the resting emission rate, restored after every release.
			ps.emissionRate = 4;
		}
	}
	
	public PlasmaCannon(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] Barrel) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, Barrel)
	{
		_fullyChargedTime = _reloadTime;
		_initialRotationTime = _fullyChargedTime * 0.1f;
		_lazah = Barrel[1].GetComponent<LazahControllah>();

		foreach (var ps in _particleSystems)
		{
			ps.emissionRate = 4;
		}
	}

	protected override void OnNotReady(float deltaTime) {}

	protected override void OnFire(float deltaTime)
	{
	}

	protected override void OnFirePressed(float deltaTime)
	{
		_elapsedRotationTime = Mathf.Min(_elapsedRotationTime + deltaTime, _fullyChargedTime);
		
		if (_elapsedRotationTime >= _initialRotationTime)
		{
			// Reaching the minimum charge arms the release; _isReady stays set until
			// AfterFireActions clears it after the shot.
			_isReady = true;
		}

		// Worked example: holding 1.5 s of a 3 s full charge gives t 0.5, so emission is 30, pitch
		// is 1 and the shot deals half damage.
		var t = _elapsedRotationTime / _fullyChargedTime;
		
		_extraGameObjects[0].transform.Rotate(Vector3.forward * 1080f * t * deltaTime);
		foreach (var ps in _particleSystems)
		{
			ps.emissionRate = t * 60;
		}

		if (!audioSource.isPlaying)
		{
			audioSource.loop = true;
			audioSource.clip = _audioClips[0];
			audioSource.Play();
		}

		audioSource.pitch = t * 2.0f;
	}

	protected override void OnNotFiring(float deltaTime)
	{
		// Releasing fire shoots only if the minimum charge was reached; an early release keeps the
		// charge without firing and stops the looping charge sound, which the next press starts again.
		if (_isReady)
		{
			Shoot();
			AfterFireActions();
		}
		else if (audioSource.loop)
		{
			audioSource.loop = false;
			audioSource.Stop();
		}

		foreach (var ps in _particleSystems)
		{
			ps.emissionRate = 4;
		}
	}

	protected override void Shoot()
	{
		var missVector = new Vector3(UnityEngine.Random.Range(-_missRatio, _missRatio), 0, UnityEngine.Random.Range(-_missRatio, _missRatio));
		var realDirection = _muzzle.transform.forward + missVector;
		var muzzleEnd = _muzzle.position + realDirection * _range;

		var virtualPosition = _muzzle.position;
		virtualPosition.y = 0;


		//yolo scope
		{
			// The charge fraction is read here, before AfterFireActions resets the elapsed time to
			// 0.
			var t = _elapsedRotationTime / _fullyChargedTime;
			//hit
			if (Physics.CapsuleCast(_muzzle.position, virtualPosition, _fireRadius, realDirection, out var hit, _range,
				_hitLayers))
			{
				var hitter = hit.collider.gameObject;

				if (hitter.tag == "Enemy")
				{
					var hitZombie = hitter.gameObject.GetComponentInParent<ZombieController>();
					if (hitZombie)
					{
						hitZombie.GotShot(_damage * t, hit.point, realDirection.normalized);
						if(hitZombie.isDead()) Game.instance.achievements[(int)_killAchievement].quantity++;
					}
				}

				// On a hit the beam stops at the hit point; otherwise it reaches full range.
				muzzleEnd = hit.point;
			}

			audioSource.loop = false;
			audioSource.clip = null;
			audioSource.Stop();
			audioSource.pitch = 1.0f;
			audioSource.PlayOneShot(_audioClips[1]);
			// Beam width grows with charge: a fire radius of 0.5 at t 0.5 gives 0.25.
			_lazah.ShootLazer(muzzleEnd, _fireRadius * t, _fireRadius * t, Color.red, 0.3f);
		}
    }

	protected override void AfterFireActions()
	{
		_isReady = false;
        _elapsedRotationTime = 0f;
    }

	protected override void Reload()
	{
	}
}
