/*
 * Hitscan gun that sweeps a sphere along the muzzle direction with a random horizontal spread. It
 * damages the first ZombieController found on an object tagged Enemy and counts a kill toward the
 * weapon's achievement. After each shot, AfterFireActions resets the X pivot and restarts a recoil
 * animation. OnNotReady plays that recoil back over the idle time, moving the pivot out to
 * _recoilOffset along local forward and then back to rest.
 */
using UnityEngine;

public class Machinegun : Weapon
{
    /// <summary>
    /// The negative value pulls the pivot back along its local forward axis.
    /// </summary>
    private float _recoilOffset;
    private Vector3 _originalRecoilPivotPosition;
    private float recoilCompletedPercentage;
    private float recoilelapsedTime;

    public Machinegun(WeaponProperties properties, Transform transform) : base(properties, transform)
    {
        _originalRecoilPivotPosition = _pivotX.localPosition;

        _recoilOffset = -0.05f;
        // Starting at 1 keeps OnNotReady from moving the pivot until the first shot sets this to
        // 0.
        recoilCompletedPercentage = 1.0f;
        recoilelapsedTime = 0;
    }

	
    public Machinegun(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, null)
    {
        _originalRecoilPivotPosition = _pivotX.localPosition;
        _recoilOffset = -0.05f;
        recoilCompletedPercentage = 1.0f;
        recoilelapsedTime = 0;
    }

    public override void OnDrawGizmos()
    {
        
        base.OnDrawGizmos();
    }

    protected override void Shoot()
    {
        // The spread has no Y component, so shots only stray horizontally, each axis by up to
        // _missRatio.
        var missVector = new Vector3(UnityEngine.Random.Range(-_missRatio, _missRatio), 0, UnityEngine.Random.Range(-_missRatio, _missRatio));
        var realDirection = _muzzle.transform.forward + missVector;

        var virtualPosition = _muzzle.position;
        virtualPosition.y = 0;

        //hit
        if (Physics.SphereCast(_muzzle.transform.position, _fireRadius, realDirection, out var hit, _range, _hitLayers))
        {
            // The particle transform is turned toward the hit point, or on a miss toward a point
            // at full range, so the emitted particle follows the shot.
            _particleTransform.LookAt(hit.point);

            var hitter = hit.collider.gameObject;

            if (hitter.tag == "Enemy")
            {
                var hitZombie = hitter.gameObject.GetComponentInParent<ZombieController>();
                if (hitZombie)
				{
					hitZombie.GotShot(_damage, hit.point, realDirection.normalized);
					// isDead is checked after GotShot, so it reflects the damage of this shot.
					if(hitZombie.isDead()) Game.instance.achievements[(int)_killAchievement].quantity++;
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

        audioSource.PlayOneShot(_audioClips[0]);
    }

    protected override void AfterFireActions()
    {
        base.AfterFireActions();
        // Resetting the pivot first makes each recoil start from rest, even when the previous
        // recoil was cut short.
        _pivotX.transform.localPosition = _originalRecoilPivotPosition;
        recoilCompletedPercentage = 0.0f;
        recoilelapsedTime = 0;
    }

    protected override void OnNotReady(float deltaTime)
    {

        base.OnNotReady(deltaTime);

        
        // Worked example with _idleTime 0.2: the pivot reaches the full offset at 0.05 s (25%). It
        // holds there until 0.1 s, because Lerp clamps the negative t of the second branch, and it
        // is back at rest at 0.2 s.
        if(recoilCompletedPercentage < 0.25f)
        {
            recoilelapsedTime += deltaTime;
            recoilCompletedPercentage = recoilelapsedTime / _idleTime;
            var localmove = Mathf.Lerp(0.0f, _recoilOffset, recoilCompletedPercentage * 4.0f);
            _pivotX.transform.localPosition = _originalRecoilPivotPosition + Vector3.forward * localmove;

        } else if(recoilCompletedPercentage < 1.0f) {

            recoilelapsedTime += deltaTime;
            recoilCompletedPercentage = recoilelapsedTime / _idleTime;
            var localmove = Mathf.Lerp(_recoilOffset, 0.0f, (recoilCompletedPercentage - 0.5f) * 2.0f);
            _pivotX.transform.localPosition = _originalRecoilPivotPosition + Vector3.forward * localmove;
        }
        
    }
}
