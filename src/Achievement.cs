/*
 * Serializable struct pairing an achievement type with a quantity; SerializeField lets Unity store
 * the private fields behind plain properties.
 */
using UnityEngine;

[System.Serializable]
public struct Achievement 
{
    [SerializeField] private AchievementType _achievementType;
    [SerializeField] private int _quantity;

    public AchievementType type
    { set { _achievementType = value; } get { return _achievementType; } }

    public int quantity
    { set { _quantity = value; } get { return _quantity; } }
}
