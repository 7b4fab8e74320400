using UnityEngine;

public class Crown : MonoBehaviour
{
	public static Crown current;

	public Spinner king;
	public GameObject crown;
	public bool hasOwner;

	Vector3 defaultScale;

	private void Awake()
	{
		// A new crown replaces one left lying on the arena without owner.
		if (current != null && current != this && !current.hasOwner)
			Destroy(current.gameObject);
		current = this;
		defaultScale = transform.localScale;
	}

	private void Update()
	{
		if (!hasOwner || king == null || !king.isBroken)
			return;

		Spinner oldKing = king;
		oldKing.hasCrown = false;

		if (oldKing.killer != null && !oldKing.killer.isBroken)
		{
			// The crown passes to the spinner that broke the king.
			TakeCrown(oldKing.killer, oldKing.transform);
		}
		else
		{
			ReturnCrown(oldKing);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (GameManager.Instance.gameState != GameManager.GameState.inGame || hasOwner)
			return;

		Spinner s = other.gameObject.GetComponent<Spinner>();

		if (s == null || s.isBroken)
			return;

		// Until now the off-screen indicator pointed at the crown itself.
		TakeCrown(s, crown.transform);
	}

	void TakeCrown(Spinner newKing, Transform indicatorTransform)
	{
		Debug.Log("Crown+===========TakeCrown");

		hasOwner = true;
		king = newKing;
		king.hasCrown = true;

		// The crown rides on the king, so it goes with the king when the king is destroyed.
		transform.SetParent(king.crownRoot);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		MenuManager.Instance.ChangeKingName(king._name);
		GameManager.Instance.ChangeOffScreenTarget(indicatorTransform);

		foreach (GameObject player in PlayersManager.Instance.players)
		{
			Spinner s = player.GetComponent<Spinner>();
			if (s != king && s.controllerType == Spinner.ControllerType.AI)
				s.target = king.spinner;
		}
	}

	void ReturnCrown(Spinner oldKing)
	{
		Debug.Log("Crown+===========ReturnCrown");

		// king keeps the last king, so GameManager.Continue can still remove its indicator.
		hasOwner = false;

		transform.SetParent(null);
		transform.localScale = defaultScale;
		transform.position = Arena.current.crownPosition.position;

		GameManager.Instance.offScreenIndicator.RemoveIndicator(oldKing.transform);
		GameManager.Instance.offScreenIndicator.AddIndicator(crown.transform, 0);

		MenuManager.Instance.ChangeKingName("N/A");

		foreach (GameObject player in PlayersManager.Instance.players)
		{
			Spinner s = player.GetComponent<Spinner>();
			if (s.controllerType == Spinner.ControllerType.AI)
				s.target = transform;
		}
	}
}
