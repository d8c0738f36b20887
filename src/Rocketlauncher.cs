/*
 * Launches a rocket prefab from the muzzle, hands its damage, lifetime, speed, blast radius and
 * hit layers to the RocketController on it, and plays the launch sound.
 */
using UnityEngine;
using System;

public class Rocketlauncher : Weapon
{
    private float _rocketSpeed;
    private float _rocketLifeTime;
    private float _rocketRadius;

    public Rocketlauncher(WeaponProperties properties, Transform transform) : base(properties, transform)
    {
        _rocketLifeTime = 1.0f;
        // Speed is set so the rocket covers the weapon's range within its lifetime; a range of 50
        // over 1 s gives 50 units per second. MissRatio serves as the blast radius.
        _rocketSpeed = properties.Range / _rocketLifeTime;
        _rocketRadius = properties.MissRatio;
    }

	
    public Rocketlauncher(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] Rocket) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, Rocket)
    {
        _rocketLifeTime = 1.0f;
        _rocketSpeed = Range / _rocketLifeTime;
        _rocketRadius = MissRatio;
    }

    protected override void Shoot()
    {
        var go = UnityEngine.GameObject.Instantiate(_extraGameObjects[0], _muzzle.transform.position, _muzzle.transform.rotation);
        var rc = go.GetComponent<RocketController>();
        rc.SetValues(_damage, _rocketLifeTime, _rocketSpeed, _rocketRadius, _hitLayers);

        audioSource.PlayOneShot(_audioClips[0]);
    }
}
