/*
 * Prepares help pages for a web view and handles taps on their links. LoadHtmlFromTemplate reads a
 * local HTML template, fills its single-percent placeholders, then localizes every %%KEY%% marker.
 * OnUrlLoading matches the tapped URL's last path segment against a lazily built link table. A
 * match opens an external URL. The name "mailto" opens a support email whose body lists device and
 * build details.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using Evrerel.Interface;
using UnityEngine;

public class HtmlProvider
{
    private class LinkItem
    {
        public string SearchName { get; private set; }
        public string Url { get; private set; }
        public string LogName { get; private set; }

        public LinkItem(string searchName, string url, string logName)
        {
            SearchName = searchName;
            Url = url;
            LogName = logName;
        }
    }

    /// <summary>
    /// Null until the first OnUrlLoading call; LoadLinks then fills it once and it is reused
    /// afterwards.
    /// </summary>
    LinkItem[] _links;

    /// <summary>
    /// One "label: value" line per device property, each ending in a newline. Labels with a
    /// trailing space read as "Version : ...".
    /// </summary>
    public string GetSupportMailBody()
    {
        string version = GetVersionString();
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("{0}: {1}\n", "OS", SystemInfo.operatingSystem);
        builder.AppendFormat("{0}: {1}\n", "Model", SystemInfo.deviceModel);
        builder.AppendFormat("{0}: {1}\n", "Version ", version);
        builder.AppendFormat("{0}: {1}\n", "Quality ", Evrerel.Device.Quality);
        builder.AppendFormat("{0}: {1}\n", "System Memory Size", SystemInfo.systemMemorySize);
        builder.AppendFormat("{0}: {1}\n", "Graphics Memory Size", SystemInfo.graphicsMemorySize);
        builder.AppendFormat("{0}: {1}\n", "Graphics Device ID", SystemInfo.graphicsDeviceID);
        builder.AppendFormat("{0}: {1}\n", "Graphics Device Vendor ID", SystemInfo.graphicsDeviceVendorID);
        builder.AppendFormat("{0}: {1}\n", "Graphics API Version", SystemInfo.graphicsDeviceVersion);
        builder.AppendFormat("{0}: {1}\n", "Graphics PixelFillrate", SystemInfo.graphicsPixelFillrate);
        builder.AppendFormat("{0}: {1}\n", "Graphics ShaderLevel", SystemInfo.graphicsShaderLevel);
        builder.AppendFormat("{0}: {1}\n", "Graphics ComputeShaders",SystemInfo.supportsComputeShaders);
        builder.AppendFormat("{0}: {1}\n", "Graphics RenderTextures",SystemInfo.supportsRenderTextures);
        return builder.ToString ();
    }

    public string GetVersionString()
    {
        // Three values joined by single spaces; it also fills the version placeholder in the HTML.
        return string.Format("{0} {1} {2}", Versions.BundleId, Versions.Version, Versions.GitHash);
    }
	
	public string LoadHtmlFromTemplate(WebView webView, string template)
	{
        // The template is looked up as <LocalHtmlPath>/About/<template>.html.
        string htmlName = webView.LocalHtmlPath() + "/About/" + template + ".html";
        string header = webView.ReadTextLocalHtmlResource(htmlName);

        const string cssName = "About/starabout_iphone";
        header = header.Replace("%CSS_TAG%", cssName);

        // A pixel scale of 2 or more selects "@2x" asset names. At 2, nightmode becomes "green@2x"
        // and screenscale "@2x". At 1.5 they become "green" and an empty string.
        float pixelScale = Utils.PixelScale(1);
        string nightMode = string.Format("{0}{1}", "green", (pixelScale >= 2) ? "@2x" : string.Empty);

        header = header.Replace("%screenscale%", (pixelScale >= 2) ? "@2x" : string.Empty);
        header = header.Replace("%nightmode%", nightMode);

		header = header.Replace("%video_height%", "320");
		header = header.Replace("%video_width%", "320");

        header = header.Replace("%SOLAR_WALK_VERSION%", GetVersionString());

        // Placeholders are filled before localization, so only %%KEY%% markers remain for
        // TranslateHtmlBody.
        return TranslateHtmlBody(header);
    }

    /// <summary>
    /// Returns false when the URL was handled here, so the web view should not load it. Returns
    /// true to let it load. Only Path.GetFileName of the URL is compared, so any prefix before the
    /// last separator is ignored. Table links are checked before "mailto".
    /// </summary>
    public bool OnUrlLoading(WebView who, string url)
    {
        LoadLinks();

        string fileName = Path.GetFileName(url);
        // On duplicate search names, only the first table entry can match.
        LinkItem link = _links.FirstOrDefault(l => l.SearchName == fileName);
        if (link != null)
        {
            Debug.Log("HelpViewScript.OnUrlLoading: " + link.LogName);
            Application.OpenURL(link.Url);
            return false;
        }
        
        if (fileName == "mailto")
        {
            Debug.Log("HelpViewScript.OnUrlLoading: go to mail");
            Sharing.Instance.ShareEmail(GetSupportMailBody(), null, "Support", "support@vendor.example");
            return false;
        }

        return true;
    }



    /// <summary>
    /// Scans for pairs of "%%" markers and localizes the text between them. Every occurrence of the
    /// whole marker is then replaced with the translation. Example: in "a %%HELLO%% b", begin is 2
    /// and end is 9. The key is "%%HELLO%%" and the value is the 5 characters from index 4,
    /// "HELLO". The scan ends once no opening marker, or no closing marker after it, remains.
    /// </summary>
    private string TranslateHtmlBody(string body)
    {
        string result = body;

        int index = 0;
        while ( index < result.Length )
        {
            int begin = result.IndexOf("%%", index);
            if (begin == -1)
                break;

            // The closing search starts one past the opening marker so that marker is not taken as
            // its own end.
            index = begin + 1;
            int end = result.IndexOf("%%", index);
            if (end == -1)
                break;

            // Replace changes the string's length and contents, so the scan restarts from the
            // beginning.
            index = 0;
            string key = result.Substring(begin, end - begin + 2);
            string value = result.Substring(begin + 2, end - begin - 2);
            result = result.Replace(key, Localization.Localize(value));
        }

        return result;
    }

    /// <summary>
    /// The first entry's URL comes from Localization, so it keeps the language active at the first
    /// call.
    /// </summary>
    private void LoadLinks()
    {
        if (_links != null)
            return;

        _links = new LinkItem[] {
            new LinkItem("http.spectrum", Localization.Localize("HELP_SPECTRUM_WIKI"), "SpectrumWiki"),
            new LinkItem("http.solarwalk", "http://ad.apps.fm/pr8SuaTqg2ngzeB8h6lFA_E7og6fuV2oOMeOQdRqrE3H_uFpAjor02m-hQwYY_3oBB8t-OL9R9_vdvjkVRJ-QfQ1Meaky7M1rZd6YQHDMPM", "SolarWalk"),
            new LinkItem("http.geowalk", "http://ad.apps.fm/X-uNyeITEDwzWtXBbF3k0fE7og6fuV2oOMeOQdRqrE151ZDJe1nRuEbcNrR4gQQjQoAMhE8_11DLmbPmPNkMLj07s2UhKbKQ1vVcw6RCCDk", "GeoWalk"),
            new LinkItem("http.vitotechology", "http://www.vendor.example", "Evrerel"),
            new LinkItem("http.esa", "http://www.esa.int", "ESA"),
            new LinkItem("http.eso", "http://www.eso.org", "ESO"),
            new LinkItem("http.twitter", "http://twitter.com/starwalk", "Twitter"),
            new LinkItem("http.facebook", "http://www.facebook.com/StarWalkApp", "Facebook"),
            new LinkItem("http.music", "https://play.google.com/store/music/album/Astropilot_Star_Walk?id=Buf5lrmg4sng66n4cipiasxbvpu", "Music"),
            new LinkItem("http.starwalk", "http://ad.apps.fm/9B0rCoRjFYjNXdX6r1lUUfE7og6fuV2oOMeOQdRqrE3zw0yq7LIYHwputr3hzvz6NjQWmtpmVJf8McNI5m3r6X192IaXxBgYc2UnYW7j3ACKdAynYSNrOGZeSH3V6yzTWzpbNNQIgpr95uVXBkYLY5iFYQ4WVI4lfLwufkw1n_g", "StarWalk"),
            new LinkItem("http.appstore", "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=295430577", "AppStore"),
            new LinkItem("http.kidsastronomy", "http://kidsastronomy.com", "KidsAstronomy"),
            new LinkItem("http.universetoday", "http://universetoday.com", "UniverseToday"),
            new LinkItem("http.dinowalk", "http://ad.apps.fm/YG4baxazXcYQxnAJaKdwT_E7og6fuV2oOMeOQdRqrE2CATsvv5s3Gbc0YocKw0Y6lXi2mCYnU3lYUjeMdOdlzj07s2UhKbKQ1vVcw6RCCDk", "DinoWalk"),
            new LinkItem("http.skylive", "http://ad.apps.fm/KHnmjFwp4VgvhY9Xc9C9DPE7og6fuV2oOMeOQdRqrE2-RcfcEYYqLkS4qZOGkd8ulXi2mCYnU3lYUjeMdOdlzj07s2UhKbKQ1vVcw6RCCDk", "SkyLive"),
            new LinkItem("http.subscribe", "http://www.vendor.example/signup.html", "Subscribe"),
            new LinkItem("http.googleplay", "market://details?id=com.vitotechnology.StarWalk", "GooglePlay"),
        };
    }
}
