using System;

// The stored state of the current tournament.
[Serializable]
public class TournamentData
{
	public string tournamentID;
	public string startDate;
	public string endDate;
	public bool finished;
	public bool participated;
	public int round;
	public int participatedCount;
	public int rank;
	public bool rewardCollected;
}
