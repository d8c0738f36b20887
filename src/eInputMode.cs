/// <summary>
/// Control modes, stored as ints in PlayerPrefs: "TurnMode" holds a turn mode (default 0, touch
/// buttons) and "AccelerationMode" an acceleration mode (default 3, automatic).
/// </summary>
public enum eInputMode
{
    turnTouchButton = 0,
    turnAccelerometer = 1,
    accelerateTouchButton = 2,
    accelerateAuto = 3
}
