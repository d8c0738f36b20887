/// <summary>
/// Sales pushes. The names are parsed from the remote priority list, so their spelling is fixed.
/// </summary>
public enum ePushType
{
    None,
    StarterPack1,
    StarterPack2,
    Bundle1,
    IAPOffer,
    normalIAP
}
