using UnityEngine;

/// <summary>
/// Inspector settings of a weapon, read by the Weapon constructors and WeaponController.
/// </summary>
[System.Serializable]
public class WeaponProperties
{
    public int MaxAmmo;
    public float Damage;
    public float Range;
    public float FireRadius;
    public float MissRatio;
    public float RateOfFire;
    public float ReloadTime;

    public Transform Muzzle;
    public Transform PivotX;
    public Transform PivotY;
    public Transform ParticleTransform;
    public ParticleSystem ParticleSystem;
    public LayerMask HitLayers;

    /// <summary>
    /// Extra prefabs, such as the projectile at index 0.
    /// </summary>
    public GameObject[] extraGameObjects;
    public AudioClip[] audioClips;

    /// <summary>
    /// Counter raised for each zombie this weapon kills.
    /// </summary>
    public AchievementType killAchievement;

    public int autoAimLevel;
    public float autoAimRadius;
    public float autoAimSpeed;
}
