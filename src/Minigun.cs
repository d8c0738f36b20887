/*
 * Spinning-barrel hitscan gun: holding fire first spins the barrel up over a quarter of the reload
 * time while a looping wind-up sound plays. Once that spin-up is done, it shoots each time OnFire
 * runs. Shoot sweeps a sphere along the muzzle direction with a horizontal spread and switches the
 * audio source from the loop to a one-shot clip. AfterFireActions does not call the base version:
 * it spends ammo, sets the next idle time and starts the recoil. On an empty magazine it instead
 * starts reloading and drops the spin. Releasing fire stops the sound and winds the barrel down
 * gradually.
 */
using System;
using UnityEngine;

public class Minigun : Weapon
{
    // Minimm time the gun will spin if the player is shooting and is ready, similar to a windup sound
    private float _initialRotationTime;
    private float _elapsedRotationTime;
    /// <summary>
    /// Gates shooting in OnFire; it is cleared on release and when the magazine empties.
    /// </summary>
    private bool _barrelReady;
    private float _recoilOffset; 
    private Vector3 _originalRecoilPivotPosition;
    private float recoilCompletedPercentage;
    private float recoilelapsedTime;

    public Minigun(WeaponProperties properties, Transform transform) : base(properties, transform)
    {
        recoilCompletedPercentage = 1f;
        recoilelapsedTime = 0f;

        _barrelReady = false;
        // With a reload time of 2 s, the spin-up takes 0.5 s.
        _initialRotationTime = _reloadTime * 0.25f;
        _elapsedRotationTime = 0.0f;
        _originalRecoilPivotPosition = _pivotX.localPosition;
        _recoilOffset = -0.15f;
    }



    public Minigun(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] Barrel) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, Barrel)
    {
        _barrelReady = false;
        _initialRotationTime = _reloadTime * 0.25f;
        _elapsedRotationTime = 0.0f;
        _originalRecoilPivotPosition = _pivotX.localPosition;
        _recoilOffset = -0.15f;
    }

    protected override void OnFire(float deltaTime)
    {
        if(_barrelReady)
        {
            Shoot();
            AfterFireActions();
        } else
        {
            // Clamping holds the spin fraction at most 1, so the barrel turns at up to 1080
            // degrees per second.
            _elapsedRotationTime = Mathf.Min(_elapsedRotationTime + deltaTime, _initialRotationTime);
            if(_elapsedRotationTime >= _initialRotationTime)
            {
                _barrelReady=true;
            }
            // audio
            if (!audioSource.isPlaying)
            {
                audioSource.loop = true;
                audioSource.clip = _audioClips[0];
                audioSource.Play();
            }
            audioSource.pitch = 1.0f;

        }


        // The barrel turns on both paths: during spin-up its speed grows with the elapsed
        // fraction, and once the gun is ready it stays at full speed because the elapsed time sits
        // at its maximum.
        _extraGameObjects[0].transform.Rotate(Vector3.forward, 1080 * deltaTime * (_elapsedRotationTime / _initialRotationTime));
    }

    protected override void OnNotFiring(float deltaTime)
    {
        audioSource.Stop();
        _barrelReady = false;
        // Winding down subtracts time instead of zeroing it, so the barrel slows gradually and a
        // quick re-press needs a shorter spin-up.
        _elapsedRotationTime = Mathf.Max(_elapsedRotationTime - deltaTime, 0);
        _extraGameObjects[0].transform.Rotate(Vector3.forward, 1080 * deltaTime * (_elapsedRotationTime / _initialRotationTime));
    }
    protected override void Shoot()
    {
        var missVector = new Vector3(UnityEngine.Random.Range(-_missRatio, _missRatio), 0, UnityEngine.Random.Range(-_missRatio, _missRatio));
        var realDirection = _muzzle.transform.forward + missVector;

        var virtualPosition = _muzzle.position;
        virtualPosition.y = 0;

        //hit
        if (Physics.SphereCast(_muzzle.transform.position, _fireRadius, realDirection, out var hit, _range, _hitLayers))
        {
            _particleTransform.LookAt(hit.point);

            var hitter = hit.collider.gameObject;

            if (hitter.tag == "Enemy")
            {
                var hitZombie = hitter.gameObject.GetComponentInParent<ZombieController>();
                if (hitZombie)
				{
					hitZombie.GotShot(_damage, hit.point, realDirection.normalized);
					if (hitZombie.isDead()) Game.instance.achievements[(int)_killAchievement].quantity++;
				}
                    
            }
        }
        else
        {
            _particleTransform.LookAt(_particleTransform.position + realDirection * _range);
        }

        foreach (var ps in _particleSystems)
        {
            ps.Emit(1);
        }


        // Clears and stops the looping wind-up clip so that only the shot sound plays, with loop
        // and pitch reset first.
        audioSource.loop = false;
        audioSource.clip = null;
        audioSource.Stop();
        audioSource.pitch = 1.0f;
        audioSource.PlayOneShot(_audioClips[1]);
    }

    protected override void AfterFireActions()
    {
        // The base AfterFireActions is not called, so ammo, readiness and reloading are handled
        // entirely here.
        _currentAmmo -= 1;
        _isReady = false;

        if(_currentAmmo > 0)
        {
            // The wait before the next shot is the reciprocal of the fire rate, so 20 shots per
            // second gives 0.05 s, which is also the length of the recoil animation.
            _idleTime = 1 / _rateOfFire;
            _pivotX.transform.localPosition = _originalRecoilPivotPosition;
            recoilCompletedPercentage = 0.0f;
            recoilelapsedTime = 0;
        } else
        {
            _reloading = true;
            _idleTime = _reloadTime;
            // The HUD animation and the last clip in _audioClips play only if a LabelsHud exists
            // in the scene.
            var labelsHud = GameObject.FindObjectOfType<LabelsHud>();
            if (labelsHud)
            {
                labelsHud.reloadingIndicator.GetComponent<Animation>().Play();
                audioSource.PlayOneShot(_audioClips[_audioClips.Length - 1]);
            }
            // Emptying the magazine drops the spin to zero, so after reloading the barrel must
            // spin up fully again.
            _barrelReady = false;
            _elapsedRotationTime = 0;
        }
    }
    protected override void OnNotReady(float deltaTime)
    {

        base.OnNotReady(deltaTime);

        
        // Recoil moves out over the first half of the idle time and back over the second half,
        // along _pivotX.forward added to the local position. With _idleTime 0.05, at 0.0125 s the
        // offset is -0.075.
        if(recoilCompletedPercentage < 0.5f)
        {
            recoilelapsedTime += deltaTime;
            recoilCompletedPercentage = recoilelapsedTime / _idleTime;
            var localmove = Mathf.Lerp(0.0f, _recoilOffset, recoilCompletedPercentage * 2.0f);
            _pivotX.transform.localPosition = _originalRecoilPivotPosition + _pivotX.forward * localmove;

        } else if(recoilCompletedPercentage < 1.0f) {

            recoilelapsedTime += deltaTime;
            recoilCompletedPercentage = recoilelapsedTime / _idleTime;
            var localmove = Mathf.Lerp(_recoilOffset, 0.0f, (recoilCompletedPercentage - 0.5f) * 2.0f);
            _pivotX.transform.localPosition = _originalRecoilPivotPosition + _pivotX.forward * localmove;
        }
        
    }


}
