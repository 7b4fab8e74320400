/*
 * Holds the scene's arena, reachable through the static current that Awake sets, along with its
 * spawn points, crown position and starting scale. ChangeTexture tints the floor with a random
 * listed color. ChangeParts shows one random part and hides the rest. PlayPart and StopPart switch
 * the turning that Update applies to that part on and off.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Arena : MonoBehaviour
{
	public static Arena current;

	public Transform[] spawnPositions;
	public GameObject start_cam;
	public MeshRenderer mesh;
	public Transform crownPosition;
	public Vector3 defaultScale;

	[Header("Floor")]
	public List<Color> floorColors;

	[Header("Parts")]
	public List<GameObject> parts;
	// Degrees per second the active part turns around its y axis during a match.
	public float partSpeed = 30f;

	GameObject activePart;
	bool partPlaying;

	private void Awake()
	{
		current = this;
		defaultScale = transform.localScale;
	}

	private void Update()
	{
		if (partPlaying && activePart != null)
			activePart.transform.eulerAngles += new Vector3(0, partSpeed * Time.deltaTime, 0);
	}

	public void ChangeTexture()
	{
		Debug.Log("Arena+===========ChangeTexture");

		mesh.material.color = floorColors[Random.Range(0, floorColors.Count)];
	}

	public void ChangeParts()
	{
		Debug.Log("Arena+===========ChangeParts");

		// Unity's int Random.Range excludes its upper bound, so rnd is always an index inside
		// parts.
		int rnd = Random.Range(0, parts.Count);

		for (int i = 0; i < parts.Count; i++)
			parts[i].SetActive(i == rnd);

		activePart = parts[rnd];
	}

	public void PlayPart()
	{
		Debug.Log("Arena+===========PlayPart");
		partPlaying = true;
	}

	public void StopPart()
	{
		Debug.Log("Arena+===========StopPart");
		partPlaying = false;
	}
}
