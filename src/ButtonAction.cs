/// <summary>
/// What a UIButton does when pressed; it receives the button's Args.
/// </summary>
public delegate void ButtonAction(object[] args);
