/*
 * Fires a horizontal fan of sphere casts from the muzzle after emitting muzzle particles and
 * playing the shot sound; each cast damages the first zombie it hits. The shotgun has no fields of
 * its own, so both constructors only pass their arguments on.
 */
using UnityEngine;

public class Shotgun : Weapon
{

    public Shotgun(WeaponProperties properties, Transform transform) : base(properties, transform)
    {
    }


	public Shotgun(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, null)
    {
    }


    protected override void Shoot()
    {
        foreach(var ps in _particleSystems)
        {
            ps.Emit(1);
        }

        _particleSystem.Emit(68);
        
        audioSource.PlayOneShot(_audioClips[0]);

        float shotgunAngle = 15;

        // The angle steps by 1.25 degrees from -7.5 up to, but not including, 7.5, giving 12
        // casts; a zombie hit by several casts takes damage from each one.
        for(float i = -shotgunAngle/2.0f; i < shotgunAngle/2.0f; i += shotgunAngle / 12.0f)
        {
            Vector3 direction = _muzzle.transform.forward;
            // Each ray keeps the muzzle's pitch and is only turned around the world up axis.
            Quaternion rotation = Quaternion.AngleAxis(i, Vector3.up);
            direction = rotation * direction;

            RaycastHit hit;
            var virtualPosition = _muzzle.position;
            virtualPosition.y = 0;

            if (Physics.SphereCast(_muzzle.transform.position, _fireRadius, direction, out hit, _range, _hitLayers))
            {
                GameObject hitter = hit.collider.gameObject;

                if (hitter.tag == "Enemy")
                {
                    var hitZombie = hitter.gameObject.GetComponentInParent<ZombieController>();
                    if (hitZombie)
					{
						hitZombie.GotShot(_damage, hit.point, direction.normalized);
						if(hitZombie.isDead()) Game.instance.achievements[(int)_killAchievement].quantity++;
					}
                }
            }


        }
        
    }
}
