/*
 * Runs the lifecycle of a match in a spinner arena game. Init loads skins, names and hails, picks
 * an environment, places the crown in Crown mode and spawns the local player in the menu. Spawn
 * places AI opponents on a circle around the arena, and CountDown tweens a three-second counter
 * into StartMatch, which starts every spinner and the timers for the current mode. EndMatch
 * freezes play, picks a winner and shows the end screen, and Continue undoes the arena changes and
 * respawns the player for the next round. State is shared through gameState, currentPlayer, the
 * camera's follow target and tweens addressed by string ids, so each Kill call must use the id
 * given when the tween was created.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using Greyman;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

public class GameManager : Singleton<GameManager>, IManager
{	
	/// <summary>
	/// Each child is one alternative environment; ChangeEnvironments keeps exactly one of them
	/// active.
	/// </summary>
	public Transform environments;

	public LayerMask archLayer;
	
	public MeshRenderer hitMesh;
	public bool vibrateOn;
	public bool useHaptic;
	
	public bool playerIsBlocking;

	/// <summary>
	/// Seconds the Crown-mode timer runs from this value down to zero before EndMatch fires.
	/// </summary>
	public int gameTime;
	
	/// <summary>
	/// StartMatch sets inGame, EndMatch sets endGame, and Init and Continue set inMenu.
	/// </summary>
	public GameState gameState;

	/// <summary>
	/// Default number of AI opponents, replaced by SettingsManager's oponnentCount when its use
	/// flag is on.
	/// </summary>
	public int playerCount;
	public GameObject spinnerPrefab;
	/// <summary>
	/// Filled by ApplyAllMarketSpinners in Init; the player's prefab is picked by skin id and AI
	/// prefabs at random.
	/// </summary>
	public List<GameObject> spinnersPrefab;
	public GameObject currentPlayer;
	public GameObject plusOne;
	public CinemachineVirtualCamera vCam;
	/// <summary>
	/// Read from the camera in Init before the first spawn; every spawn resets the camera to it,
	/// undoing the distance of 23 set by EndMatch.
	/// </summary>
	public float defaultDistance;
	/// <summary>
	/// Children of this transform are destroyed on Continue.
	/// </summary>
	public Transform chunks;
	public GameObject crownPrefab;
	public ColorPalette palet;

	public SpinnerMarketList spinnerMarketList;


	public GameObject confetti;
	public OffScreenIndicator offScreenIndicator;

	#region AI_NAMES

	[Header("AI Names")]
	public TextAsset namesAsset;
	/// <summary>
	/// One entry per line of the Names resource.
	/// </summary>
	public List<string> possibleNames;

	#endregion

	#region HAILS

	[Header("Hails")]
	public TextAsset hailAsset;
	public string hailString;

	/// <summary>
	/// One entry per comma-separated piece of the localized hail string.
	/// </summary>
	public List<string> possibleHails;

	#endregion

	#region DELAGATES

	public delegate void RespawnDelagate();

	#endregion
	

	private void Update()
	{
	}


	#region SPAWN_METHODS

	/// <summary>
	/// Picks a random prefab (the upper bound of Random.Range is exclusive, so any index is valid)
	/// and registers the instance in PlayersManager so targeting and match end can see it.
	/// </summary>
	public void SpawnAI(Vector3 pos, string name, Spinner.ControllerType ct, Spinner.AIType at, Color matColor, bool m)
	{
		Debug.Log("GameManager+===========SpawnAI");
		GameObject tempPlayer = Instantiate(spinnersPrefab[Random.Range(0,spinnersPrefab.Count)], pos, Quaternion.identity);
		tempPlayer.GetComponent<Spinner>().Init(name, ct, at, pos, matColor, m);
		PlayersManager.Instance.players.Add(tempPlayer);
	}

	/// <summary>
	/// scaleRatio and exp let a caller respawn the player with a given size and experience; the
	/// defaults give base size and zero experience.
	/// </summary>
	public void SpawnPlayer(bool move, float scaleRatio = 1, int exp = 0)
	{
		Debug.Log("GameManager+===========SpawnPlayer");

		currentPlayer = Instantiate(spinnersPrefab[DataManager.Instance.GetSkinID()], Arena.current.spawnPositions[0].position, Quaternion.identity);

		currentPlayer.transform.localScale = Vector3.one * scaleRatio;

		currentPlayer.GetComponent<Spinner>().experience = exp;

		// The trail stays off while in the menu; StartMatch turns it back on.
		currentPlayer.GetComponent<TrailRenderer>().enabled = false;

		PlayersManager.Instance.currentPlayer = currentPlayer;
		PlayersManager.Instance.players.Add(currentPlayer);

		// Faces the spinner toward the arena centre; y is zeroed so the facing stays horizontal.
		Vector3 lookedPos = Arena.current.transform.position - currentPlayer.transform.position;
		lookedPos.y = 0;
		Quaternion rotation = Quaternion.LookRotation(lookedPos);

		currentPlayer.transform.rotation = rotation;
		currentPlayer.GetComponent<Spinner>().Init(DataManager.Instance.GetDisplayName(), Spinner.ControllerType.player, Spinner.AIType.aggresive,
			Arena.current.spawnPositions[0].position, palet.stageColorsList[DataManager.Instance.GetColorIndex()].playerColor, move);

		Vector3 lookPos = currentPlayer.transform.position - vCam.transform.position;
		float tempX = vCam.transform.rotation.eulerAngles.x;
		lookPos.x = 0;
		lookPos.z = 0;
		lookPos.y = currentPlayer.transform.rotation.y;

		Quaternion cameraRotation = Quaternion.LookRotation(lookPos);
		vCam.transform.rotation = cameraRotation;
		// The final camera rotation keeps the camera's current pitch, takes the player's yaw and
		// zeroes roll, so the camera looks the way the player faces.
		vCam.transform.rotation = Quaternion.Euler(tempX, currentPlayer.transform.rotation.eulerAngles.y, 0);
		vCam.Follow = currentPlayer.transform;
		vCam.GetCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance = defaultDistance;
	}
	
	/// <summary>
	/// Same spawn as SpawnPlayer, but uses the prefab at the given index and keeps default scale
	/// and experience. It closes the store and main menu first and presses play automatically half
	/// a second later.
	/// </summary>
	public void SpawnTryPlayer(bool move, int id)
	{
		Debug.Log("GameManager+===========SpawnTryPlayer");

		MenuManager.Instance.CloseAlternateStorePanel();
		MenuManager.Instance.CloseMainMenu();

		currentPlayer = Instantiate(spinnersPrefab[id], Arena.current.spawnPositions[0].position, Quaternion.identity);
		
		currentPlayer.GetComponent<TrailRenderer>().enabled = false;
		
		PlayersManager.Instance.currentPlayer = currentPlayer;
		PlayersManager.Instance.players.Add(currentPlayer);

		Vector3 lookedPos = Arena.current.transform.position - currentPlayer.transform.position;
		lookedPos.y = 0;
		Quaternion rotation = Quaternion.LookRotation(lookedPos);

		currentPlayer.transform.rotation = rotation;
		currentPlayer.GetComponent<Spinner>().Init(DataManager.Instance.GetDisplayName(), Spinner.ControllerType.player, Spinner.AIType.aggresive,
			Arena.current.spawnPositions[0].position, palet.stageColorsList[DataManager.Instance.GetColorIndex()].playerColor, move);

		Vector3 lookPos = currentPlayer.transform.position - vCam.transform.position;
		float tempX = vCam.transform.rotation.eulerAngles.x;
		lookPos.x = 0;
		lookPos.z = 0;
		lookPos.y = currentPlayer.transform.rotation.y;

		Quaternion cameraRotation = Quaternion.LookRotation(lookPos);
		vCam.transform.rotation = cameraRotation;
		vCam.transform.rotation = Quaternion.Euler(tempX, currentPlayer.transform.rotation.eulerAngles.y, 0);
		vCam.Follow = currentPlayer.transform;
		vCam.GetCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance = defaultDistance;
		
		StartCoroutine(PlayButtonAsync());
	}

	public IEnumerator PlayButtonAsync()
	{
		Debug.Log("GameManager+===========PlayButtonAsync");

		yield return new WaitForSeconds(0.5f);
		MenuManager.Instance.OnPlayButtonPressed();
	}

	public void ChangeEnvironments()
	{
		Debug.Log("GameManager+===========ChangeEnvironments");

		// Low shadow distance for the menu; StartMatch raises it to 106.
		QualitySettings.shadowDistance = 20;
		
		Arena.current.ChangeTexture();
		Arena.current.ChangeParts();
		
		
		foreach(Transform item in environments)
			item.gameObject.SetActive(false);
		
		// With no children, GetChild(0) would throw.
		int rnd = Random.Range(0,environments.childCount);
		
		environments.GetChild(rnd).gameObject.SetActive(true);
	}
	
	public void Spawn()
	{
		Debug.Log("GameManager+===========Spawn");

		int cnt = playerCount;
		if (SettingsManager.Instance.use)
			cnt = SettingsManager.Instance.oponnentCount;
		
		// Passed by ref to GetPos, so each opponent gets the angle after the previous one.
		float angle = 120;

		for (int i = 0; i < cnt; i++)
		{
			Spinner.AIType aiType;
			
			// Values 0 to 3 map to AI types; any other value falls back to offansive.
			switch (SettingsManager.Instance.GetRandomAITYPE())
			{
				case 0:
					aiType = Spinner.AIType.offansive;
					break;
				case 1:
					aiType = Spinner.AIType.aggresive;
					break;
				case 2:
					aiType = Spinner.AIType.aggresive2;
					break;
				case 3:
					aiType = Spinner.AIType.center;
					break;
				default:
					aiType = Spinner.AIType.offansive;
					break;
			}
			
			GetPos(out Vector3 pos, ref angle, cnt, out int randIndex);
			
			SpawnAI(pos, GetRandomName(), Spinner.ControllerType.AI, aiType, palet.stageColorsList[randIndex].playerColor, false);


			// Targets are picked once, after the last AI is added, so each spinner chooses from
			// the full roster.
			if (i == cnt - 1)
			{
				PlayersManager.Instance.PickATargetAll();
			}
			// Runs on every iteration, so the name-display sequence restarts each time an AI
			// joins.
			JoinedAnimation();
		}
	}
	
	#endregion
	
	#region SPAWN_HELPER_METHODS

	/// <summary>
	/// The radius is the arena's z scale times the absolute local z of the player's spawn point, so
	/// opponents stand as far from the centre as the player. Example: scale 2 and local z of -5
	/// give a radius of 10.
	/// </summary>
	public void GetPos(out Vector3 pos, ref float angle, int oCount, out int rIndex)
	{
		Debug.Log("GameManager+===========GetPos");

		// Angle grows by 360/oCount plus 31 per call and is fed to Cos/Sin as radians: with 9 rivals
		// the step of 71 radians is 0.3 of a turn past whole turns, so they stand 36 degrees apart
		// with the player's spawn between two of them; other counts are not spaced evenly. Example:
		// with 4 rivals and a start of 120, the first call uses 120 + 90 + 31 = 241.
		angle += ((360f / oCount) + 31);
		
		pos = new Vector3(Mathf.Cos(angle), Arena.current.spawnPositions[0].position.y, Mathf.Sin(angle))
			  * (Arena.current.transform.localScale.z * Mathf.Abs(Arena.current.spawnPositions[0].localPosition.z));
		
		// Replaces the y that was scaled along with x and z.
		pos.y = 0.5f;

		// Colour is drawn independently per opponent, so colours can repeat.
		rIndex = Random.Range(0, palet.stageColorsList.Count);
	}
	
	/// <summary>
	/// Tweens the counter from 3 to 0 over three seconds after a 0.2 s delay. The "re_spawn" id
	/// lets EndMatch and Continue kill it; a killed tween does not run its OnComplete, so
	/// OnComplete is not called then.
	/// </summary>
	public void ReSpawnCountDown(RespawnDelagate OnComplete)
	{
		Debug.Log("GameManager+===========ReSpawnCountDown");

		MenuManager.Instance.OpenReSpawnCanvas();
		MenuManager.Instance.CountDown = 3;
		DOTween.To(() => MenuManager.Instance.CountDown, x => MenuManager.Instance.CountDown = x, 0, 3f).SetEase(Ease.Linear).SetDelay(0.2f)
		  .SetId("re_spawn").OnComplete((() =>
		  {
			  MenuManager.Instance.ClosePreGameCanvas();
			  OnComplete();
		  }));
	}

	/// <summary>
	/// Same countdown with a 0.6 s delay, ending in StartMatch; Continue kills it through
	/// "count_down".
	/// </summary>
	public void CountDown()
	{
		Debug.Log("GameManager+===========CountDown");

		MenuManager.Instance.CountDown = 3;
		DOTween.To(() => MenuManager.Instance.CountDown, x => MenuManager.Instance.CountDown = x, 0, 3f).SetEase(Ease.Linear).SetDelay(0.6f)
			.SetId("count_down").OnComplete(StartMatch);
	}

	
	/// <summary>
	/// Staggers display updates 0.25 s apart, one per id from 0 to players.Count. Example: 3
	/// players give ids 0 to 3 at 0, 0.25, 0.5 and 0.75 s.
	/// </summary>
	public void JoinedAnimation()
	{
		Debug.Log("GameManager+===========JoinedAnimation");

		MenuManager.Instance.JoinedDisplayCount = 0;
		float cnt = 0;
		for (int i = 0; i < PlayersManager.Instance.players.Count +1; i++)
		{
			StartCoroutine(DisplayPlayersName(i, cnt));
			cnt += 0.25f;
		}
	}

	public IEnumerator DisplayPlayersName(int id, float delay)
	{
		Debug.Log("GameManager+===========DisplayPlayersName");

		yield return new WaitForSeconds(delay);
		MenuManager.Instance.JoinedDisplayCount = id;
	}

	[Serializable]
	public enum GameMode
	{
		KingOfTheHill,
		Crown,
		BattleRoyale
	}
	public GameMode gameMode;
	
	public void StartMatch()
	{
		Debug.Log("GameManager+===========StartMatch");

		Arena.current.PlayPart();
		
		currentPlayer.GetComponent<TrailRenderer>().enabled = true;
		QualitySettings.shadowDistance = 106;
		Arena.current.start_cam.SetActive(false);
		// Restores the display name from saved player data.
		PlayersManager.Instance.currentPlayer.GetComponent<Spinner>()._name = DataManager.Instance.playerData.displayName;
		
		
		
		gameState = GameState.inGame;

		MenuManager.Instance.ClosePreGameCanvas();

		// Starts every registered spinner, the player included.
		foreach (var player in PlayersManager.Instance.players)
		{
			player.GetComponent<Spinner>().StartForce();
		}
		
		MenuManager.Instance.GameTimer = gameTime;
		
		MenuManager.Instance.OpenInGameCanvas();

		// Only Crown mode ends on a timer here, counting gameTime down to 0 over gameTime seconds.
		if(gameMode == GameMode.Crown)
			DOTween.To(() => MenuManager.Instance.GameTimer, x => MenuManager.Instance.GameTimer = x, 0, gameTime).SetEase(Ease.Linear).SetId("start_game").OnComplete(EndMatch);
		
		if (gameMode == GameMode.BattleRoyale)
		{
			if (SettingsManager.Instance.shrinkArena)
			{
				// Scales every axis, height included. Example: (10, 1, 10) becomes (3.5, 0.35,
				// 3.5).
				Vector3 scale = Arena.current.transform.localScale * .35f;
				MenuManager.Instance.ArenaShrinkingTimer = 10;
				int timerValue = 10;
				// Ten-second on-screen countdown before shrinking starts. The shrink and the
				// texture tweens wait the same ten seconds, then run over 40 and 60 seconds.
				DOTween.To(() => timerValue, x => timerValue = x, 0, 10).SetEase(Ease.Linear)
				  .SetId("shrink_display")
				  .OnUpdate((() =>
				  {
					  MenuManager.Instance.ArenaShrinkingTimer = timerValue;
				  }));
				
				Arena.current.transform.DOScale(scale, 40f).SetEase(Ease.Linear).SetDelay(10).SetId("arena_shrinks");
				Arena.current.mesh.material.DOOffset(new Vector2(0.35f, 0.35f), 60).SetEase(Ease.Linear).SetDelay(10).SetId("texture_offset");
				Arena.current.mesh.material.DOTiling(new Vector2(.325f, .325f), 60).SetEase(Ease.Linear).SetDelay(10).SetId("texture_tiling");
			}
			else
				MenuManager.Instance.ArenaShrinkingTimer = 0;

		}
	}
	
	public void EndMatch()
	{
		Debug.Log("GameManager+===========EndMatch");

		Arena.current.StopPart();
		// Stops the Battle Royale and respawn tweens so they cannot change the arena or reopen
		// canvases after the match.
		DOTween.Kill("shrink_display");
		DOTween.Kill("arena_shrinks");
		DOTween.Kill("texture_offset");
		DOTween.Kill("texture_tiling");
		DOTween.Kill("re_spawn");
			
		gameState = GameState.endGame;
		
		PlayersManager.Instance.StopAllPlayers();
		
		// In Crown mode the king wins; otherwise the winner is the first entry of the players
		// list, which must not be empty.
		GameObject winner = gameMode == GameMode.Crown ? Crown.current.king.gameObject : PlayersManager.Instance.players[0];
		// Makes the winner's rigidbody kinematic so physics no longer moves it on the end screen.
		winner.GetComponent<Spinner>().rb.isKinematic = true;
		winner.GetComponent<Spinner>().nameHolder.gameObject.GetComponent<MeshRenderer>().enabled = false;
		
		foreach (var item in PlayersManager.Instance.players)
		{
			item.GetComponent<Spinner>().nameHolder.GetComponent<MeshRenderer>().enabled = false;
		}
		
		MenuManager.Instance.SetEndGameHeader(winner.GetComponent<Spinner>()._name, winner);

		vCam.Follow = gameMode == GameMode.Crown ? Crown.current.king.transform : PlayersManager.Instance.players[0].transform;
			
		MenuManager.Instance.CloseInGameCanvas();
		MenuManager.Instance.CloseReSpawnCanvas();
		MenuManager.Instance.OpenEndGameCanvas();
		
		vCam.GetCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance = 23;
		// Turns on the first child of the winner's crown root.
		winner.GetComponent<Spinner>().crownRoot.transform.GetChild(0).gameObject.SetActive(true);

		if (winner == PlayersManager.Instance.currentPlayer)
		{
			StartCoroutine(SpawnConfetti(winner.GetComponent<Spinner>()));
		}

		// Only a win by the local player increments CrownCount, passes it to SetGold and records
		// progress with the current kill count.
		if (winner == PlayersManager.Instance.currentPlayer)
		{
			
			MenuManager.Instance.CrownCount += 1;
			DataManager.Instance.SetGold(MenuManager.Instance.CrownCount);
			ProgressManager.Instance.SetEndGameProgress(1, MenuManager.Instance.KillCount);
		}
		
		
		using AndroidJavaClass jc = new AndroidJavaClass("com.asc.sdk.test.MainActivity");
		using AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
		// The using declarations dispose both Java proxies when the method returns.
		jo.Call("showInters");
	}
	
	/// <summary>
	/// Drops three confetti bursts above the winner, offset sideways, at about 0.05, 0.4 and 0.65
	/// s, each with a light haptic.
	/// </summary>
	public IEnumerator SpawnConfetti(Spinner winner)
	{
		Debug.Log("GameManager+===========SpawnConfetti");

		yield return new WaitForSeconds(.05f);
		Instantiate(confetti, new Vector3(winner.spinner.position.x + 2, winner.spinner.position.y + 7.5f, winner.spinner.position.z), Quaternion.identity);
		
		Vibrate(HapticTypes.LightImpact);
		yield return new WaitForSeconds(.35f);
		Instantiate(confetti, new Vector3(winner.spinner.position.x - 2, winner.spinner.position.y + 7.5f, winner.spinner.position.z), Quaternion.identity);
		
		Vibrate(HapticTypes.LightImpact);
		yield return new WaitForSeconds(.25f);
		Instantiate(confetti, new Vector3(winner.spinner.position.x + 1, winner.spinner.position.y + 7f, winner.spinner.position.z), Quaternion.identity);
		
		Vibrate(HapticTypes.LightImpact);
		yield return new WaitForSeconds(.25f);
	}

	/// <summary>
	/// Saves progress and picks a new environment before tearing down what the last match left
	/// behind.
	/// </summary>
	public void Continue()
	{
		Debug.Log("GameManager+===========Continue");

		ProgressManager.Instance.SaveProgress();
		ChangeEnvironments();


		DOTween.Kill("shrink_display");
		MenuManager.Instance.ArenaShrinkingTimer = 0;
		DOTween.Kill("arena_shrinks");
		DOTween.Kill("texture_offset");
		DOTween.Kill("texture_tiling");
		
		// Puts back the scale and texture settings that the shrink tweens may have changed.
		Arena.current.start_cam.SetActive(true);
		Arena.current.transform.localScale = Arena.current.defaultScale;
		Arena.current.mesh.material.mainTextureScale = Vector2.one;
		Arena.current.mesh.material.mainTextureOffset = Vector2.zero;
		DOTween.Kill("start_game");

		DOTween.Kill("count_down");
		DOTween.Kill("re_spawn");
		
		
		// Removes the indicator on the old king before a new crown is created and given its own
		// indicator.
		if(gameMode == GameMode.Crown)
			offScreenIndicator.RemoveIndicator(Crown.current.king.spinner);

		if (gameMode == GameMode.Crown)
		{
			Instantiate(crownPrefab, Arena.current.crownPosition.position, Quaternion.identity);
			offScreenIndicator.AddIndicator(Crown.current.crown.transform, 0);
		}

		// Destroy takes effect at the end of the frame.
		foreach(Transform item in chunks)
			Destroy(item.gameObject);
		
		gameState = GameState.inMenu;
		// Clears the roster before SpawnPlayer adds the new player to it.
		PlayersManager.Instance.Reset();
		
		Sprite sprite;
		bool biggestQuality;
		// Shows a notification with the returned sprite only when biggestQuality comes back true.
		spinnerMarketList.CheckSkins(out sprite, out biggestQuality);
		
		if(biggestQuality)
			MenuManager.Instance.OpenNotificationPanel(sprite);
		
		SpawnPlayer(false);
		
		MenuManager.Instance.Init();
		
		using AndroidJavaClass jc = new AndroidJavaClass("com.asc.sdk.test.MainActivity");
		using AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
		jo.Call("set_unity");
	}

	public void SendNotificationToLocal()
	{
	}
	
	#endregion

	/// <summary>
	/// Order matters: spinnersPrefab must be filled and defaultDistance read before SpawnPlayer
	/// uses them.
	/// </summary>
	public void Init()
	{
		Debug.Log("GameManager+===========Init");

		spinnerMarketList.ApplyAllMarketSpinners(out spinnersPrefab);
		TournamentManager.Instance.Init();
		SettingsManager.Instance.Init();
		
		ChangeEnvironments();
		vibrateOn = DataManager.Instance.GetVibrateOn();
		playerIsBlocking = false;
		
		Arena.current.start_cam.SetActive(true);


		SetPossibleNamesList();
		SetPossibleHails();

		gameState = GameState.inMenu;

		if (gameMode == GameMode.Crown)
		{
			Instantiate(crownPrefab, Arena.current.crownPosition.position, Quaternion.identity);
			offScreenIndicator.AddIndicator(Crown.current.crown.transform, 0);
		}

		MenuManager.Instance.Init();
		MenuManager.Instance.SetButtons();

		MenuManager.Instance.CloseLoader();
		defaultDistance = vCam.GetCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance;
		
		SpawnPlayer(false);
		
		SendNotificationToLocal();
	}

	/// <summary>
	/// Moves the off-screen indicator from the given transform to the current king.
	/// </summary>
	public void ChangeOffScreenTarget(Transform removeTransform)
	{
		Debug.Log("GameManager+===========ChangeOffScreenTarget");

		offScreenIndicator.RemoveIndicator(removeTransform);
		offScreenIndicator.AddIndicator(Crown.current.king.transform, 0);
	}
	
	public void SetPossibleHails()
	{
		Debug.Log("GameManager+===========SetPossibleHails");

		hailString = LocalizationManager.Instance.GetLocalizedString("hail");
		// Spaces after commas stay part of each hail.
		possibleHails = hailString.Split(',').ToList();
	}
	
	public void SetPossibleNamesList()
	{
		Debug.Log("GameManager+===========SetPossibleNamesList");

		namesAsset = Resources.Load("Names") as TextAsset;
		// With CRLF line endings each name keeps its '\r', and a trailing newline adds an empty
		// name.
		possibleNames = namesAsset.text.Split('\n').ToList();
	}

	public string GetRandomName()
	{
		Debug.Log("GameManager+===========GetRandomName");

		// Uniform pick; an empty list throws.
		return possibleNames[Random.Range(0, possibleNames.Count)];
	}
	
	public string GetRandomHail()
	{
		Debug.Log("GameManager+===========GetRandomHail");

		return possibleHails[Random.Range(0, possibleHails.Count)];
	}





	public enum GameState
	{
		inMenu,
		inPreGame,
		inGame,
		endGame,
	}

	public void ChangePlayerColor(int index)
	{
		Debug.Log("GameManager+===========ChangePlayerColor");

		// The index must be valid for the palette's stageColorsList.
		PlayersManager.Instance.currentPlayer.GetComponent<Spinner>().SetColor(palet.stageColorsList[index].playerColor);
	}

	public void Vibrate(HapticTypes hapticType)
	{
	}
	
	public void RemoteHaptic()
	{
	}
}
