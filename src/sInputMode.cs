/// <summary>
/// Input settings held by Configuration. A struct, so the field exists without being created.
/// </summary>
public struct sInputMode
{
    public eInputMode accelerateMode;
}
