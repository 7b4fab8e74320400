/*
 * Covers skin selection and purchase: arrow browsing with its store info and Play lock, the
 * alternate store panel's cells and buy button, a crown unlock with its notification, the progress
 * figures from GetUIDisplay, and the rules that BuyProduct and CheckSkins keep. Data is written
 * through DataManager, and a second TestGame.Start on the same folder reloads it when a test needs
 * the menu to reflect it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static string Folder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spinner-tests", Path.GetRandomFileName())).FullName;

	static string Preview() => PlayersManager.Instance.currentPlayer.name;

	/// <summary>
	/// Uses the first button registered under that name.
	/// </summary>
	static bool Interactable(Host h, string button) => h.scene.buttons[button][0].interactable;

	static DataManager Data => DataManager.Instance;

	[Fact]
	public void ArrowsStepThroughTheSkinsAndLockPlayOnLockedOnes()
	{
		Host h = TestGame.Start();
		string show = h.Execute("press OnRightArrowPressed") + h.Execute("show");
		Assert.StartsWith("spinner_blade", Preview());
		Assert.Contains("[storeInfoHolder]", show);
		Assert.Contains("storeDisplayText: 500", show);
		Assert.Contains("storeSliderOwnNeedText: 0/500", show);
		Assert.Equal(0, h.scene.menu.storeSlider.fillAmount);
		Assert.Contains("storeSpinnerImage: (spinner_blade)", show);
		Assert.Contains("play_button: 开始 (not interactable)", show);
		Assert.True(Interactable(h, "OnColorChange"));

		// Three more presses reach the flame skin, which shows 0/3 and disables color change.
		for (int i = 0; i < 3; i++) h.Execute("press OnRightArrowPressed");
		Assert.StartsWith("spinner_flame", Preview());
		Assert.False(Interactable(h, "OnColorChange"));
		Assert.Equal("0/3", h.scene.menu.storeSliderOwnNeedText.text);

		h.Execute("press OnRightArrowPressed");
		// The list wraps: two presses after flame reach classic, and going left from classic
		// returns to king, ID 5, which is selected even though it is locked, so Play is disabled.
		h.Execute("press OnRightArrowPressed");
		show = h.Execute("show");
		Assert.StartsWith("spinner_classic", Preview());
		Assert.DoesNotContain("[storeInfoHolder]", show);
		Assert.Contains("play_button: 开始\n", show);
		Assert.True(Interactable(h, "OnColorChange"));

		h.Execute("press OnLeftArrowPressed");
		Assert.StartsWith("spinner_king", Preview());
		Assert.Equal(5, Data.GetSkinID());
		Assert.Equal("0/3", h.scene.menu.storeSliderOwnNeedText.text);
		Assert.False(Interactable(h, "OnPlayButtonPressed"));
	}

	[Fact]
	public void TheSkinsPanelSelectsBuysAndPicksSkins()
	{
		string folder = Folder();
		// The first start creates the save, and the unlock and coins are written into it; the
		// second start loads them.
		TestGame.Start(saveFolder: folder);
		Data.UnlockSpinner("spinner_ghost");
		Data.SetCoinCount(600);
		Host h = TestGame.Start(saveFolder: folder);
		h.Execute("press OpenAlternateStorePanel");
		h.Execute("wait 0.6");
		string show = h.Execute("show");
		Assert.DoesNotContain("[storeAlternatePanel] (off screen)", show);
		Assert.Equal(6, h.scene.menu.storeCellHolder.childCount);
		Assert.Contains("store2SkinsSliderText: 2/6", show);
		Assert.Contains("cell 0: spinner_classic selected\n", show);
		Assert.Contains("cell 3: spinner_ghost new\n", show);

		show = h.Execute("cell 3") + h.Execute("show");
		Assert.Contains("cell 0: spinner_classic\n", show);
		Assert.Contains("cell 3: spinner_ghost selected\n", show);
		Assert.StartsWith("spinner_ghost", Preview());

		show = h.Execute("cell 2") + h.Execute("show");
		Assert.Contains("[store2InfoPanelHolder]", show);
		// Storm costs 1500 against 600 coins, so the button is not interactable and the press
		// unlocks nothing.
		Assert.Contains("buy_button: 1500 (not interactable)", show);
		Assert.Contains("not interactable", h.Execute("press OnBuySkinButtonPressed"));
		Assert.False(Data.IsSpinnerUnlocked("spinner_storm"));

		show = h.Execute("cell 1") + h.Execute("show");
		Assert.Contains("buy_button: 500\n", show);
		// 600 - 500 leaves 100, and the bought blade becomes the selected skin.
		show = h.Execute("press OnBuySkinButtonPressed") + h.Execute("show");
		Assert.Contains("coins: 100", show);
		Assert.Contains("cell 1: spinner_blade selected\n", show);
		Assert.DoesNotContain("[store2InfoPanelHolder]", show);
		Assert.StartsWith("spinner_blade", Preview());
		Assert.Equal(100, Data.GetCoinCount());

		// The current skin, blade, is ID 1; RandomSkin picks another owned skin, selects it and
		// previews it.
		h.Execute("press RandomSkin");
		int skin = Data.GetSkinID();
		Assert.NotEqual(1, skin);
		string sku = h.scene.game.spinnerMarketList.products[skin].storeID;
		Assert.True(Data.IsSpinnerUnlocked(sku));
		Assert.StartsWith(sku, Preview());
		Assert.Contains("cell " + skin + ": " + sku + " selected", h.Execute("show"));

		h.Execute("press CloseAlternateStorePanel");
		h.Execute("wait 0.6");
		Assert.Contains("[storeAlternatePanel] (off screen)", h.Execute("show"));
	}

	[Fact]
	public void TheCrownThatMeetsASkinsNeedUnlocksItWithANotification()
	{
		string folder = Folder();
		TestGame.Start(saveFolder: folder);
		// With 2 crowns saved, the win below brings 3, which meets the king skin's need and
		// unlocks it.
		Data.SetGold(2);
		Host h = TestGame.Start(saveFolder: folder);
		h.Execute("press OnPlayButtonPressed");
		h.Execute("wait 4");
		foreach (GameObject p in PlayersManager.Instance.players.ToArray())
			if (p != PlayersManager.Instance.currentPlayer) p.transform.position = new Vector3(100, 0.5f, 0);
		h.Execute("wait 0.5");
		string show = h.Execute("press Continue") + h.Execute("show");
		Assert.Contains("crowns: 3", show);
		Assert.Contains("[notificationPanel]", show);
		Assert.Contains("notification_title: 解锁新皮肤", show);
		Assert.Contains("notificationImage: (spinner_king)", show);
		Assert.True(Data.IsSpinnerUnlocked("spinner_king"));

		h.Execute("press OnNotificationButtonPressed");
		h.Execute("press OpenAlternateStorePanel");
		show = h.Execute("wait 0.6") + h.Execute("show");
		// The notification button selects the new skin, so Play works with it.
		Assert.Equal(5, Data.GetSkinID());
		Assert.StartsWith("spinner_king", Preview());
		Assert.Contains("cell 5: spinner_king selected", show);
		Assert.True(Interactable(h, "OnPlayButtonPressed"));
	}

	[Fact]
	public void TheDisplayShowsProgressOfEachKind()
	{
		TestGame.Start();
		var products = GameManager.Instance.spinnerMarketList.products;
		Data.SetCoinCount(200);
		Data.SetGold(1);
		Data.SetRewardedWatchCount("spinner_ghost", 1);
		(float, string)[] rows = { (1f, "0/0"), (0.4f, "200/500"), (200f / 1500, "200/1500"), (0.5f, "1/2"), (0f, "0/3"), (1f / 3, "1/3") };
		for (int i = 0; i < products.Count; i++)
		{
			string text = products[i].GetUIDisplay(out float slider, out string ownNeed, out Sprite icon, out bool notSold, out bool rewarded, out bool coinSpent, out bool coin);
			Assert.Equal(rows[i], (slider, ownNeed));
			if (i > 0) Assert.Contains(products[i].need.ToString(), text);
			Assert.Equal(products[i].icon, icon);
			// Every product but the first is not sold, IDs 3 and 4 are rewarded, IDs 1 and 2 are
			// coin skins, and no coins have been spent yet.
			Assert.Equal((i > 0, i == 3 || i == 4, i == 1 || i == 2, false), (notSold, rewarded, coin, coinSpent));
		}
		Data.UnlockSpinner("spinner_storm");
		products[2].GetUIDisplay(out float s, out string d, out _, out bool ns, out _, out bool spent, out _);
		// Once owned, the coin skin shows full, stops being not sold and is marked as coins spent.
		Assert.Equal((1f, "1500/1500", false, true), (s, d, ns, spent));
	}

	[Fact]
	public void OnlyAnAffordableCoinSkinIsBoughtAndOnlyMetCrownsUnlock()
	{
		TestGame.Start();
		SpinnerMarketList market = GameManager.Instance.spinnerMarketList;
		// With 499 coins the blade is not affordable, and buying ghost or king by ID spends
		// nothing either.
		Data.SetCoinCount(499);
		Data.SetRewardedWatchCount("spinner_ghost", 5);
		foreach (string sku in new[] { "spinner_blade", "spinner_ghost", "spinner_king" })
			market.BuyProduct(sku);
		Assert.Equal(499, Data.GetCoinCount());
		Data.SetCoinCount(500);
		market.BuyProduct("spinner_blade");
		// The second purchase of a blade already owned spends nothing, so the count stays at 0.
		market.BuyProduct("spinner_blade");
		Assert.Equal(0, Data.GetCoinCount());

		Data.SetGold(2);
		// With 2 crowns the king stays locked; at 3, CheckSkins unlocks it and returns its icon.
		market.CheckSkins(out Sprite icon, out bool unlocked);
		Assert.False(unlocked);
		Data.SetGold(3);
		market.CheckSkins(out icon, out unlocked);
		Assert.True(unlocked);
		Assert.Equal(market.products[5].icon, icon);
		// Ghost is not listed despite 5 watches, since BuyProduct did not unlock it.
		Assert.Equal(new[] { "spinner_classic", "spinner_blade", "spinner_king" }, Data.GetAllUnlockedSpinners());
	}
}
