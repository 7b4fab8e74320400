/*
 * Plays through menus, matches and purchases while saving to a temporary folder, then starts the
 * game again on that folder and checks that coins, crowns, level, skin, color, settings, VIP and
 * tournament state come back. Match is the shared helper: it starts a match from a given button,
 * teleports either every rival or the player away to decide the result, and returns the UI dump.
 * BillingClient.answersPaid makes purchases succeed, and Console output is captured where a test
 * needs to see OpenURL calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StoreBilling;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// Each call creates a new, randomly named folder under the temp directory, so every save
	/// starts empty.
	/// </summary>
	static string Folder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spinner-tests", Path.GetRandomFileName())).FullName;

	static Host Start(string folder) => TestGame.Start(saveFolder: folder);

	// Plays a match from the given button: the others are pushed out (a win) or the player is (a loss, revive declined).
	static string Match(Host h, bool win, string button = "OnPlayButtonPressed")
	{
		h.Execute("press " + button);
		// 4 s gets past the countdown into play.
		h.Execute("wait 4");
		PlayersManager pm = PlayersManager.Instance;
		// Iterates a copy because players shrinks as spinners break. A win moves every rival to x
		// = 100 and a loss moves only the player there.
		foreach (GameObject p in pm.players.ToArray())
			if ((p == pm.currentPlayer) != win) p.transform.position = new Vector3(100, 0.5f, 0);
		h.Execute("wait 0.5");
		if (!win) h.Execute("press OnCloseReviveButtonPressed");
		return h.Execute("show");
	}

	static bool Shown(GameObject go) => go.activeInHierarchy;

	/// <summary>
	/// Reads the digits between "coins_earned: " and the next space; if the text is missing, the
	/// group is empty and int.Parse throws.
	/// </summary>
	static int Earned(string show) => int.Parse(Regex.Match(show, @"coins_earned: (\d+) ").Groups[1].Value);

	[Fact]
	public void MatchesBankCoinsWinsCrownsAndLevelsThatARestartKeeps()
	{
		string folder = Folder();
		Host h = Start(folder);
		// Unlocking, selecting and recoloring the blade gives the restart below something to
		// restore.
		DataManager.Instance.UnlockSpinner("spinner_blade");
		h.Execute("press OnRightArrowPressed");
		h.Execute("press OnColorChange");

		string lost = Match(h, false);
		Assert.Contains("[PlayerDiesInstantCanvas]", lost);
		int coins = Earned(lost);
		Assert.True(coins > 0);
		// [235] matches a single character, so the multiplier must be x2, x3 or x5.
		Assert.Matches("multiplier: x[235]", lost);
		h.Execute("press Continue");
		// The trailing newline makes the match fail if the coin count has more digits than
		// expected.
		Assert.Contains("coins: " + coins + "\n", h.Execute("show"));

		string won = Match(h, true);
		Assert.True(Earned(won) > coins);
		coins += Earned(won);
		Assert.Matches("multiplier: x[235]", won);
		h.Execute("press Continue");
		string menu = h.Execute("show");
		Assert.Contains("coins: " + coins + "\n", menu);
		Assert.Contains("crowns: 1", menu);
		Assert.Contains("wins: 1", menu);
		Assert.Contains("level: <size=75>2</size>", menu);
		Assert.Contains("[LevelUpCanvas]", menu);
		Assert.Contains("levelUpText: 2", menu);
		h.Execute("press OnCloseLevelUp");
		// The level-up holder is still shown 0.9 s after closing and gone by 1.1 s.
		h.Execute("wait 0.9");
		Assert.True(Shown(h.scene.menu.levelUpHolder.gameObject));
		h.Execute("wait 0.2");
		Assert.False(Shown(h.scene.menu.levelUpHolder.gameObject));

		h = Start(folder);
		menu = h.Execute("show");
		Assert.Contains("coins: " + coins + "\n", menu);
		Assert.Contains("crowns: 1", menu);
		Assert.Contains("wins: 1", menu);
		Assert.Contains("level: <size=75>2</size>", menu);
		Spinner player = PlayersManager.Instance.currentPlayer.GetComponent<Spinner>();
		Assert.StartsWith("spinner_blade", player.name);
		// The single OnColorChange press before the matches left the first part blue.
		Assert.Equal(Color.blue, player.spinnerRoot.parts[0].material.color);
	}

	[Fact]
	public void SettingsPanelVibrateAndColourAreKeptAcrossARestart()
	{
		string folder = Folder();
		Host h = Start(folder);
		GameObject panel = h.scene.menu.settingsPanel;
		// Reveal makes the button pressable; on a fresh start it is hidden, as StartTests checks.
		TestGame.Reveal(h, "OnSettingsButtonPressed");
		h.Execute("press OnSettingsButtonPressed");
		Assert.True(Shown(panel));
		Assert.Contains("vibrate_icon: (vibrate_on)", h.Execute("show"));
		h.Execute("press OnVibratebuttonPressed");
		Assert.Contains("vibrate_icon: (vibrate_off)", h.Execute("show"));
		Assert.False(h.scene.game.vibrateOn);
		h.Execute("wait 0.3");
		h.Execute("press OnSettingsButtonPressed");
		Assert.False(Shown(panel));

		Material part = PlayersManager.Instance.currentPlayer.GetComponent<Spinner>().spinnerRoot.parts[0].material;
		var colours = h.scene.game.palet.stageColorsList.Select(c => c.playerColor).ToList();
		// Each press moves one palette entry forward and wraps to 0 after the last one. The extra
		// press at the end leaves index 1, which the restart must restore.
		for (int i = 1; i < colours.Count; i++)
		{
			h.Execute("press OnColorChange");
			Assert.Equal(colours[i], part.color);
		}
		h.Execute("press OnColorChange");
		Assert.Equal(colours[0], part.color);
		h.Execute("press OnColorChange");

		h = Start(folder);
		Assert.Equal(colours[1], PlayersManager.Instance.currentPlayer.GetComponent<Spinner>().spinnerRoot.parts[0].material.color);
		Assert.False(h.scene.game.vibrateOn);
		TestGame.Reveal(h, "OnSettingsButtonPressed");
		h.Execute("press OnSettingsButtonPressed");
		Assert.Contains("vibrate_icon: (vibrate_off)", h.Execute("show"));
	}

	[Fact]
	public void OnlyAVipGetsTheDailyBonus()
	{
		string folder = Folder();
		Host h = Start(folder);
		h.Execute("wait 0.5");
		Assert.DoesNotContain("[DailyBonusCanvas]", h.Execute("show"));
		// Without VIP the connect button is hidden, the host refuses the press, and no coins are
		// given.
		Assert.Equal("OnDailyBonusConnectButtonPressed is hidden", h.Execute("press OnDailyBonusConnectButtonPressed"));
		Assert.Equal(0, DataManager.Instance.GetCoinCount());

		// Purchases now report as paid, so the promo purchase makes the player a VIP for the next
		// start.
		BillingClient.answersPaid = true;
		h.Execute("press OpenPromoCanvas");
		h.Execute("press OnPromoButtonPressed");

		h = Start(folder);
		h.Execute("wait 0.5");
		string show = h.Execute("show");
		Assert.Contains("[DailyBonusCanvas]", show);
		Assert.DoesNotContain("[dailyBonusPopUp] (off screen)", show);
		h.Execute("press OnDailyBonusConnectButtonPressed");
		h.Execute("wait 0.5");
		show = h.Execute("show");
		// Collecting the bonus adds 1000 coins, and a further restart shows that the amount was
		// saved.
		Assert.Contains("coins: 1000", show);
		Assert.DoesNotContain("[DailyBonusCanvas]", show);
		Assert.Contains("coins: 1000", Start(folder).Execute("show"));
	}

	[Fact]
	public void ATournamentMatchCountsOnceAndItsRewardIsCollectedAndSaved()
	{
		string folder = Folder();
		Host h = Start(folder);
		TournamentManager tm = TournamentManager.Instance;
		GameObject collect = tm.tournamentCollectBonusButton.gameObject;
		TestGame.Reveal(h, "OpenTournamentCanvas");
		h.Execute("press OpenTournamentCanvas");
		Assert.False(Shown(collect));
		// A lost tournament match still sets isTournamentMatch.
		Match(h, false, "OnTournamentPlayButtonPressed");
		Assert.True(tm.isTournamentMatch);
		h.Execute("press Continue");
		h.Execute("press OpenTournamentCanvas");
		Match(h, true, "OnTournamentPlayButtonPressed");
		h.Execute("press Continue");
		// Two matches in the same round count as one participation.
		Assert.Equal(1, tm.participatedCount);
		int coins = DataManager.Instance.GetCoinCount();

		h = Start(folder);
		Assert.Equal(1, TournamentManager.Instance.participatedCount);
		TestGame.Reveal(h, "OpenTournamentCanvas");
		h.Execute("press OpenTournamentCanvas");
		Assert.True(Shown(collect = TournamentManager.Instance.tournamentCollectBonusButton.gameObject));
		h.Execute("press OnTournamentCollectButtonPressed");
		string show = h.Execute("show");
		Assert.False(Shown(collect));
		// Picks the one possible reward amount that the popup shows; Single fails if none or more
		// than one matches.
		int reward = TournamentManager.Instance.possibleCoinsArrray.Single(c => show.Contains("tournamentRewardCoinText: <color=yellow>+" + c + "</color>"));
		Assert.Contains("coins: " + (coins + reward), show);
		h.Execute("press OnTournamentPopUpOkButtonPressed");
		Assert.False(Shown(h.scene.menu.tournamentRewardPopUp.gameObject));
		Assert.Equal(coins + reward, DataManager.Instance.GetCoinCount());
		Assert.True(DataManager.Instance.GetCurrentTournamentData().rewardCollected);
		Assert.False(Shown(collect));

		// After this button and a restart the round has moved on to 4 and participation is
		// cleared, while the coins stay.
		h.Execute("press OnTournamentNoAdsRewardButton");
		h = Start(folder);
		TournamentData t = DataManager.Instance.GetCurrentTournamentData();
		Assert.Equal(4, t.round);
		Assert.False(t.participated);
		Assert.Equal(coins + reward, DataManager.Instance.GetCoinCount());

		// The next round's reward can be collected again.
		TestGame.Reveal(h, "OpenTournamentCanvas");
		h.Execute("press OpenTournamentCanvas");
		Match(h, false, "OnTournamentPlayButtonPressed");
		h.Execute("press Continue");
		// After a match in the new round, the collect button takes a press again.
		Assert.Equal("pressed OnTournamentCollectButtonPressed", h.Execute("press OnTournamentCollectButtonPressed"));
	}

	[Fact]
	public void RateUsDisqualifyAndLinksOpenTheirAddresses()
	{
		Host h = Start(Folder());
		TestGame.Reveal(h, "OnSettingsButtonPressed");
		h.Execute("press OnSettingsButtonPressed");
		// The host writes OpenURL calls to the console, so output is captured. The finally block
		// restores stdout even when an assertion fails.
		TextWriter stdout = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			h.Execute("press OpenRateUsPanel");
			// Opening the rate panel already marks the player as rated.
			Assert.True(DataManager.Instance.playerData.isRated);
			Assert.Contains("[RateUsCanvas]", h.Execute("show"));
			h.Execute("press OnRateUsButtonPressed");
			Assert.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id=com.solvovan.spinner", output.ToString());
			Assert.DoesNotContain("[RateUsCanvas]", h.Execute("show"));
			h.Execute("press OpenURL https://example.com/terms");
			Assert.Contains("[Application] OpenURL https://example.com/terms", output.ToString());
		}
		finally { Console.SetOut(stdout); }

		GameObject noAds = h.scene.menu.disqualifyNoads;
		h.Execute("press OpenDisqualifyPanel");
		Assert.True(Shown(noAds));
		// A paid no-ads purchase hides the disqualify panel's no-ads offer when the panel is
		// opened again.
		BillingClient.answersPaid = true;
		h.Execute("press OnNoAdsButtonPressed");
		h.Execute("press CloseDisqualifyPanel");
		h.Execute("press OpenDisqualifyPanel");
		Assert.False(Shown(noAds));

		// On a fresh save, the paid promo purchase hides that offer as well.
		h = Start(Folder());
		BillingClient.answersPaid = true;
		h.Execute("press OpenPromoCanvas");
		h.Execute("press OnPromoButtonPressed");
		TestGame.Reveal(h, "OnSettingsButtonPressed");
		h.Execute("press OnSettingsButtonPressed");
		h.Execute("press OpenDisqualifyPanel");
		Assert.False(Shown(h.scene.menu.disqualifyNoads));
	}

	[Fact]
	public void ExperienceCarriesOverOneOrMoreLevels()
	{
		Start(Folder());
		ProgressManager pm = ProgressManager.Instance;
		DataManager data = DataManager.Instance;
		int need1 = pm.ExperienceNeeded(1), need2 = pm.ExperienceNeeded(2);

		// SetEndGameProgress(0, 0) sets earnedExperience; starting one point short of need1 leaves
		// level 1 at need1 - 1 with no level-up.
		pm.SetEndGameProgress(0, 0);
		data.SetPlayerLevel(1, need1 - pm.earnedExperience - 1);
		pm.SaveProgress();
		Assert.Equal((1, need1 - 1), (data.GetPlayerLevel(), data.GetPlayerExperience()));
		Assert.False(MenuManager.Instance.showLevelUp);

		pm.SetEndGameProgress(0, 0);
		// Landing exactly on need1 gives level 2 with 0 carried over.
		data.SetPlayerLevel(1, need1 - pm.earnedExperience);
		pm.SaveProgress();
		Assert.Equal((2, 0), (data.GetPlayerLevel(), data.GetPlayerExperience()));

		pm.SetEndGameProgress(1, 2);
		int gained = pm.earnedExperience;
		// Starting at need1 + need2 - 1 crosses two levels. With need1 100, need2 200 and gained
		// 50, it starts at 299 and reaches 349, ending at level 3 with 49, which is gained - 1.
		data.SetPlayerLevel(1, need1 + need2 - 1);
		pm.SaveProgress();
		Assert.Equal((3, gained - 1), (data.GetPlayerLevel(), data.GetPlayerExperience()));
		Assert.True(MenuManager.Instance.showLevelUp);
	}
}
