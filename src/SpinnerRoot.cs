/*
 * Colors a spinner's listed mesh parts when colorChange is set. On breaking, it reparents each
 * part under GameManager's chunks, adding a Rigidbody if the part has none, and pushes it away
 * from the hit point with an impulse of the given force.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpinnerRoot : MonoBehaviour
{
	public bool colorChange;
	public List<MeshRenderer> parts;

	public void Init(Color color)
	{
		if (!colorChange)
			return;

		foreach (MeshRenderer part in parts)
			part.material.color = color;
	}

	public void BreakParts(Vector3 point, float force)
	{
		foreach (MeshRenderer part in parts)
		{
			Transform t = part.transform;
			t.SetParent(GameManager.Instance.chunks);

			Rigidbody body = t.GetComponent<Rigidbody>();
			if (body == null)
				body = t.gameObject.AddComponent<Rigidbody>();

			body.AddForce((t.position - point).normalized * force, ForceMode.Impulse);
		}
	}
}
