using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The skins of the store, in skin-id order.
public class SpinnerMarketList : ScriptableObject
{
	public List<SpinnerProduct> products = new List<SpinnerProduct>();

	public void ApplyAllMarketSpinners(out List<GameObject> spinners)
	{
		spinners = products.Select(p => p.prefab).ToList();
	}

	// Pays a coin skin's price and unlocks it, when the coins suffice.
	public void BuyProduct(string sku)
	{
		Debug.Log("SpinnerMarketList+===========BuyProduct " + sku);
		SpinnerProduct product = products.Find(p => p.storeID == sku);
		if (product.spinnerType != SpinnerProduct.SpinnerType.coin || DataManager.Instance.IsSpinnerUnlocked(sku))
			return;

		int coins = DataManager.Instance.GetCoinCount();
		if (coins < product.need)
			return;

		coins -= product.need;
		DataManager.Instance.SetCoinCount(coins);
		MenuManager.Instance.CoinCount = coins;
		DataManager.Instance.UnlockSpinner(sku);
	}

	// Unlocks the skins whose condition is now met; reports the icon of the best new one.
	public void CheckSkins(out Sprite sprite, out bool biggestQuality)
	{
		sprite = null;
		biggestQuality = false;

		// Lowest need first, so the best new skin is unlocked last and counts as the newest.
		List<SpinnerProduct> met = products
			.Where(p => !DataManager.Instance.IsSpinnerUnlocked(p.storeID))
			.Where(p => p.spinnerType == SpinnerProduct.SpinnerType.free
				|| (p.spinnerType == SpinnerProduct.SpinnerType.crown && DataManager.Instance.GetGold() >= p.need))
			.OrderBy(p => p.need)
			.ToList();

		foreach (SpinnerProduct p in met)
		{
			DataManager.Instance.UnlockSpinner(p.storeID);
			sprite = p.icon;
			biggestQuality = true;
		}
	}
}
