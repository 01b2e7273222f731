// Stand-in for the Android permissions plug-in: a device whose permissions are granted unless a test or the
// setting ANDROID_DENIED_PERMISSIONS (comma-separated names) denies them.
using System;
using System.Collections.Generic;

public class AndroidPermissions
{
	public const string STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

	public delegate void PermissionResult(string permission, bool granted);

	public static readonly AndroidPermissions Instance = new AndroidPermissions();

	public static readonly HashSet<string> Denied = new HashSet<string>((Environment.GetEnvironmentVariable("ANDROID_DENIED_PERMISSIONS") ?? "").Split(','));

	public bool hasPermissions(string permission)
	{
		return !Denied.Contains(permission);
	}
}
