using System;
using System.Collections.Generic;

// Everything the save file holds.
[Serializable]
public class PlayerData
{
	public string displayName = "Player";
	public int colorIndex;
	public int skinID;
	public int coins;
	public int gold;
	public int totalWins;
	public int level = 1;
	public int experience;
	public bool vibrateOn = true;
	public bool isVIP;
	public bool hasPurchasedRemoveAds;
	public bool isRated;

	// Unlocked SKUs in unlock order: the last is the newest.
	public List<string> unlockedSpinners = new List<string>();
	public List<string> usedSpinners = new List<string>();

	// Rewarded ads watched per SKU (parallel lists).
	public List<string> rewardedSkus = new List<string>();
	public List<int> rewardedCounts = new List<int>();

	public TournamentData tournament = new TournamentData();
}
