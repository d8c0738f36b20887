/// <summary>
/// The screens owned by GuiManager. The value is the index in GuiManager.GUIs, so the inspector
/// array must follow this order. None is never used as an index.
/// </summary>
public enum GUIType
{
    None,
    MainMenu,
    ModeSelection,
    LevelSelection,
    PowerUpSelection,
    HUD,
    EndGame,
    InAppStore,
    Options,
    MissionBrief,
    MissionDebrief,
    Rate,
    RateSimple,
    Revive,
    Tutorial,
    Achievements
}
