using System.IO;
using StoreBilling;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, with its save in a fresh temporary folder.
public static class TestGame
{
	public static Host Start(GameManager.GameMode mode = GameManager.GameMode.BattleRoyale, string saveFolder = null)
	{
		if (saveFolder == null)
		{
			saveFolder = Path.Combine(Path.GetTempPath(), "spinner-tests", Path.GetRandomFileName());
			Directory.CreateDirectory(saveFolder);
		}
		Application.persistentDataPath = saveFolder;
		Random.InitState(7);
		BillingClient.Reset();
		AndroidHostActivity.videoReady = true;
		AndroidHostActivity.calls.Clear();
		return new Host(mode);
	}

	// MenuManager.Start hides the settings and tournament buttons and OpenStore2Panel never shows the Try
	// buttons, so no player reaches those screens in this build: the tests that cover them show the
	// hidden button again, then press it as a player would.
	public static void Reveal(Host host, string handler)
	{
		for (Transform t = host.scene.buttons[handler][0].transform; t != null; t = t.parent)
			t.gameObject.SetActive(true);
	}
}
