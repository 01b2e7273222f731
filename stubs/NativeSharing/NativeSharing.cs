// Stand-in for the Android sharing plug-in (mail and app share intents, the photo gallery, the share sheet): a
// device service, not rebuilt; prints each request.
using System;

public static class NativeSharing
{
	public static void SendEmail(string recipient, string subject, string body, string attachmentPath)
	{
		Console.WriteLine("Share e-mail to=" + recipient + " subject=" + subject + " attachment=" + attachmentPath + " body=" + body);
	}

	public static void ShareToApp(string package, string text, string path, string mimeType)
	{
		Console.WriteLine("Share to app " + package + " text=" + text + " file=" + path + " type=" + mimeType);
	}

	public static void SaveToGallery(string path, string album, string fileName, string description)
	{
		Console.WriteLine("Save to gallery " + path + " album=" + album + " name=" + fileName + " description=" + description);
	}

	public static void ShowShareSheet(string text, string path, string mimeType)
	{
		Console.WriteLine("Share sheet text=" + text + " file=" + path + " type=" + mimeType);
	}
}
