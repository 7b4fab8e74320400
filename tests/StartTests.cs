/*
 * Starts a game with default data and checks the first main menu: the zero counters, the hidden
 * settings and tournament buttons, the start calls recorded on the Android activity, and the
 * player's pose at spawn 0 facing the arena centre, with its trail and name hidden.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheGameStartsToItsMainMenu()
	{
		Host host = TestGame.Start();
		string show = host.Execute("show");

		Assert.False(host.scene.menu.loader.activeSelf);
		Assert.Contains("play_button: 开始", show);
		Assert.Contains("skins_button: 皮肤", show);
		Assert.Contains("coins: 0", show);
		Assert.Contains("crowns: 0", show);
		Assert.Contains("wins: 0", show);
		Assert.Contains("level: <size=75>1</size>", show);
		// The first skin is owned: no store info, Play free.
		Assert.False(host.scene.menu.storeInfoHolder.activeSelf);
		Assert.True(host.scene.menu.playButton.interactable);
		Assert.DoesNotContain("settings_button", show);
		Assert.DoesNotContain("tournament_button", show);
		// The host refuses presses on hidden buttons.
		Assert.Equal("OnSettingsButtonPressed is hidden", host.Execute("press OnSettingsButtonPressed"));
		Assert.Contains("set_unity()", AndroidHostActivity.calls);
		Assert.Contains("start_music()", AndroidHostActivity.calls);

		GameObject player = PlayersManager.Instance.currentPlayer;
		Vector3 spawn = Arena.current.spawnPositions[0].position;
		Assert.Equal(spawn.x, player.transform.position.x, 2);
		Assert.Equal(spawn.z, player.transform.position.z, 2);
		// The spawn looks at the arena's centre.
		Vector3 toCentre = (Arena.current.transform.position - player.transform.position);
		toCentre.y = 0;
		// A dot product above 0.99 keeps the forward direction within about 8 degrees of the
		// direction to the centre.
		Assert.True(Vector3.Dot(player.transform.forward, toCentre.normalized) > 0.99f);
		Assert.False(player.GetComponent<TrailRenderer>().enabled);
		Assert.False(player.GetComponent<Spinner>().nameHolder.GetComponent<MeshRenderer>().enabled);
	}
}
