/// <summary>
/// Effect prefabs. The value is the index in PrefabsList.Effects, so the list must be ordered to
/// match; VFXController also reads indices 0-5, 7 and 10 directly.
/// </summary>
public enum eEffectType
{
    BloodSquirt = 0,
    BloodSplash = 1,
    Sparks = 2,
    Flame = 3,
    LittleExplosion = 4,
    CarExplosion = 5,
    ComboTextFade = 6,
    Gore = 7,
    Gift = 8,
    BloodDecal = 9,
    IceExplosion = 10
}
