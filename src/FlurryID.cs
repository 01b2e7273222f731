/// <summary>
/// Holds the Flurry API key as a read-only string for analytics setup.
/// </summary>
public static class FlurryID
{
    // Flurry
    public static readonly string flurryID = "YOUR_FLURRY_API_KEY";
}
