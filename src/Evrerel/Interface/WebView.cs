using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Shows an HTML page given as text, whose relative links and resources lie under LocalHtmlPath. Nothing is
	/// drawn: Text is the page's text while the view is visible. A tapped link goes to OnUrlLoading first, which
	/// answers whether the view loads it itself.
	/// </summary>
	public class WebView : Control
	{
		public Func<WebView, string, bool> OnUrlLoading;

		string html;
		bool visible = true;

		public string Text
		{
			get { return visible && html != null ? PlainText(html) : null; }
		}

		public string LocalHtmlPath()
		{
			return Path.Combine(Application.streamingAssetsPath, "Html");
		}

		public string ReadTextLocalHtmlResource(string path)
		{
			return File.ReadAllText(path);
		}

		public void LoadHtmlStringWithLocalHtmlResources(string page)
		{
			html = page;
		}

		public void SetVisibility(bool value)
		{
			visible = value;
		}

		/// <summary>
		/// A tap on the link that shows this text. Its address, relative to LocalHtmlPath, goes to OnUrlLoading;
		/// when that lets it through, the view loads the local page there. False when the shown page has no such link.
		/// </summary>
		public bool TapLink(string text)
		{
			foreach (Match link in Regex.Matches(visible ? html ?? "" : "", "<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline))
			{
				if (PlainText(link.Groups[2].Value) != text)
					continue;
				string url = Path.Combine(LocalHtmlPath(), link.Groups[1].Value);
				if (OnUrlLoading == null || OnUrlLoading(this, url))
					html = ReadTextLocalHtmlResource(url);
				return true;
			}
			return false;
		}

		static string PlainText(string page)
		{
			string text = WebUtility.HtmlDecode(Regex.Replace(page, "<[^>]*>", " "));
			return Regex.Replace(text, "\\s+", " ").Trim();
		}
	}
}
