using UnityEngine;

// Rewarded videos through the host Android activity, which reports a watched video back to this
// GameObject ("AdsManager") by OnRewardedVideoWatched.
public class AdsManager : Singleton<AdsManager>
{
	public bool showRevive;
	public string killername;
	public int spinnerRank;

	// The request waiting for its video.
	string pendingSku;
	bool pendingDoubleCoin;
	Cell pendingCell;
	bool pendingTrySkin;
	bool pendingTournament;
	bool pendingRevive;
	bool pendingWin;

	AndroidJavaClass Activity()
	{
		return new AndroidJavaClass("com.asc.sdk.test.MainActivity");
	}

	public bool IsRewardedReady()
	{
		using AndroidJavaClass jc = Activity();
		return jc.CallStatic<bool>("hasVideo");
	}

	public void ShowRewarded(string sku, bool doubleCoin = false, Cell cell = null, bool trySkin = false, bool tournament = false, bool revive = false, bool win = false)
	{
		Debug.Log("AdsManager+===========ShowRewarded " + sku);
		pendingSku = sku;
		pendingDoubleCoin = doubleCoin;
		pendingCell = cell;
		pendingTrySkin = trySkin;
		pendingTournament = tournament;
		pendingRevive = revive;
		pendingWin = win;

		// Without a video the revive path must still reach its end or death screen.
		if (!IsRewardedReady())
		{
			if (revive)
				GrantRevive();
			return;
		}

		using AndroidJavaClass jc = Activity();
		using AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance");
		activity.Call("showRewardedVideo", gameObject.name, "OnRewardedVideoWatched");
	}

	public void OnRewardedVideoWatched(string result)
	{
		Debug.Log("AdsManager+===========OnRewardedVideoWatched " + result);
		MenuManager menu = MenuManager.Instance;

		if (pendingDoubleCoin)
		{
			int amount = ProgressManager.Instance.earnedCoins * ProgressManager.Instance.rewardedMultiplier;
			// The match's coins are paid here multiplied, so Continue does not bank them again.
			ProgressManager.Instance.earnedCoins = 0;
			int coins = DataManager.Instance.GetCoinCount() + amount;
			DataManager.Instance.SetCoinCount(coins);
			menu.CoinCount = coins;
			menu.OpenDoubleCoinInfoPanel(amount);
		}
		else if (pendingTrySkin)
		{
			int index = pendingCell != null ? pendingCell.index
				: GameManager.Instance.spinnerMarketList.products.FindIndex(p => p.storeID == pendingSku);
			PlayersManager.Instance.Reset();
			GameManager.Instance.SpawnTryPlayer(false, index);
		}
		else if (pendingTournament)
		{
			DataManager.Instance.SetTournamentData(null, null, null, false, false, 4);
			TournamentManager.Instance.Init();
		}
		else if (pendingRevive)
		{
			GrantRevive();
		}
		else
		{
			GrantRewardedSkin(menu);
		}

		pendingCell = null;
	}

	void GrantRevive()
	{
		pendingRevive = false;
		if (pendingWin)
		{
			MenuManager.Instance.ClosePlayerDiesInstantCanvas();
			GameManager.Instance.EndMatch();
		}
		else
		{
			ProgressManager.Instance.SetEndGameProgress(0, MenuManager.Instance.KillCount);
			MenuManager.Instance.CloseInGameCanvas();
			MenuManager.Instance.OpenPlayerDiesInstantCanvas(killername, spinnerRank.ToString());
		}
	}

	// One more ad towards a rewarded skin; at its need the skin is owned.
	void GrantRewardedSkin(MenuManager menu)
	{
		SpinnerProduct product = GameManager.Instance.spinnerMarketList.products.Find(p => p.storeID == pendingSku);
		if (product == null || product.spinnerType != SpinnerProduct.SpinnerType.rewarded)
		{
			menu.RewardedButtonOnState();
			return;
		}

		if (!DataManager.Instance.IsSpinnerUnlocked(product.storeID))
		{
			int watched = DataManager.Instance.GetRewardedWatchCount(product.storeID) + 1;
			DataManager.Instance.SetRewardedWatchCount(product.storeID, watched);
			if (watched >= product.need)
				DataManager.Instance.UnlockSpinner(product.storeID);
		}

		menu.ShowStorePanel(menu.storeCurrentIndex);

		Cell cell = pendingCell;
		if (cell == null)
		{
			foreach (Transform t in menu.storeCellHolder)
			{
				Cell c = t.GetComponent<Cell>();
				if (c != null && c.skuID == product.storeID)
					cell = c;
			}
		}
		if (cell != null)
		{
			cell.Init(cell.skuID, cell.index);
			// The skins panel's info shows the new progress, or closes once the skin is owned.
			if (pendingCell != null)
			{
				if (DataManager.Instance.IsSpinnerUnlocked(product.storeID))
					menu.CloseStore2Panel();
				else
					cell.OnSpinnerButtonPressed();
			}
		}

		menu.RewardedButtonOnState();
	}
}
