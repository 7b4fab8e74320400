using System;
using UnityEngine;

// One skin of the store.
[Serializable]
public class SpinnerProduct
{
	public enum SpinnerType
	{
		free,
		coin,
		rewarded,
		crown
	}

	public SpinnerType spinnerType;
	public string storeID;
	// Coins price, ads to watch or crowns needed, by type.
	public int need;
	public GameObject prefab;
	public Sprite icon;

	// The text the store shows for this skin, with its progress and kind.
	public string GetUIDisplay(out float sliderAmount, out string display2, out Sprite icon, out bool isNotSold, out bool isRewarded,
		out bool isCoinSpent, out bool isCoin)
	{
		DataManager data = DataManager.Instance;
		bool unlocked = data.IsSpinnerUnlocked(storeID);

		icon = this.icon;
		isNotSold = !unlocked;
		isRewarded = spinnerType == SpinnerType.rewarded;
		isCoin = spinnerType == SpinnerType.coin;
		isCoinSpent = isCoin && unlocked;

		int own;
		string text;
		switch (spinnerType)
		{
			case SpinnerType.coin:
				own = data.GetCoinCount();
				text = need.ToString();
				break;
			case SpinnerType.rewarded:
				own = data.GetRewardedWatchCount(storeID);
				text = "Watch " + need + " ads to unlock";
				break;
			case SpinnerType.crown:
				own = data.GetGold();
				text = "Win " + need + " crowns to unlock";
				break;
			default:
				own = need;
				text = "Free";
				break;
		}

		if (unlocked || need <= 0)
			own = Math.Max(own, need);
		sliderAmount = need > 0 ? Mathf.Clamp01((float)own / need) : 1f;
		display2 = Math.Min(own, need) + "/" + need;
		return text;
	}
}
