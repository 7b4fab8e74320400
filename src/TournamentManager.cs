/*
 * On Init, reads the saved tournament, creating a seven-day one if none is stored, and copies its
 * participation count. The collect button shows only while the player has taken part and the
 * tournament is not finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TournamentManager : Singleton<TournamentManager>, IManager
{
	public bool isTournamentMatch;
	public TournamentData current;
	public int participatedCount;
	public int[] possibleCoinsArrray = { 100, 200, 300, 500 };
	public Button tournamentCollectBonusButton;

	public void Init()
	{
		Debug.Log("TournamentManager+===========Init");
		current = DataManager.Instance.GetCurrentTournamentData();

		// First run: a new tournament, five rounds to go.
		if (string.IsNullOrEmpty(current.tournamentID))
		{
			DateTime now = DateTime.UtcNow;
			// The ID and both dates are UTC calendar days.
			DataManager.Instance.SetTournamentData("tournament_" + now.ToString("yyyyMMdd"), now.ToString("yyyy-MM-dd"),
				now.AddDays(7).ToString("yyyy-MM-dd"), false, false, 5, 0, 0, false);
			current = DataManager.Instance.GetCurrentTournamentData();
		}

		participatedCount = current.participatedCount;

		tournamentCollectBonusButton.gameObject.SetActive(current.participated && !current.finished);
	}
}
