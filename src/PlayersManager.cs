/*
 * Owns the match's spinner objects. It runs each Spinner's update and fixed update from its own
 * Update and FixedUpdate, and sends targeting, stop and play calls to all of them. Reset destroys
 * every player and chunk, then empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayersManager : Singleton<PlayersManager>
{
	public List<GameObject> players = new List<GameObject>();
	public GameObject currentPlayer;
	public List<GameObject> spinnerChunks = new List<GameObject>();

	[Header("Rage")]
	public GameObject rageNuke;
	public GameObject rageFireTrail;

	private void Update()
	{
		// A copy is walked because Spinner.Break removes the broken spinner from players.
		foreach (GameObject player in new List<GameObject>(players))
			player.GetComponent<Spinner>().SpinnerUpdate();
	}

	private void FixedUpdate()
	{
		// Walks a copy for the same reason as Update.
		foreach (GameObject player in new List<GameObject>(players))
			player.GetComponent<Spinner>().SpinnerFixedUpdate();
	}

	public void PickATargetAll()
	{
		Debug.Log("PlayersManager+===========PickATargetAll");

		foreach (GameObject player in players)
		{
			Spinner s = player.GetComponent<Spinner>();
			// Spinners of any controller type other than AI are skipped.
			if (s.controllerType == Spinner.ControllerType.AI)
				s.PickATarget();
		}
	}

	// Called by Spinner.Break after the broken spinner has left players, so the AIs left can only
	// pick among the survivors.
	public void SendPickATargetMessage(Transform broken)
	{
		Debug.Log("PlayersManager+===========SendPickATargetMessage");

		PickATargetAll();
	}

	public void StopAllPlayers()
	{
		Debug.Log("PlayersManager+===========StopAllPlayers");

		foreach (GameObject player in players)
			player.GetComponent<Spinner>().StopSpinner();
	}

	public void PlayAllPlayers()
	{
		Debug.Log("PlayersManager+===========PlayAllPlayers");

		foreach (GameObject player in players)
			player.GetComponent<Spinner>().PlaySpinner();
	}

	public void Reset()
	{
		Debug.Log("PlayersManager+===========Reset");

		// Entries that are null, or already destroyed (which Unity's == treats as null), are
		// skipped.
		foreach (GameObject player in players)
			if (player != null)
				Destroy(player);

		foreach (GameObject chunk in spinnerChunks)
			if (chunk != null)
				Destroy(chunk);

		// The lists are cleared only after both loops, since clearing a list inside its own
		// foreach would throw.
		players.Clear();
		spinnerChunks.Clear();
		currentPlayer = null;
	}
}
