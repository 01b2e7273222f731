/// <summary>
/// Whether a store item is installed; NotInstalled is 0, so it is the default value.
/// </summary>
public enum StoreItemState
{
	NotInstalled,
	Installed
}
