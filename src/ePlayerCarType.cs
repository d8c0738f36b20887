/// <summary>
/// The player's cars, in the order of PrefabsList.PlayerCars and of the car-selection sprites.
/// The name is the store product id of the car and the prefix of its upgrade ids, so renaming a
/// value changes saved ids. CarF150 must stay 0 (the default car), CarSleigh 6 (Xmas), CarHalloween
/// 14 and CarKFZ 15 (the last one).
/// </summary>
public enum ePlayerCarType
{
    CarF150 = 0,
    CarJeep = 1,
    CarVan = 2,
    CarMuscle = 3,
    CarPolice = 4,
    CarHarvester = 5,
    CarSleigh = 6,
    CarHotRod = 7,
    CarBus = 8,
    CarAmbulance = 9,
    CarMonsterTruck = 10,
    CarGigaHorse = 11,
    CarTaxi = 12,
    CarTank = 13,
    CarHalloween = 14,
    CarKFZ = 15
}
