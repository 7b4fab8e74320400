/*
 * Drives one skin cell of the store list. Init reads the market product at index and the saved
 * unlock, used and selected state, then sets the icon, the lock, the new mark and the selection
 * from them. When the cell is pressed, a locked skin opens the second store panel with the
 * product's display values. An owned skin becomes the selected one across every cell under
 * storeCellHolder, is marked used and saved as the skin ID; then the players are cleared and the
 * player is spawned again.
 */
using UnityEngine;
using UnityEngine.UI;

// One skin of the skins panel (the store cell prefab).
public class Cell : MonoBehaviour
{
	public GameObject selectedIndicator;
	// The "new" mark: owned but never used.
	public GameObject usedDisplay;
	public int index;
	public string skuID;

	public Image icon;
	public GameObject lockObject;

	public void Init(string sku, int index)
	{
		skuID = sku;
		this.index = index;

		SpinnerProduct product = GameManager.Instance.spinnerMarketList.products[index];
		bool owned = DataManager.Instance.IsSpinnerUnlocked(sku);

		icon.sprite = product.icon;
		lockObject.SetActive(!owned);
		usedDisplay.SetActive(owned && !DataManager.Instance.GetSpinnerSKUIsUsed(sku));
		selectedIndicator.SetActive(index == DataManager.Instance.GetSkinID());
	}

	public void OnSpinnerButtonPressed()
	{
		Debug.Log("Cell+===========OnSpinnerButtonPressed " + skuID);
		MenuManager menu = MenuManager.Instance;

		if (!DataManager.Instance.IsSpinnerUnlocked(skuID))
		{
			float sliderAmount;
			string display2;
			Sprite iconSprite;
			bool isNotSold, isRewarded, isCoinSpent, isCoin;
			string display = GameManager.Instance.spinnerMarketList.products[index].GetUIDisplay(out sliderAmount, out display2, out iconSprite,
				out isNotSold, out isRewarded, out isCoinSpent, out isCoin);
			menu.OpenStore2Panel(iconSprite, display, sliderAmount, display2, isRewarded, skuID, this, isCoin);
			return;
		}

		// Selected as MenuManager.RandomSkin selects its cell.
		foreach (Transform transf in menu.storeCellHolder)
		{
			Cell cell = transf.gameObject.GetComponent<Cell>();
			cell.selectedIndicator.SetActive(false);
			// Indicators are switched off in every cell and back on only where index matches, so
			// only cells for this skin stay marked.
			if (cell.index == index)
			{
				cell.selectedIndicator.SetActive(true);
				DataManager.Instance.SetSpinnerSKUIsUsed(cell.skuID, true);
				if (cell.usedDisplay.activeInHierarchy)
				{
					cell.usedDisplay.SetActive(false);
				}
			}
		}

		menu.CloseStore2Panel();

		PlayersManager.Instance.Reset();

		menu.storeCurrentIndex = index;

		DataManager.Instance.SetSkinID(index);

		menu.ShowStorePanel(index);
		menu.ColorPaletteButonStateCheck(index);

		GameManager.Instance.SpawnPlayer(false, 1, 0);
	}
}
