/*
 * Serializable pairs that tie a car type id or a weapon type id to a name string.
 */
using UnityEngine;
[System.Serializable]
public class CarName
{
    public ePlayerCarType id;
    public string name;
}

[System.Serializable]
public class WeaponName
{
    public eWeaponType id;
    public string name;
}
