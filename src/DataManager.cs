/*
 * Keeps the player's save as one PlayerData object, serialized to JSON in the persistent data
 * folder. Init must run before any getter: it loads the file, or builds a fresh save that owns the
 * first market skin, and writes it back. Every setter changes one field and then saves the whole
 * file, so no separate flush is needed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class DataManager : Singleton<DataManager>, IManager
{
	public PlayerData playerData;

	/// <summary>
	/// IncludeFields makes System.Text.Json read and write public fields, which it skips by
	/// default.
	/// </summary>
	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "save.json"); }
	}

	public void Init()
	{
		Debug.Log("DataManager+===========Init");
		playerData = null;

		// A file holding the JSON literal null gives null here and falls through to a fresh save
		// below; malformed JSON throws instead.
		if (File.Exists(SavePath))
			playerData = JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(SavePath), jsonOptions);

		if (playerData == null)
		{
			playerData = new PlayerData();

			// A new save owns the first market skin and starts on it.
			string first = GameManager.Instance.spinnerMarketList.products[0].storeID;
			playerData.unlockedSpinners.Add(first);
			playerData.usedSpinners.Add(first);
		}

		// Saving straight after loading creates the file on first run and rewrites an existing one
		// in the indented format.
		Save();
	}

	public void Save()
	{
		// Directory.CreateDirectory does nothing when the folder already exists.
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
		File.WriteAllText(SavePath, JsonSerializer.Serialize(playerData, jsonOptions));
	}

	public string GetDisplayName() { return playerData.displayName; }

	public int GetColorIndex() { return playerData.colorIndex; }
	public void SetColorIndex(int value) { playerData.colorIndex = value; Save(); }

	public int GetSkinID() { return playerData.skinID; }
	public void SetSkinID(int value) { playerData.skinID = value; Save(); }

	public int GetCoinCount() { return playerData.coins; }
	public void SetCoinCount(int value) { playerData.coins = value; Save(); }

	// Gold is the crown count.
	public int GetGold() { return playerData.gold; }
	public void SetGold(int value) { playerData.gold = value; Save(); }

	public int GetTotalWinCount() { return playerData.totalWins; }
	public void SetTotalWinCount(int value) { playerData.totalWins = value; Save(); }

	public int GetPlayerLevel() { return playerData.level; }
	public int GetPlayerExperience() { return playerData.experience; }
	public void SetPlayerLevel(int level, int experience) { playerData.level = level; playerData.experience = experience; Save(); }

	public bool GetVibrateOn() { return playerData.vibrateOn; }
	public void SetVibrateOn(bool value) { playerData.vibrateOn = value; Save(); }

	// VIP and remove-ads are set only by PurchaseManager.
	public bool GetIsVIP() { return playerData.isVIP; }
	public void SetIsVIP(bool value) { playerData.isVIP = value; Save(); }

	public bool GetHasPurchasedRemoveAds() { return playerData.hasPurchasedRemoveAds; }
	public void SetHasPurchasedRemoveAds(bool value) { playerData.hasPurchasedRemoveAds = value; Save(); }

	public void SetIsRated(bool value) { playerData.isRated = value; Save(); }

	public List<string> GetAllUnlockedSpinners() { return playerData.unlockedSpinners; }

	public bool IsSpinnerUnlocked(string sku) { return playerData.unlockedSpinners.Contains(sku); }

	/// <summary>
	/// An SKU is never added twice, but the file is saved even when nothing changed.
	/// </summary>
	public void UnlockSpinner(string sku)
	{
		if (!playerData.unlockedSpinners.Contains(sku))
			playerData.unlockedSpinners.Add(sku);
		Save();
	}

	public bool GetSpinnerSKUIsUsed(string sku) { return playerData.usedSpinners.Contains(sku); }

	/// <summary>
	/// true adds the SKU once; false removes it and does nothing if it is absent.
	/// </summary>
	public void SetSpinnerSKUIsUsed(string sku, bool used)
	{
		if (used && !playerData.usedSpinners.Contains(sku))
			playerData.usedSpinners.Add(sku);
		if (!used)
			playerData.usedSpinners.Remove(sku);
		Save();
	}

	/// <summary>
	/// Counts live in two parallel lists matched by position: an SKU at rewardedSkus[2] has its
	/// count in rewardedCounts[2]. An SKU that was never stored counts as 0.
	/// </summary>
	public int GetRewardedWatchCount(string sku)
	{
		int i = playerData.rewardedSkus.IndexOf(sku);
		return i < 0 ? 0 : playerData.rewardedCounts[i];
	}

	public void SetRewardedWatchCount(string sku, int count)
	{
		int i = playerData.rewardedSkus.IndexOf(sku);
		if (i < 0)
		{
			playerData.rewardedSkus.Add(sku);
			playerData.rewardedCounts.Add(count);
		}
		else
		{
			playerData.rewardedCounts[i] = count;
		}
		Save();
	}

	public TournamentData GetCurrentTournamentData() { return playerData.tournament; }

	/// <summary>
	/// Only arguments given a value overwrite the stored tournament. For example,
	/// SetTournamentData(round: 3) changes round alone and keeps every other field.
	/// </summary>
	public void SetTournamentData(string tournamentID = null, string startDate = null, string endDate = null, bool? finished = null,
		bool? participated = null, int? round = null, int? participatedCount = null, int? rank = null, bool? rewardCollected = null)
	{
		TournamentData t = playerData.tournament;
		if (tournamentID != null) t.tournamentID = tournamentID;
		if (startDate != null) t.startDate = startDate;
		if (endDate != null) t.endDate = endDate;
		if (finished.HasValue) t.finished = finished.Value;
		if (participated.HasValue) t.participated = participated.Value;
		if (round.HasValue) t.round = round.Value;
		if (participatedCount.HasValue) t.participatedCount = participatedCount.Value;
		if (rank.HasValue) t.rank = rank.Value;
		if (rewardCollected.HasValue) t.rewardCollected = rewardCollected.Value;
		Save();
	}
}
