/// <summary>
/// Holds the Google Analytics tracking ID as a read-only string for analytics.
/// </summary>
public static class GoogleAnalyticsID
{
    public static readonly string id = "UA-XXXXXXXX-X";
}
