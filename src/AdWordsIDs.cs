/// <summary>
/// Holds the AdWords install conversion ID, label and value as read-only strings.
/// </summary>
public static class AdWordsIDs
{
    public static readonly string installConversionID = string.Empty;
    public static readonly string installLabel = string.Empty;
    public static readonly string installValue = string.Empty;
}
