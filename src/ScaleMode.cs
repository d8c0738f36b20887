/// <summary>
/// How BackGroundScale fits its sprite to the camera view.
/// </summary>
public enum ScaleMode
{
    ScaleToFill,
    ScaleToFit,
    StretchToFill
}
