/*
 * The scene's hill, reachable through the static current, holding its top object and the spinners
 * listed as being on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hill : MonoBehaviour
{
	public static Hill current;

	public GameObject top;
	public List<Spinner> onTopSpinners = new List<Spinner>();

	private void Awake()
	{
		current = this;
	}
}
