/*
 * Checks the first start of the app. With no expansion file present, booting fetches it once,
 * reports progress and loads the Solar Walk scene once. With the storage permission denied, none
 * of that happens. The assembly attribute below turns off xUnit's parallel runs, because the tests
 * share static state such as the permission list, the scene and the engine's objects.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppTests
{
	public class BootTests
	{
		[Fact]
		public void FetchesTheExpansionFileThenLoadsTheMainSceneOnce()
		{
			using (Start start = new Start())
			{
				// The expansion file must be absent before booting, so the fetch seen afterwards
				// comes from this boot alone.
				Assert.Null(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()));
				start.Boot();
				start.Frames(10);
				Assert.Equal(1, start.Count("fetching the main expansion file"));
				Assert.NotNull(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()));
				Assert.Equal(1, start.Count("Progress 0.25"));
				Assert.Equal(1, start.Count("Loading scene \"Solar Walk\""));
				Assert.NotNull(GameObject.Find("/SunLight"));
			}
		}

		[Fact]
		public void NothingLoadsWithStorageDenied()
		{
			using (Start start = new Start())
			{
				// The denial has to be in place before Boot, because the boot checks the
				// permission during the frames that follow.
				AndroidPermissions.Denied.Add(AndroidPermissions.STORAGE);
				start.Boot();
				start.Frames(10);
				Assert.Equal(0, start.Count("Progress "));
				Assert.Equal(0, start.Count("Loading scene"));
				Assert.Null(GameObject.Find("/SunLight"));
			}
		}
	}
}
