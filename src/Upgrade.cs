/*
 * A ZombieProduct that also records a maximum level, exposed through MaxLevel, and whose currency
 * defaults to "Cash".
 */
using UnityEngine;

[System.Serializable]
public class Upgrade : ZombieProduct {
	[SerializeField]
	int		_max;

    public Upgrade(string id, string inapId, string name, string description, float quantity, int price, int maxLevel, string currId = "Cash")
    : base(id, inapId, name, description, quantity, price, currId)
    {
		_max = maxLevel;
	}

	public int MaxLevel{ get{ return _max;} }
}
