using System;

namespace Evrerel.Network
{
	/// <summary>
	/// Downloads into local files. The transfer itself (from the replacement server named by a
	/// setting) is not written yet: every load reports Failed, so callers keep their bundled data.
	/// </summary>
	public static class DownloadFile
	{
		public enum DownloadStatus
		{
			Success,
			Failed
		}

		public static void EnqueueLoad(Uri url, string localPath, Action<DownloadStatus> done)
		{
			done(DownloadStatus.Failed);
		}
	}
}
