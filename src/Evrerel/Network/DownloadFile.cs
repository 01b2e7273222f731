using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace Evrerel.Network
{
	/// <summary>
	/// Downloads into local files, one frame after the request, and reports the status on the main
	/// thread. The hosts in the code are placeholders: every request goes to the server named by the
	/// setting DOWNLOAD_SERVER (an environment variable), as http://server/host/path. The setting is the
	/// address of a replacement server on this machine, or a folder that one is started on. With no
	/// setting every load fails.
	/// </summary>
	public class DownloadFile : MonoBehaviour
	{
		public enum DownloadStatus
		{
			Success,
			Failed,
			NotModified,
			Complete = Success
		}

		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		static DownloadFile queue;
		static FileServer folderServer;

		public static void EnqueueLoad(Uri url, string localPath, Action<DownloadStatus> done)
		{
			if (!queue)
			{
				GameObject go = new GameObject("DownloadFile");
				DontDestroyOnLoad(go);
				queue = go.AddComponent<DownloadFile>();
			}
			queue.StartCoroutine(Fetch(url, localPath, done));
		}

		public static void Load(Uri url, string localPath, Action<DownloadStatus> done, bool flag)
		{
			EnqueueLoad(url, localPath, done);
		}

		static IEnumerator Fetch(Uri url, string localPath, Action<DownloadStatus> done)
		{
			yield return null;
			DownloadStatus status = Get(url, localPath);
			if (status != DownloadStatus.Success)
				Debug.Log("Download failed: " + url);
			done(status);
		}

		static DownloadStatus Get(Uri url, string localPath)
		{
			Uri server = Server();
			if (server == null)
				return DownloadStatus.Failed;
			try
			{
				using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, server.AbsoluteUri.TrimEnd('/') + "/" + url.Host + url.PathAndQuery)))
				{
					if (!response.IsSuccessStatusCode)
						return DownloadStatus.Failed;
					using (Stream body = response.Content.ReadAsStream())
					using (FileStream file = File.Create(localPath))
						body.CopyTo(file);
				}
				return DownloadStatus.Success;
			}
			catch (Exception e) when (e is HttpRequestException || e is IOException || e is OperationCanceledException)
			{
				return DownloadStatus.Failed;
			}
		}

		static Uri Server()
		{
			string setting = Environment.GetEnvironmentVariable("DOWNLOAD_SERVER");
			if (string.IsNullOrEmpty(setting))
				return null;
			if (Directory.Exists(setting))
			{
				if (folderServer == null)
					folderServer = new FileServer(setting);
				setting = folderServer.Url;
			}
			Uri server;
			return Uri.TryCreate(setting, UriKind.Absolute, out server) && server.IsLoopback ? server : null;
		}
	}
}
