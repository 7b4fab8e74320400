/*
 * Asks BillingClient for the VIP price to show on the promo, starts purchases of the VIP and
 * no-ads products, and restores earlier ones. Each grant is saved through DataManager before it
 * updates the menu buttons.
 */
using System.Collections.Generic;
using StoreBilling;
using UnityEngine;

// In-app purchases through the billing service. Only a paid answer makes the player VIP or ad-free.
public class PurchaseManager : Singleton<PurchaseManager>, IManager
{
	public const string premiumProductId = "vip";
	public const string noAdsProductId = "no_ads";

	public void Init()
	{
		Debug.Log("PurchaseManager+===========Init");
		MenuManager.Instance.SetPromoText(BillingClient.GetPrice(premiumProductId));
	}

	public void BuyPremiumMembership()
	{
		Debug.Log("PurchaseManager+===========BuyPremiumMembership");
		BillingClient.Purchase(premiumProductId, paid =>
		{
			if (paid)
				GrantPremium();
		});
	}

	public void BuyNoAds()
	{
		Debug.Log("PurchaseManager+===========BuyNoAds");
		BillingClient.Purchase(noAdsProductId, paid =>
		{
			if (paid)
				GrantNoAds();
		});
	}

	public void RestorePurchases()
	{
		Debug.Log("PurchaseManager+===========RestorePurchases");
		// Each product found in bought is granted on its own, so a restore can give both, one or
		// neither.
		BillingClient.Restore(bought =>
		{
			if (bought.Contains(premiumProductId))
				GrantPremium();
			if (bought.Contains(noAdsProductId))
				GrantNoAds();
		});
	}

	/// <summary>
	/// Granting again sets the same flag and buttons, so a restore after a purchase changes
	/// nothing.
	/// </summary>
	void GrantPremium()
	{
		DataManager.Instance.SetIsVIP(true);
		// As MenuManager.Init shows them for a VIP.
		MenuManager.Instance.vipPromobutton.SetActive(true);
		MenuManager.Instance.vipIndicator.SetActive(true);
	}

	void GrantNoAds()
	{
		DataManager.Instance.SetHasPurchasedRemoveAds(true);
		MenuManager.Instance.noAdsButton.SetActive(false);
	}
}
