/// <summary>
/// What a GUITouchable does in one pointer phase.
/// </summary>
public delegate void TouchableAction();
