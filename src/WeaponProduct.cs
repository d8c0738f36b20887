using UnityEngine;

[System.Serializable]
public class WeaponProduct : ZombieProduct {
	[SerializeField]
	eWeaponType	_type;

	/// <summary>
	/// The id is the enum name, so renaming an eWeaponType value changes the saved product id.
	/// </summary>
	public WeaponProduct(eWeaponType weaponType, string inapId, string name, string description, float quantity, int price): base(weaponType.ToString(), inapId, name, description, quantity, price){
		_type = weaponType;
	}
	
	public eWeaponType Type{ get{ return _type;}}
}
