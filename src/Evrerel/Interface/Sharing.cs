using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Shares a picture of the screen: screenshotCameras are rendered in their order into one image, written as
	/// a PNG file, and handed to the device's mail, Facebook, gallery or share sheet.
	/// </summary>
	public class Sharing
	{
		public static readonly Sharing Instance = new Sharing();

		public static List<Camera> screenshotCameras;

		static bool capturing;

		/// <summary>
		/// Captures at the end of the frame into path (screenshot.png in persistentDataPath when null), at width
		/// by height (the screen's when 0), then calls onCaptured with the path.
		/// </summary>
		public static IEnumerator CaptureScreenshot(string path = null, Action<string> onCaptured = null, int width = 0, int height = 0)
		{
			capturing = true;
			yield return new WaitForEndOfFrame();
			try
			{
				path = path ?? Path.Combine(Application.persistentDataPath, "screenshot.png");
				width = width > 0 ? width : Screen.width;
				height = height > 0 ? height : Screen.height;
				RenderTexture target = new RenderTexture(width, height, 24);
				foreach (Camera camera in screenshotCameras)
				{
					RenderTexture previous = camera.targetTexture;
					camera.targetTexture = target;
					camera.Render();
					camera.targetTexture = previous;
				}
				RenderTexture.active = target;
				Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
				image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
				image.Apply();
				RenderTexture.active = null;
				File.WriteAllBytes(path, image.EncodeToPNG());
				UnityEngine.Object.Destroy(target);
				UnityEngine.Object.Destroy(image);
				Debug.Log("Screenshot " + width + "x" + height + " saved to " + path);
				if (onCaptured != null)
					onCaptured(path);
			}
			finally
			{
				capturing = false;
			}
		}

		/// <summary>
		/// Runs action once the capture under way has written its file.
		/// </summary>
		public static IEnumerator actionWithScreenshot(Action action, string path)
		{
			while (capturing)
				yield return null;
			action();
		}

		public static void ShowShareOtherDialog(string text, string path, string mimeType)
		{
			NativeSharing.ShowShareSheet(text, path, mimeType);
		}

		public void ShareEmail(string body, string attachmentPath, string subject, string recipient)
		{
			NativeSharing.SendEmail(recipient, subject, body, attachmentPath);
		}

		public void ShareFacebook(string message, string path, string mimeType)
		{
			NativeSharing.ShareToApp("com.facebook.katana", message, path, mimeType);
		}

		public void SaveToGallery(string fileName, string description, string album, string path)
		{
			NativeSharing.SaveToGallery(path, album, fileName, description);
		}
	}
}
