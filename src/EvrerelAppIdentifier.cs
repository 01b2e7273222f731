/// <summary>
/// Identifier naming this app to the Evrerel libraries.
/// </summary>
public static class EvrerelAppIdentifier
{
    public static readonly string appID = "solarwalk";
}
