/// <summary>
/// Buy is the only unlock mode, with value 0, so it is also the default.
/// </summary>
public enum UnlockMode
{
	Buy
}
