/*
 * These xUnit scenarios drive the game through a Host with text commands ("press", "wait",
 * "cell"). Each one checks the screen text from Show, the save file on disk and how many rewarded
 * videos AndroidHostActivity.calls recorded. Every test begins with TestGame.Start, which moves
 * the save to a fresh temporary folder, seeds Random with 7, resets billing, marks a video as
 * ready and clears the recorded calls, so counts and saved values start from zero. Match adds a
 * running match on top of that. KnockOut is how each test makes a spinner lose.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using StoreBilling;
using UnityEngine;
using Xunit;

public class AdsTests
{
	/// <summary>
	/// Videos counts only entries equal to this exact text, so a call recorded with other arguments
	/// would not count.
	/// </summary>
	const string Video = "showRewardedVideo(AdsManager, OnRewardedVideoWatched)";

	/// <summary>
	/// This starts a fresh BattleRoyale game, presses Play and waits 5 seconds, which the tests
	/// treat as enough for the match to be running.
	/// </summary>
	static Host Match()
	{
		Host host = TestGame.Start();
		host.Execute("press OnPlayButtonPressed");
		host.Execute("wait 5");
		return host;
	}

	/// <summary>
	/// This is evaluated on every use, so it follows currentPlayer after a restart or a skin trial.
	/// </summary>
	static GameObject Player => PlayersManager.Instance.currentPlayer;

	static void KnockOut(Host host, GameObject go)
	{
		// The tests rely on this position plus the 0.1 second wait to have the game count the
		// spinner as knocked out.
		go.transform.position = new Vector3(60, 0.5f, 0);
		host.Execute("wait 0.1");
	}

	/// <summary>
	/// IncludeFields is needed because System.Text.Json skips public fields by default. The file is
	/// read again on each call, so it reflects the game's latest write.
	/// </summary>
	static PlayerData Saved() => JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(DataManager.SavePath),
		new JsonSerializerOptions { IncludeFields = true });

	static int Videos() => AndroidHostActivity.calls.Count(c => c == Video);

	[Fact]
	public void ReviveBringsThePlayerBackOnceThenAVideoPrecedesTheDeathScreen()
	{
		Host host = Match();
		GameObject ai = PlayersManager.Instance.players[1];
		// Making the player the AI's killer credits the knockout to the player, so scale and
		// experience grow. They are recorded to check that a revive keeps them.
		ai.GetComponent<Spinner>().killer = Player.GetComponent<Spinner>();
		KnockOut(host, ai);
		float scale = Player.transform.localScale.x;
		int exp = Player.GetComponent<Spinner>().experience;
		Assert.True(scale > 1 && exp > 0);

		KnockOut(host, Player);
		host.Execute("wait 1");
		Assert.Contains("revive_title: Revive?", host.Show());
		// By now about 1.1 s has passed since the knockout (0.1 in KnockOut plus wait 1), so the
		// countdown fill is expected to sit between 0.6 and 0.7.
		Assert.InRange(MenuManager.Instance.reviveFiller.fillAmount, 0.6f, 0.7f);
		host.Execute("press OnReviveButtonPressed");
		host.Execute("wait 1");
		Spinner p = Player.GetComponent<Spinner>();
		string show = host.Show();
		Assert.DoesNotContain("[ReviveCanvas]", show);
		Assert.Contains("[InGameCanvas]", show);
		Assert.False(p.isBroken);
		Assert.Equal(scale, p.transform.localScale.x, 3);
		Assert.Equal(exp, p.experience);
		Assert.Equal(GameManager.GameState.inGame, GameManager.Instance.gameState);
		Assert.Equal(0, Videos());

		// The second knockout in the same match gives no revive prompt. Exactly one video plays
		// before the death screen.
		KnockOut(host, Player);
		show = host.Show();
		Assert.DoesNotContain("[ReviveCanvas]", show);
		Assert.Equal(1, Videos());
		Assert.Contains("[PlayerDiesInstantCanvas]", show);
	}

	[Fact]
	public void LettingTheReviveRunOutOpensTheDeathScreen()
	{
		Host host = Match();
		KnockOut(host, Player);
		// At 2.9 s after the knockout the prompt is still up. At 6.0 s it has timed out to the
		// death screen without any video.
		host.Execute("wait 2.8");
		Assert.Contains("[ReviveCanvas]", host.Show());
		host.Execute("wait 3.1");
		string show = host.Show();
		Assert.DoesNotContain("[ReviveCanvas]", show);
		Assert.Contains("playerDiesInstantHeader: Killed by", show);
		Assert.Equal(0, Videos());
	}

	[Fact]
	public void AWinAfterARevivePlaysAVideoThenTheEndScreen()
	{
		Host host = Match();
		KnockOut(host, Player);
		host.Execute("press OnReviveButtonPressed");
		host.Execute("wait 1");
		// ToList snapshots the opponents so the loop does not enumerate the live players list
		// while the knockouts run.
		foreach (GameObject ai in PlayersManager.Instance.players.Where(g => g != Player).ToList())
			KnockOut(host, ai);
		Assert.Equal(1, Videos());
		string show = host.Show();
		Assert.Contains("[EndGameCanvas]", show);
		Assert.DoesNotContain("[PlayerDiesInstantCanvas]", show);
		Assert.Equal(1, MenuManager.Instance.CrownCount);
		// A new match after Continue offers a revive again without another video, so the used
		// revive does not carry over between matches.
		host.Execute("press Continue");
		host.Execute("press OnPlayButtonPressed");
		host.Execute("wait 5");
		KnockOut(host, Player);
		Assert.Contains("[ReviveCanvas]", host.Show());
		Assert.Equal(1, Videos());
	}

	[Fact]
	public void WithoutAVideoOrWithRevivesOffThePlayerStillGetsTheDeathScreen()
	{
		Host host = Match();
		KnockOut(host, Player);
		host.Execute("press OnReviveButtonPressed");
		host.Execute("wait 1");
		// With no video ready, the second knockout requests nothing but still reaches the death
		// screen. The double-coin button then neither pays nor opens its panel.
		AndroidHostActivity.videoReady = false;
		KnockOut(host, Player);
		Assert.Equal(0, Videos());
		Assert.Contains("[PlayerDiesInstantCanvas]", host.Show());
		host.Execute("press OnDoubleCoinRewardedButtonPressed");
		Assert.Equal(0, Saved().coins);
		Assert.False(MenuManager.Instance.doubleCoinPanel.activeSelf);

		// A new game with normalModeRevive turned off before Play skips the revive prompt
		// entirely.
		host = TestGame.Start();
		SettingsManager.Instance.normalModeRevive = false;
		host.Execute("press OnPlayButtonPressed");
		host.Execute("wait 5");
		KnockOut(host, Player);
		string show = host.Show();
		Assert.DoesNotContain("[ReviveCanvas]", show);
		Assert.Contains("[PlayerDiesInstantCanvas]", show);
	}

	[Fact]
	public void RewardedButtonsCountAdsUntilTheSkinIsOwned()
	{
		Host host = TestGame.Start();
		// Three right-arrow presses reach the store skin that needs two videos. Its progress is
		// saved at index 0 of rewardedCounts.
		for (int i = 0; i < 3; i++) host.Execute("press OnRightArrowPressed");
		Assert.Contains("storeSliderOwnNeedText: 0/2", host.Show());
		host.Execute("press OnRewardedStoreButtonPressed");
		Assert.Contains("storeSliderOwnNeedText: 1/2", host.Show());
		Assert.Equal(1, Saved().rewardedCounts[0]);
		host.Execute("press OnRewardedStoreButtonPressed");
		// The second video completes 2/2: the info holder closes, Play is usable again and
		// spinner_ghost is saved as unlocked.
		Assert.Equal(2, Videos());
		Assert.DoesNotContain("[storeInfoHolder]", host.Show());
		Assert.True(MenuManager.Instance.playButton.interactable);
		Assert.Contains("spinner_ghost", Saved().unlockedSpinners);

		host.Execute("press OpenAlternateStorePanel");
		host.Execute("wait 1");
		Assert.Contains("cell 4: spinner_flame locked", host.Show());
		host.Execute("cell 4");
		Assert.Contains("store2SpinnerSliderDisplayText: 0/3", host.Show());
		host.Execute("press OnStore2RewardedButtonPressed");
		Assert.Contains("store2SpinnerSliderDisplayText: 1/3", host.Show());
		host.Execute("press OnStore2RewardedButtonPressed");
		host.Execute("press OnStore2RewardedButtonPressed");
		// Five videos in total: 2 for the first store skin and 3 for spinner_flame in cell 4.
		Assert.Equal(5, Videos());
		string show = host.Show();
		Assert.DoesNotContain("[store2InfoPanelHolder]", show);
		Assert.DoesNotContain("spinner_ghost locked", show);
		Assert.Contains("cell 4: spinner_flame new", show);
		Assert.Contains("spinner_flame", Saved().unlockedSpinners);
	}

	[Fact]
	public void NoVideoReadyDisablesTheRewardedButtons()
	{
		Host host = TestGame.Start();
		AndroidHostActivity.videoReady = false;
		for (int i = 0; i < 3; i++) host.Execute("press OnRightArrowPressed");
		// Execute's reply contains "not interactable" when the button is disabled, so no video
		// runs and rewardedCounts stays empty in the save.
		Assert.Contains("not interactable", host.Execute("press OnRewardedStoreButtonPressed"));
		host.Execute("press OpenAlternateStorePanel");
		host.Execute("cell 4");
		Assert.Contains("not interactable", host.Execute("press OnStore2RewardedButtonPressed"));
		Assert.Equal(0, Videos());
		Assert.Empty(Saved().rewardedCounts);
	}

	[Fact]
	public void TryingALockedSkinStartsAMatchWithIt()
	{
		Host host = TestGame.Start();
		host.Execute("press OpenAlternateStorePanel");
		host.Execute("wait 1");
		host.Execute("cell 4");
		// Reveal activates the hidden Try button and all its parents so the press reaches it.
		TestGame.Reveal(host, "OnTrySkinRewardedButtonPressed");
		host.Execute("press OnTrySkinRewardedButtonPressed");
		host.Execute("wait 5");
		Assert.Equal(1, Videos());
		Assert.StartsWith("spinner_flame", Player.name);
		Assert.Equal(10, PlayersManager.Instance.players.Count);
		Assert.Equal(GameManager.GameState.inGame, GameManager.Instance.gameState);
		Assert.Contains("[InGameCanvas]", host.Show());
		// The trial plays one video and starts a 10-player match with spinner_flame, but the saved
		// skin stays 0 and the skin is not added to the unlocked list.
		Assert.Equal(0, Saved().skinID);
		Assert.DoesNotContain("spinner_flame", Saved().unlockedSpinners);
	}

	[Fact]
	public void DoubleCoinsPaysTheEarnedCoinsTimesTheMultiplierOnce()
	{
		Host host = Match();
		foreach (GameObject ai in PlayersManager.Instance.players.Where(g => g != Player).ToList())
			KnockOut(host, ai);
		string show = host.Show();
		int earned = int.Parse(Regex.Match(show, @"coins_earned: (\d+)").Groups[1].Value);
		// The regex takes a single digit after x. For example, coins_earned: 30 with multiplier:
		// x2 should save 60 coins.
		int multi = int.Parse(Regex.Match(show, @"multiplier: x(\d)").Groups[1].Value);
		host.Execute("press OnDoubleCoinRewardedButtonPressed");
		Assert.Equal(1, Videos());
		Assert.Equal(earned * multi, Saved().coins);
		// After 0.5 s the panel shows the payout. Continue must not pay again, so the saved total
		// stays earned * multi.
		host.Execute("wait 0.5");
		show = host.Show();
		Assert.Contains("[EndGameCanvas]", show);
		Assert.Contains("  doubleCoinPanelText: <color=yellow>+" + earned * multi + "</color> 金币!", show);
		host.Execute("press Continue");
		Assert.Contains("coins: " + earned * multi, host.Show());
		Assert.Equal(earned * multi, Saved().coins);
	}

	[Fact]
	public void TournamentPassPlaysAVideoThenPassesLikeTheNoAdsButton()
	{
		Host host = TestGame.Start();
		// This marks the tournament as entered and re-runs Init, so the collect button appears on
		// the canvas.
		DataManager.Instance.SetTournamentData(participated: true);
		TournamentManager.Instance.Init();
		TestGame.Reveal(host, "OpenTournamentCanvas");
		host.Execute("press OpenTournamentCanvas");
		Assert.Contains("OnTournamentCollectButtonPressed", host.Show());
		host.Execute("press OnTournamentRewardPassButton");
		Assert.Equal(1, Videos());
		// The pass advances the saved tournament to round 4 and clears participated, which removes
		// the collect button.
		Assert.Equal(4, Saved().tournament.round);
		Assert.False(Saved().tournament.participated);
		Assert.DoesNotContain("OnTournamentCollectButtonPressed", host.Show());
	}

	[Fact]
	public void PurchasesChangeNothingUnlessPaid()
	{
		Host host = TestGame.Start();
		host.Execute("press OpenPromoCanvas");
		Assert.Contains("promoText: Only $4.99", host.Show());
		string save = File.ReadAllText(DataManager.SavePath);
		foreach (string b in new[] { "OnPromoButtonPressed", "OnNoAdsButtonPressed", "OnPromoRestoreButtonPressed" })
			host.Execute("press " + b);
		// Until BillingClient answers paid, the three purchase buttons leave the save text
		// identical and show no VIP indicator.
		Assert.Equal(save, File.ReadAllText(DataManager.SavePath));
		Assert.DoesNotContain("vipIndicator", host.Show());

		// Once payment is answered, the promo makes the player VIP and No Ads sets
		// hasPurchasedRemoveAds.
		BillingClient.answersPaid = true;
		host.Execute("press OnPromoButtonPressed");
		Assert.True(Saved().isVIP);
		Assert.Contains("vipIndicator: VIP member", host.Show());
		host.Execute("press OnNoAdsButtonPressed");
		Assert.True(Saved().hasPurchasedRemoveAds);
	}
}
