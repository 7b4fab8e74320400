/*
 * Drives whole matches through a scripted Host: it starts a game, presses buttons by name,
 * advances time with "wait" and reads the rendered UI through Show, then checks the singleton
 * managers' state. The static accessors at the top are evaluated on every use. They therefore
 * follow the current player and the AI list even after knock-outs and respawns replace those
 * objects. Play, Touch, Out and Drop are the shared moves. Play gets a match past its countdown,
 * Touch forces a collision between two spinners, and Out and Drop teleport a spinner to the places
 * the tests use to knock it out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class MatchTests
{
	static PlayersManager PM => PlayersManager.Instance;
	static MenuManager M => MenuManager.Instance;
	/// <summary>
	/// Read anew on each access, so after a respawn it returns the new player object; the Crown
	/// test relies on this when it checks that currentPlayer has been replaced.
	/// </summary>
	static Spinner P => PM.currentPlayer.GetComponent<Spinner>();
	/// <summary>
	/// Rebuilt on every read and kept in players order. Broken spinners leave players, as the
	/// ranking test shows when the count drops from 10 to 8. So after a knock-out, AIs[0] is the
	/// next surviving AI.
	/// </summary>
	static List<Spinner> AIs => PM.players.Select(g => g.GetComponent<Spinner>()).Where(s => s.controllerType == Spinner.ControllerType.AI).ToList();
	/// <summary>
	/// World radius from the sphere collider scaled by the x scale alone; a radius of 0.5 at x
	/// scale 1.4 gives 0.7.
	/// </summary>
	static float R(Spinner s) => s.sphere.radius * s.transform.localScale.x;
	/// <summary>
	/// The knock-out test expects this distance to grow by a factor of 1.1 after the first kill.
	/// </summary>
	static float CamDistance => GameManager.Instance.vCam.GetCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance;

	// Play, and run until the countdown has started the match.
	static Host Play(GameManager.GameMode mode = GameManager.GameMode.BattleRoyale)
	{
		Host host = TestGame.Start(mode);
		host.Execute("press OnPlayButtonPressed");
		// 3.7 s covers the 3-2-1 countdown and its start text; the assertion below stops the test
		// at once if the match has not begun.
		host.Execute("wait 3.7");
		Assert.Equal(GameManager.GameState.inGame, GameManager.Instance.gameState);
		return host;
	}

	// Puts `mover` against the outer side of `still`, so they collide and `still` is pushed inwards.
	static void Touch(Host host, Spinner mover, Spinner still)
	{
		// Points from the arena centre out to `still`, flattened so the mover is placed beside it
		// rather than above or below.
		Vector3 away = still.transform.position - Arena.current.transform.position;
		away.y = 0;
		// Relative motion over one physics step, added so the planned overlap still holds when
		// that step has run.
		Vector3 drift = (still.rb.velocity - mover.rb.velocity) * Time.fixedDeltaTime;
		// The centres end up R(mover)+R(still)-0.2 apart, so the spheres overlap by 0.2. With both
		// radii at 1, the mover sits 1.8 units farther out than `still`, and the contact pushes
		// `still` toward the centre.
		mover.transform.position = still.transform.position + drift + away.normalized * (R(mover) + R(still) - 0.2f);
		// 0.04 s lets the physics steps resolve the contact and record the hit.
		host.Execute("wait 0.04");
	}

	// Out of the Battle Royale "out" trigger.
	static void Out(Host host, Spinner s)
	{
		// Same x as Drop but at y 1, level with the arena, so the knock-out comes from leaving the
		// trigger and not from a fall.
		s.transform.position = new Vector3(60, 1, 0);
		host.Execute("wait 0.1");
	}

	// Off the arena onto the ground below.
	static void Drop(Host host, Spinner s)
	{
		// In Crown mode this fall is what breaks a spinner; 0.1 s lets it be processed.
		s.transform.position = new Vector3(60, -28.6f, 0);
		host.Execute("wait 0.1");
	}

	[Fact]
	public void PlayFillsTheLobbyCountsDownAndStartsTheMatch()
	{
		Host host = TestGame.Start();
		host.Execute("press OnPlayButtonPressed");
		var joined = new List<string>();
		var count = new List<string>();
		// Polls every 0.1 s for at most 40 steps (4 s) and keeps only texts that differ from the
		// last one recorded, so the lists hold the exact sequence of transitions.
		for (int i = 0; i < 40 && GameManager.Instance.gameState != GameManager.GameState.inGame; i++)
		{
			if (joined.LastOrDefault() != M.joinedText.text) joined.Add(M.joinedText.text);
			if (count.LastOrDefault() != M.countDownText.text) count.Add(M.countDownText.text);
			host.Execute("wait 0.1");
		}
		// The last countdown text can change on the same step that the state becomes inGame, which
		// ends the loop before that text is recorded.
		if (count.Last() != M.countDownText.text) count.Add(M.countDownText.text);

		Assert.Equal(new[] { "3", "2", "1", "开始!" }, count);
		Assert.Equal("1. Player 加入", joined[0]);
		Assert.Equal("准备完成", joined.Last());
		string[] names = File.ReadAllLines(Path.Combine(Resources.root, "Names.txt")).Select(n => n.Trim()).ToArray();
		List<Color> palette = GameManager.Instance.palet.stageColorsList.Select(c => c.playerColor).ToList();
		// Nine AIs plus the player make the ten that the "10. " join line below refers to.
		Assert.Equal(9, AIs.Count);
		Assert.All(AIs, ai => Assert.Contains(ai._name, names));
		Assert.All(AIs, ai => Assert.Contains(ai.playerColor, palette));
		Assert.Contains(joined, j => j.StartsWith("10. ") && j.EndsWith(" 加入"));

		string show = host.Show();
		Assert.Contains("[InGameCanvas]", show);
		Assert.DoesNotContain("[PreGameCanvas]", show);
		Assert.True(P.trail.enabled);
		Assert.Contains("arenaShrinkingText: Arena shrinking in", show);
		// Captured at match start to show that the shrink waits for its timer.
		Vector3 scale = Arena.current.transform.localScale;

		// Dragging right sends the player left, with the joystick shown while the finger is down.
		float x = P.transform.position.x;
		// A drag of 200 to the right over 0.5 s; the host output reports the joystick while the
		// finger is down, and it is hidden again once the drag ends.
		Assert.Contains("(joystick shown)", host.Execute("drag 200 0 0.5"));
		Assert.True(P.transform.position.x < x - 2);
		Assert.False(M.joyHolder.activeSelf);

		// At 9 s the arena is untouched; one more second passes the shrink timer, so the warning
		// text goes and the scale has dropped.
		host.Execute("wait 9");
		Assert.Equal(scale, Arena.current.transform.localScale);
		host.Execute("wait 1");
		Assert.DoesNotContain("arenaShrinkingText", host.Show());
		Assert.True(Arena.current.transform.localScale.x < scale.x);
	}

	[Fact]
	public void ThePlayerWhoKnocksEveryoneOutWinsAndGetsACrown()
	{
		Host host = Play();
		var knocked = new List<Spinner>();
		// Capped at 20 rounds. Each knock-out removes that AI from AIs, so the loop ends after the
		// nine rivals.
		for (int i = 0; i < 20 && AIs.Count > 0; i++)
		{
			Spinner ai = AIs[0];
			Vector3 before = ai.rb.velocity;
			// The AI is moved into the player, so the player is pushed, and the AI records the
			// player as its killer before it is sent out.
			Touch(host, ai, P);
			Assert.Same(P, ai.killer);
			if (i == 0) Assert.NotEqual(before, ai.rb.velocity);
			Out(host, ai);
			knocked.Add(ai);
			// Only the first kill is measured: the player has grown to scale 1.4 and the camera
			// has pulled back by a factor of 1.1.
			if (i == 0) Assert.Equal(1.4f, P.transform.localScale.x, 3);
			if (i == 0) Assert.Equal(39.93f * 1.1f, CamDistance, 2);
		}

		Assert.Equal(9, knocked.Count);
		Assert.All(knocked, s => Assert.True(s.isBroken));
		// Range(2, 9) is 2..10, reversed to 10..2, so knock-out order gives ranks 10 down to 2 and
		// leaves 1 to the winner.
		Assert.Equal(Enumerable.Range(2, 9).Reverse(), knocked.Select(s => s.rank));
		Assert.Equal(GameManager.GameState.endGame, GameManager.Instance.gameState);
		string show = host.Show();
		Assert.Contains("[EndGameCanvas]", show);
		Assert.Contains("endGameHeader: 获得胜利 | #1 <color=yellow>Player</color>", show);
		Assert.Contains("endGameIcon: (crown)", show);
		Assert.Contains("endKillText: Kill : 9", show);
		Assert.Contains("coins_earned: 235 金币", show);
		Assert.Equal("1", M.crownCountText.text);

		// A second start on the same persistent folder shows the crown was saved.
		string save = Application.persistentDataPath;
		Assert.Contains("crowns: 1", TestGame.Start(GameManager.GameMode.BattleRoyale, save).Show());
	}

	[Fact]
	public void ThePlayerKnockedOutFirstSeesWhoKilledItAndItsRank()
	{
		Host host = Play();
		Spinner ai = AIs[0];
		// The AI touches the player first, so when the player goes out it is recorded as the
		// killer. The player is last of ten, hence rank 10.
		Touch(host, ai, P);
		Out(host, P);

		Assert.True(P.isBroken);
		Assert.Contains("[ReviveCanvas]", host.Show());
		host.Execute("press OnCloseReviveButtonPressed");
		string show = host.Show();
		Assert.Contains("[PlayerDiesInstantCanvas]", show);
		Assert.Contains("playerDiesInstantHeader: Killed by " + ai._name, show);
		Assert.Contains("playerDiesInstantRankText: 排名 : 10", show);
		Assert.DoesNotContain("[InGameCanvas]", show);
	}

	[Fact]
	public void CrownModeKingRespawnsAndTheKingWinsAtTheTimeOut()
	{
		Host host = TestGame.Start(GameManager.GameMode.Crown);
		Crown crown = Crown.current;
		// Before play the crown rests at the arena's crown position and is one of the indicator's
		// targets.
		Assert.Equal(Arena.current.crownPosition.position, crown.transform.position);
		Assert.Contains(crown.crown.transform, host.scene.indicator.targets);
		host.Execute("press OnPlayButtonPressed");
		// Up to 500 steps of 0.02 s (10 s) for a spinner to pick up the crown; the test moves no
		// one here.
		for (int i = 0; i < 500 && !crown.hasOwner; i++) host.Execute("wait 0.02");

		Spinner king = crown.king;
		Assert.True(king.hasCrown);
		Assert.Same(king.crownRoot, crown.transform.parent);
		Assert.Equal(king._name, M.kingText.text);
		Assert.Contains("[kingDisplayerObject]", host.Show());
		Assert.Contains(king.transform, host.scene.indicator.targets);
		Assert.DoesNotContain(crown.crown.transform, host.scene.indicator.targets);
		// Every other AI now targets the king's spinner.
		Assert.All(AIs.Where(a => a != king), a => Assert.Same(king.spinner, a.target));

		// The king is hit, then falls off the arena: the crown goes to the hitter.
		Spinner hitter = AIs.First(a => a != king);
		// The contact records the hitter against the king, so the king's fall hands the crown to
		// the hitter.
		Touch(host, hitter, king);
		Drop(host, king);
		Assert.True(king.isBroken);
		Assert.Same(hitter, crown.king);
		Assert.Equal(hitter._name, M.kingText.text);

		// A broken AI is back after 1 s, the player after a 3 s countdown.
		Spinner ai = AIs.First(a => a != hitter);
		// Kept to prove that the respawn replaces the player object instead of reusing it.
		GameObject player = PM.currentPlayer;
		Drop(host, ai);
		// Drops the player only if it is still whole, so that its respawn countdown starts here.
		if (!P.isBroken) Drop(host, P);
		Assert.True(M.preGameCanvas.gameObject.activeSelf);
		Assert.Equal("3", M.countDownText.text);
		// The AI is still gone at 0.6 s and back and whole by 1.1 s. The old player object stays
		// until the 3 s countdown ends, by 3.6 s.
		host.Execute("wait 0.6");
		Assert.DoesNotContain(AIs, a => a._name == ai._name);
		host.Execute("wait 0.5");
		Assert.Contains(AIs, a => a._name == ai._name && !a.isBroken);
		Assert.Same(player, PM.currentPlayer);
		host.Execute("wait 2.5");
		Assert.NotSame(player, PM.currentPlayer);
		Assert.False(P.isBroken);
		Assert.False(M.preGameCanvas.gameObject.activeSelf);

		// Steps of 0.05 s until GameTimer is 9 or less, capped at 3000 steps (150 s); at that
		// point the timer reads 00:09 in red.
		for (int i = 0; i < 3000 && M.GameTimer > 9; i++) host.Execute("wait 0.05");
		Assert.Equal("00:09", M.inGameTimerText.text);
		Assert.Equal(Color.red, M.inGameTimerText.color);
		// Ten more seconds run the clock out, and whoever holds the crown then is the winner.
		host.Execute("wait 10");
		string show = host.Show();
		Assert.Contains("[EndGameCanvas]", show);
		Assert.Contains("获得胜利 | #1 <color=yellow>" + crown.king._name + "</color>", show);

		// Continue builds a new crown with no owner, placed back at the arena's crown position.
		host.Execute("press Continue");
		Assert.NotSame(crown, Crown.current);
		Assert.False(Crown.current.hasOwner);
		Assert.Equal(Arena.current.crownPosition.position, Crown.current.transform.position);
	}

	[Fact]
	public void RageComesAfterFiveSecondsWithoutAHitAndTheNextHitEndsIt()
	{
		Host host = TestGame.Start();
		// One opponent, with the aggressive, Aggresive2 and centre counts set to 0, so only one AI
		// type is left for the rival.
		SettingsManager.Instance.oponnentCount = 1;
		SettingsManager.Instance.physicsChange = true;
		foreach (string input in new[] { "ChangeAggressiveAICount", "ChangeAggresive2Count", "ChangeCenterCount" })
			host.Execute("press " + input + " 0");
		host.Execute("press OnPlayButtonPressed");
		host.Execute("wait 3.7");
		// Places the rival at z = 18, away from the player, so no hit resets the rage while it
		// builds.
		AIs[0].transform.position = new Vector3(0, 1, 18);
		float speed = P.speed, start = Time.time;
		host.Execute("wait 4.5");
		// At 4.5 s the filler is between 0.8 and 0.99, and rage must then arrive between 4.9 and
		// 5.2 s after the start.
		Assert.InRange(M.rageFiller.fillAmount, 0.8f, 0.99f);
		while (!P.inRageMode && Time.time < start + 6) host.Execute("wait 0.02");

		Assert.InRange(Time.time - start, 4.9f, 5.2f);
		Assert.Equal(1, M.rageFiller.fillAmount);
		// Rage raises the speed by half; the hit below restores the saved value.
		Assert.Equal(speed * 1.5f, P.speed, 3);
		Assert.Equal(M.rageOnColor, M.rageInside.color);
		Assert.Contains(P.transform.Cast<Transform>(), t => t.name.StartsWith("RageNuke"));
		ParticleSystem fire = P.transform.Cast<Transform>().Single(t => t.name.StartsWith("RageFireTrail")).GetComponent<ParticleSystem>();
		Assert.True(fire.isPlaying);

		// The rival, in rage too, stands still, so the player's velocity is the rival's push alone.
		Assert.True(AIs[0].inRageMode);
		AIs[0].rb.velocity = P.rb.velocity = Vector3.zero;
		AIs[0].canMove = false;
		Touch(host, AIs[0], P);
		float ragePush = P.rb.velocity.magnitude;
		Assert.False(P.inRageMode);
		Assert.Equal(speed, P.speed, 3);
		Assert.InRange(M.rageFiller.fillAmount, 0, 0.05f);
		Assert.Equal(M.rageOffColor, M.rageInside.color);
		Assert.False(fire.isPlaying);

		// With physicsChange on the force is kept between hits, but rage's boost is for the hit in rage.
		host.Execute("wait 1");
		AIs[0].rb.velocity = P.rb.velocity = Vector3.zero;
		AIs[0].canMove = false;
		Touch(host, AIs[0], P);
		// The second push, made outside rage, equals the rage push divided by rageForce to one
		// decimal. A rage push of 6 with rageForce 1.5 expects 4.
		Assert.Equal(ragePush / SettingsManager.Instance.rageForce, P.rb.velocity.magnitude, 1);
	}

	[Fact]
	public void TheDebugPanelChangesTheNextMatchsRivals()
	{
		Host host = TestGame.Start();
		// The debug panel opens with 9 opponents split 3, 3, 1 and 2 over the four AI types.
		host.Execute("press OnZENTETRAButtonPressed");
		string show = host.Show();
		Assert.Contains("ChangeOpponentsCount: [9]", show);
		Assert.Contains("ChangeAggressiveAICount: [3]", show);
		Assert.Contains("ChangeDefaultAICount: [3]", show);
		Assert.Contains("ChangeAggresive2Count: [1]", show);
		Assert.Contains("ChangeCenterCount: [2]", show);

		host.Execute("press ChangeOpponentsCount 4");
		host.Execute("press ChangeAggressiveAICount 5");
		host.Execute("press ChangeDefaultAICount 0");
		// The non-numeric argument "x" leaves aggresive2Count at 0, as the next line checks.
		host.Execute("press ChangeAggresive2Count x");
		host.Execute("press ChangeCenterCount 0");
		Assert.Equal(0, SettingsManager.Instance.aggresive2Count);
		host.Execute("press OnPlayButtonPressed");
		// Only the aggressive count is nonzero, and it exceeds the 4 opponents, so every AI draws
		// that type.
		Assert.Equal(4, AIs.Count);
		Assert.All(AIs, a => Assert.Equal(Spinner.AIType.aggresive, a.aiType));
	}

	[Fact]
	public void ContinueGoesBackToAFreshMenu()
	{
		Host host = Play();
		// By 12 s the arena has started shrinking, which the scale check below confirms before
		// Continue resets it.
		host.Execute("wait 12");
		GameObject old = PM.currentPlayer;
		Out(host, P);
		host.Execute("press OnCloseReviveButtonPressed");
		Assert.True(GameManager.Instance.chunks.childCount > 0);
		Assert.NotEqual(Arena.current.defaultScale, Arena.current.transform.localScale);
		var envs = GameManager.Instance.environments.Cast<Transform>().ToList();
		int env = envs.FindIndex(t => t.gameObject.activeSelf);
		// The environment and floor color are recorded so that Continue can be shown to change the
		// look: at least one of them must differ afterwards.
		Color floor = Arena.current.mesh.material.color;

		host.Execute("press Continue");
		string show = host.Show();
		Assert.Contains("[MenuCanvas]", show);
		Assert.Contains("play_button: 开始", show);
		Assert.DoesNotContain("[PlayerDiesInstantCanvas]", show);
		Assert.Contains("coins: 25", show);
		Assert.Single(envs, t => t.gameObject.activeSelf);
		Assert.True(envs.FindIndex(t => t.gameObject.activeSelf) != env || Arena.current.mesh.material.color != floor);
		Assert.Equal(0, GameManager.Instance.chunks.childCount);
		Assert.Empty(PM.spinnerChunks);
		// Continue restores unit scale and texture tiling and clears every chunk, so nothing from
		// the shrink or the breaks carries over.
		Assert.Equal(Vector3.one, Arena.current.transform.localScale);
		Assert.Equal(Vector2.one, Arena.current.mesh.material.mainTextureScale);
		Assert.Single(PM.players);
		Assert.NotSame(old, PM.currentPlayer);
		Assert.False(P.isBroken);
		Assert.Equal(0, P.experience);
		// The new player stands at spawn point 0, checked on x and z only.
		Assert.Equal(Arena.current.spawnPositions[0].position.x, P.transform.position.x, 2);
		Assert.Equal(Arena.current.spawnPositions[0].position.z, P.transform.position.z, 2);
	}

	[Fact]
	public void TheAITypeDrawFollowsTheWeights()
	{
		TestGame.Start();
		SettingsManager s = SettingsManager.Instance;
		// Sets the weights for IDs 0 to 3, then tallies 4000 GetRandomAITYPE draws into five
		// buckets indexed by the result.
		int[] Draw(params int[] w)
		{
			for (int id = 0; id < 4; id++) s.SetDictionaryValueWithID(id, w[id]);
			var n = new int[5];
			for (int i = 0; i < 4000; i++) n[s.GetRandomAITYPE()]++;
			return n;
		}
		// Only ID 3 has weight, so every draw lands on 3.
		Assert.Equal(new[] { 0, 0, 0, 4000, 0 }, Draw(0, 0, 0, 7));
		// With all weights at zero, every draw falls to type 0.
		Assert.Equal(new[] { 4000, 0, 0, 0, 0 }, Draw(0, 0, 0, 0));
		// Weights 1 and 3 on IDs 1 and 2 give 0 and 3 nothing. ID 2 should take about 3/4 of 4000
		// = 3000, checked within 200.
		int[] mix = Draw(0, 1, 3, 0);
		Assert.Equal(0, mix[0] + mix[3]);
		Assert.InRange(mix[2], 2800, 3200);
	}

	[Fact]
	public void TheCrownGoesToTheKillerOrBackToTheCentre()
	{
		Host host = TestGame.Start(GameManager.GameMode.Crown);
		Crown crown = Crown.current;
		host.Execute("press OnPlayButtonPressed");
		host.Execute("wait 3.7");
		// `third` must have no killer yet, so that when it falls no one inherits the crown.
		Spinner first = AIs[0], second = AIs[1], third = AIs.First(a => a.killer == null && a != first && a != second);
		// This contact leaves `first` recorded as `second`'s killer, which the last part relies
		// on.
		Touch(host, second, first);
		// Putting the crown on `third` makes it the king within the 0.04 s wait.
		crown.transform.position = third.transform.position;
		host.Execute("wait 0.04");
		Assert.Same(third, crown.king);

		// A king that nobody hit: the crown goes back to the centre without owner.
		Drop(host, third);
		Assert.False(crown.hasOwner);
		Assert.False(third.hasCrown);
		Assert.Null(crown.transform.parent);
		Assert.Equal(Arena.current.crownPosition.position, crown.transform.position);
		Assert.Equal("N/A", M.kingText.text);
		Assert.Contains(crown.crown.transform, host.scene.indicator.targets);
		Assert.DoesNotContain(third.transform, host.scene.indicator.targets);

		// A king last hit by a spinner that is broken itself: back to the centre too.
		Drop(host, first);
		// `first` is already broken, so when `second`, last hit by `first`, falls, the crown has
		// no one to go to.
		crown.transform.position = second.transform.position;
		host.Execute("wait 0.04");
		Assert.Same(second, crown.king);
		Assert.Same(first, second.killer);
		Drop(host, second);
		Assert.False(crown.hasOwner);
		Assert.Equal(Arena.current.crownPosition.position, crown.transform.position);
	}

	[Fact]
	public void BreakingRanksTheSpinnerOnceAndOnlyInAMatch()
	{
		Host host = TestGame.Start();
		host.Execute("press OnPlayButtonPressed");
		Spinner a = AIs[0], b = AIs[1];
		// During the countdown, leaving the trigger does not break a spinner; it is put back at
		// the centre before the match begins 3.6 s later.
		Out(host, a);
		Assert.False(a.isBroken);
		a.transform.position = new Vector3(0, 1, 0);
		host.Execute("wait 3.6");

		Out(host, a);
		Out(host, b);
		Assert.True(a.isBroken);
		// The first spinner out takes rank 10 and the next takes 9; both leave players, which
		// drops from 10 to 8, and both are listed in spinnerChunks.
		Assert.Equal(10, a.rank);
		Assert.Equal(9, b.rank);
		Assert.Equal(8, PM.players.Count);
		Assert.Equal(new[] { a.gameObject, b.gameObject }, PM.spinnerChunks);
		Assert.False(a.trail.enabled);
		Assert.False(a.nameHolder.gameObject.activeSelf);
		Assert.Equal(6, GameManager.Instance.chunks.childCount);
		// Nobody grew, since neither knock-out had a killer to credit.
		Assert.All(PM.players, g => Assert.Equal(1f, g.transform.localScale.x));

		// Sending an already broken spinner out again changes neither its rank nor the player
		// count.
		a.transform.position = Vector3.zero;
		host.Execute("wait 0.1");
		Out(host, a);
		Assert.Equal(10, a.rank);
		Assert.Equal(8, PM.players.Count);
	}
}
