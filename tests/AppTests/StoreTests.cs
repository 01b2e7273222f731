/*
 * Checks the in-app store through StoreEntry, with each test inside a Start scope. Load sets
 * StoreProvider.StoreKey and reads the product's saved state into a fresh entry. A purchase
 * succeeds only when a test calls Billing.ApprovePurchase before PerformBasicAction.
 */
using System.IO;
using Xunit;

namespace AppTests
{
	public class StoreTests
	{
		static StoreEntry Load(string product)
		{
			// StoreKey is set on the type, so it is shared by every entry; it is set again on each
			// load before LoadState reads.
			StoreProvider.StoreKey = () => Evrerel.StoreParameters.StoreKey;
			StoreEntry entry = new StoreEntry(product);
			entry.LoadState();
			return entry;
		}

		[Fact]
		public void APurchaseAttemptOrARestoreLeavesTheItemLocked()
		{
			using (new Start())
			{
				StoreEntry entry = Load(StoreProvider.FullProduct);
				Assert.True(entry.SellPriceAvailable);
				Assert.Equal("$1.99", entry.SellPrice);
				// With no approval recorded, neither the purchase attempt nor the restore may
				// change the state or unlock Satellites.
				entry.PerformBasicAction();
				Billing.Instance.restoreItems();
				Assert.Equal(StoreItemState.NotInstalled, entry.State);
				Assert.False(StoreProvider.Instance.ItemInstalled("Satellites"));
			}
		}

		[Fact]
		public void AnApprovedPurchaseInstallsTheItemAndLastsInItsFile()
		{
			using (new Start())
			{
				StoreEntry entry = Load(StoreProvider.FullProduct);
				int changes = 0;
				entry.StateChanged += e => changes++;
				Billing.ApprovePurchase(StoreProvider.FullProduct);
				entry.PerformBasicAction();
				// StateChanged fires exactly once for one approved purchase.
				Assert.Equal(1, changes);
				Assert.Equal(StoreItemState.Installed, entry.State);
				Assert.True(File.Exists(Path.Combine(StoreEntry.StorageDir(), StoreProvider.FullProduct + ".state")));
				// A fresh entry that reads the .state file sees Installed, so the purchase
				// outlasts the entry that made it.
				Assert.Equal(StoreItemState.Installed, Load(StoreProvider.FullProduct).State);
				Assert.True(StoreProvider.Instance.ItemInstalled("Satellites"));
			}
		}

		[Fact]
		public void HDSurfacesComeOnlyWithTheProductThatUnlocksEverything()
		{
			using (new Start())
			{
				Assert.False(PlanetUtils.HasHiSurface("Earth"));
				Billing.ApprovePurchase(StoreProvider.FullProduct);
				Load(StoreProvider.FullProduct).PerformBasicAction();
				// FullProduct unlocks Satellites, as the test above shows, but not the HD surface;
				// only AllProduct adds it.
				Assert.False(PlanetUtils.HasHiSurface("Earth"));
				Billing.ApprovePurchase(StoreProvider.AllProduct);
				Load(StoreProvider.AllProduct).PerformBasicAction();
				Assert.True(PlanetUtils.HasHiSurface("Earth"));
			}
		}

		[Fact]
		public void TheInterfaceOffersTheStoreUntilTheSatellitesAreBought()
		{
			using (Start start = new Start())
			{
				start.Boot();
				start.Frames(150);
				Assert.False(SolarWalkUI.Instance.CheckItemAvailability("Satellites"));
				// ShowStoreIfNeeded returns true while the item is locked and false once it is
				// bought.
				Assert.True(SolarWalkUI.Instance.ShowStoreIfNeeded("Satellites"));
				Assert.True(SolarWalkUI.Instance.CheckItemAvailability("Earth"));
				Billing.ApprovePurchase(StoreProvider.AllProduct);
				Load(StoreProvider.AllProduct).PerformBasicAction();
				Assert.True(SolarWalkUI.Instance.CheckItemAvailability("Satellites"));
				Assert.False(SolarWalkUI.Instance.ShowStoreIfNeeded("Satellites"));
			}
		}
	}
}
