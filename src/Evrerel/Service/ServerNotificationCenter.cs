using System;
using System.Collections.Generic;
using System.IO;
using Evrerel.Interface;
using Evrerel.Network;
using MiniJSON;
using UnityEngine;

namespace Evrerel.Service
{
	/// <summary>
	/// Notices from the notifications database: the document named by the app id holds
	/// {"notifications": [{"id", "tag", "title", "text"}]}. Each notice shows once; the ids shown are
	/// kept in PlayerPrefs.
	/// </summary>
	public class ServerNotificationCenter
	{
		readonly Uri documentUrl;

		public ServerNotificationCenter(string appId, string url)
		{
			documentUrl = new Uri(url + "/" + appId);
		}

		/// <summary>
		/// Downloads the notices and shows the first one with this tag not shown before; nothing on a
		/// failed download.
		/// </summary>
		public void TryShowAlert(string tag, Action<string, string, Action<Button>> show)
		{
			string path = Path.Combine(Application.temporaryCachePath, "notifications.json");
			DownloadFile.EnqueueLoad(documentUrl, path, status =>
			{
				if (status != DownloadFile.DownloadStatus.Success)
					return;
				var document = Json.Deserialize(Utils.ReadAllText(path)) as Dictionary<string, object>;
				var notices = document != null && document.ContainsKey("notifications") ? document["notifications"] as List<object> : null;
				if (notices == null)
					return;
				foreach (var item in notices)
				{
					var notice = item as Dictionary<string, object>;
					if (notice == null || notice.GetValueOrDefault("tag") as string != tag)
						continue;
					string key = "notificationShown." + notice.GetValueOrDefault("id");
					if (PlayerPrefs.HasKey(key))
						continue;
					PlayerPrefs.SetInt(key, 1);
					show(notice.GetValueOrDefault("title") as string, notice.GetValueOrDefault("text") as string, null);
					return;
				}
			});
		}
	}
}
