/*
 * Holds inspector tuning toggles and picks AI types at random by weight. Init must copy the four
 * weight fields into the dictionary before GetRandomAITYPE draws.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SettingsManager : Singleton<SettingsManager>
{
	[Header("Opponents")]
	// When use is on, oponnentCount replaces GameManager.playerCount as the number of AI rivals.
	public bool use;
	public int oponnentCount;

	[Header("AI type weights")]
	public int defaultCount;
	public int aggresiveCount;
	public int aggresive2Count;
	public int centerCount;

	[Header("Match")]
	public bool shrinkArena;
	public bool physicsChange;

	[Header("Rage")]
	public bool rageOn;
	public float rageForce;
	public float rageSpeed;

	[Header("Controls")]
	public bool joystickOn;

	[Header("Revive")]
	public bool useRevive;
	public bool normalModeRevive;

	// AI type id -> weight. Ids: 0 default, 1 aggressive, 2 aggressive2, 3 center.
	Dictionary<int, int> aiTypeWeights = new Dictionary<int, int>();

	public void Init()
	{
		Debug.Log("SettingsManager+===========Init");

		aiTypeWeights.Clear();
		aiTypeWeights[0] = defaultCount;
		aiTypeWeights[1] = aggresiveCount;
		aiTypeWeights[2] = aggresive2Count;
		aiTypeWeights[3] = centerCount;
	}

	public void SetDictionaryValueWithID(int id, int value)
	{
		aiTypeWeights[id] = value;
	}

	/// <summary>
	/// Each id is returned with chance weight/total, with negative weights counting as 0. For
	/// example, with weights 1, 2, 0, 1 the total is 4, and id 1 comes back half the time. If no
	/// weight is above 0, 0 is returned.
	/// </summary>
	public int GetRandomAITYPE()
	{
		int total = 0;
		foreach (var pair in aiTypeWeights)
			total += Mathf.Max(0, pair.Value);

		if (total <= 0)
			return 0;

		int roll = Random.Range(0, total);

		foreach (var pair in aiTypeWeights)
		{
			roll -= Mathf.Max(0, pair.Value);
			if (roll < 0)
				return pair.Key;
		}

		return 0;
	}
}
