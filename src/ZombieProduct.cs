/*
 * A serializable Product that adds an integer price and the id of the currency it is paid in. The
 * currency defaults to "Cash". The fields are marked SerializeField, so Unity saves their values
 * with the object. The id, store id, name, description and quantity are passed on to the Product
 * constructor.
 */
using UnityEngine;
using Market;

[System.Serializable]
public class ZombieProduct : Product {
	[SerializeField]
	int		_price;

    [SerializeField]
    string _currencyId;

    public ZombieProduct(string id, string inapId, string name, string description, float quantity, int price, string currId = "Cash")
    : base(id, inapId, name, description, quantity)
    {
		_price = price;
        _currencyId = currId;
	}

	public int Price{ get{ return _price;} set{ _price = value;} }

    public string CurrencyId { get { return _currencyId; } set { _currencyId = value; } }
}
