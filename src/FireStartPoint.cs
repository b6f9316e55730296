/*
 * Polls once a second for the player object. When the player's root enters this trigger, it
 * enables the fire quest helper's NPC indicators, reveals the safe point and deactivates itself,
 * so the hand-off happens once.
 */
using UnityEngine;
using System.Collections;

public class FireStartPoint : MonoBehaviour {
	[SerializeField]
	GameObject _safePoint;
	public FireQuestHelper fireQuestHelper;
	Transform player;
	Coroutine corutineFindPlayer;

	void Start () {
		corutineFindPlayer = StartCoroutine("FindPlayer");
		// The safe point stays hidden until the player reaches this start point.
		_safePoint.SetActive (false);
	}

	void OnDisable() {
		StopCoroutine(corutineFindPlayer);
	}

	IEnumerator FindPlayer()
	{
		while (true)
		{
			if (player == null)
			{
				if (FindObjectOfType<CharParameters_Kostil>())
					player = FindObjectOfType<CharParameters_Kostil>().transform;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (player == col.transform.root && enabled)
		{
			fireQuestHelper.SetActiveIndicators();
			_safePoint.SetActive (true);
			gameObject.SetActive (false);
		}
	}
}
