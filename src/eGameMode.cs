/// <summary>
/// Game modes, with the values GuiManager.GetGameMode() returns: 0 menu, 1 missions, 2 endless.
/// </summary>
public enum eGameMode
{
    Menu = 0,
    Mission = 1,
    Endless = 2
}
