/*
 * Turns a finished match into rewards. SetEndGameProgress computes coins and experience from the
 * win and the kill count, picks an ad multiplier and shows the coins. SaveProgress then banks them
 * into the save, levels the player up and refreshes the rank display.
 */
using UnityEngine;

public class ProgressManager : Singleton<ProgressManager>, IManager
{
	public bool canReviveInGame;

	// The match waiting to be banked by SaveProgress.
	public int earnedCoins;
	public int rewardedMultiplier = 2;
	public int earnedExperience;
	public int earnedWin;

	const int baseCoins = 25, coinsPerKill = 15, winCoins = 75;
	const int baseExperience = 10, experiencePerKill = 10, winExperience = 40;

	static readonly int[] multipliers = { 2, 3, 5 };

	public void Init()
	{
		Debug.Log("ProgressManager+===========Init");
		ShowLevel();
	}

	// Experience needed to pass the given level.
	public int ExperienceNeeded(int level)
	{
		return 50 * level;
	}

	public void SetEndGameProgress(int win, int kills)
	{
		Debug.Log("ProgressManager+===========SetEndGameProgress");
		earnedWin = win;
		// For example, a win with 3 kills gives 25 + 15*3 + 75 = 145 coins and 10 + 10*3 + 40 = 80
		// experience.
		earnedCoins = baseCoins + coinsPerKill * kills + winCoins * win;
		earnedExperience = baseExperience + experiencePerKill * kills + winExperience * win;
		rewardedMultiplier = multipliers[Random.Range(0, multipliers.Length)];

		MenuManager.Instance.ChangeEndGameCoinEarnedTexts(earnedCoins, rewardedMultiplier);
	}

	public void SaveProgress()
	{
		Debug.Log("ProgressManager+===========SaveProgress");
		DataManager data = DataManager.Instance;

		int coins = data.GetCoinCount() + earnedCoins;
		data.SetCoinCount(coins);
		MenuManager.Instance.CoinCount = coins;

		if (earnedWin > 0)
			data.SetTotalWinCount(data.GetTotalWinCount() + 1);

		int level = data.GetPlayerLevel();
		int exp = data.GetPlayerExperience() + earnedExperience;
		bool levelUp = false;
		// Leftover experience carries over and may cross several levels. At level 1 with 0 saved
		// and 80 earned: 80 - 50 leaves 30 at level 2, which needs 100, so the loop stops.
		while (exp >= ExperienceNeeded(level))
		{
			exp -= ExperienceNeeded(level);
			level++;
			levelUp = true;
		}
		data.SetPlayerLevel(level, exp);
		MenuManager.Instance.showLevelUp = levelUp;

		ShowLevel();

		// Cleared so that a repeated SaveProgress adds no coins or experience again, and earnedWin
		// 0 keeps the win count from rising twice.
		earnedCoins = 0;
		earnedExperience = 0;
		earnedWin = 0;

		// Back from a tournament match: the collect button shows while its reward waits.
		if (TournamentManager.Instance.isTournamentMatch)
			TournamentManager.Instance.Init();
	}

	void ShowLevel()
	{
		int level = DataManager.Instance.GetPlayerLevel();
		MenuManager.Instance.SetRankText(level);
		MenuManager.Instance.SetRankFiller(DataManager.Instance.GetPlayerExperience(), ExperienceNeeded(level));
	}
}
