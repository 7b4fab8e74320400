using UnityEngine;

// The scene's start: opens the loader, loads the data, then starts the game.
public class Startup : MonoBehaviour
{
	void Start()
	{
		Debug.Log("Startup+===========Start");
		MenuManager.Instance.OpenLoader();
		DataManager.Instance.Init();
		LocalizationManager.Instance.Init();
		ProgressManager.Instance.Init();
		PurchaseManager.Instance.Init();
		GameManager.Instance.Init();
	}
}
