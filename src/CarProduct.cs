using UnityEngine;

[System.Serializable]
public class CarProduct : ZombieProduct {
	[SerializeField]
	ePlayerCarType	_type;

	/// <summary>
	/// The id is the enum name, so renaming an ePlayerCarType value changes the saved product id.
	/// </summary>
	public CarProduct(ePlayerCarType carType, string inapId, string name, string description, float quantity, int price)
    : base(carType.ToString(), inapId, name, description, quantity, price)
    {
		_type = carType;
	}
	
	public ePlayerCarType Type{ get{ return _type;}}
}
