/*
 * Makes an NPC follow the player once the player comes within maxFollowRadius. Start switches off
 * the character controller and AI and then launches FollowCorutine. The coroutine waits until the
 * player is active and in range, enables the controller and raises OnTargetToMainPlayer. It then
 * keeps stageNPC at FOLLOW, or switches to LOST and raises OnLostTargetToMainPlayer when the
 * player leaves. Update reads stageNPC every frame and steers toward the player only in FOLLOW.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class FollowToPlayerNPC : MonoBehaviour
{
	[System.Serializable]
	public class EventTargetPlayer : UnityEvent<GameObject> { }

	public EventTargetPlayer OnTargetToMainPlayer;
	public EventTargetPlayer OnLostTargetToMainPlayer;

	AICharacter ai;
	Transform player;
	Transform m_transform;
	UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter tpc;
	public enum STAGE { NONE, FOLLOW, LOST }
	/// <summary>
	/// NONE until the coroutine's first in-range check, FOLLOW while the player is active and
	/// within maxFollowRadius, LOST after the player leaves; FireQuestHelper reads it.
	/// </summary>
	public STAGE stageNPC;
	Coroutine followCoruntine;

	public float startFollowRadius = 4f;
	public float maxFollowRadius = 10f;


	void Awake()
	{
		ai = GetComponent<AICharacter>();
		m_transform = transform;
		tpc = GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
	}

	void Start ()
	{
		// The controller stays off until FollowCorutine first finds the player in range.
		tpc.SetIsStandable(false);
		tpc.enabled = false;
		ai.enabled = false;
		player = CharParameters_Kostil.inst.transform;

		followCoruntine = StartCoroutine ("FollowCorutine");
	}

	void OnDestroy()
	{
		if(followCoruntine != null)
			StopCoroutine(followCoruntine);
		if (tpc)
			tpc.Move(Vector3.zero, false, false);
	}

	void Update ()
	{
		if (!player)
			player = FindObjectOfType<CharParameters_Kostil> ().transform;

		// An inactive player makes the NPC stand still every frame.
		if (!player.gameObject.activeSelf)
		{
			tpc.Move(Vector3.zero, false, false);
			return;
		}


		if (stageNPC == STAGE.FOLLOW)
		{
			var posPlayer = player.position;
			// Within 1.5 units the NPC stops. Further away it moves at input 1 on the horizontal
			// plane. Half input applies only when the horizontal gap is under 1 while the 3D
			// distance exceeds 1.5, which means a height difference.
			if (Vector3.Distance (transform.position, posPlayer) <= 1.5f)
				tpc.Move (Vector3.zero, false, false);
			else
			{
				var dir = posPlayer - transform.position;
				dir.y = 0f;

				if (dir.magnitude < 1f)
					tpc.Move(dir.normalized * 0.5f, false, false);
				else
					tpc.Move(dir.normalized * 1f, false, false);
			}
		}
		else
		{
			tpc.Move(Vector3.zero, false, false);
		}
	}

	IEnumerator FollowCorutine()
	{
		if (stageNPC != STAGE.NONE)
			stageNPC = STAGE.NONE;
		
		if(!player)
			player = FindObjectOfType<CharParameters_Kostil>().transform;

		while(!player || !player.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(1f);
		}

		// Polls in 1 s steps until the player is within maxFollowRadius and the controller is off.
		while(Vector3.Distance(transform.position, player.position) > maxFollowRadius || tpc.enabled)
		{
			yield return new WaitForSeconds(1f);
		}

		Vector3 pointPlayer;
		var ray = new Ray(player.position,  m_transform.position - player.position);
		pointPlayer = ray.GetPoint(1.5f);


		tpc.SetIsStandable(true);
		tpc.enabled = true;

		// Invoked only when listeners were assigned in the Inspector; listeners added at runtime
		// alone do not trigger it.
		if (OnTargetToMainPlayer != null && OnTargetToMainPlayer.GetPersistentEventCount() > 0)
			OnTargetToMainPlayer.Invoke(gameObject);

		while(true)
		{
			yield return new WaitForSeconds(1f);

			if (!player)
				player = FindObjectOfType<CharParameters_Kostil>().transform;

			bool isActivePlayer = false;
			if (player != null && player.gameObject.activeSelf)
				isActivePlayer = true;

			// Each in-range pass waits 1 s plus 0.5 s, so leaving range is noticed up to about 1.5
			// s late.
			if (isActivePlayer && Vector3.Distance (transform.position, player.position) <= maxFollowRadius)
			{
				if (stageNPC != STAGE.FOLLOW)
					stageNPC = STAGE.FOLLOW;
				
				yield return new WaitForSeconds (0.5f);
				continue;
			}

			if (OnLostTargetToMainPlayer != null && OnLostTargetToMainPlayer.GetPersistentEventCount() > 0)
				OnLostTargetToMainPlayer.Invoke(gameObject);

			if (stageNPC != STAGE.LOST)
				stageNPC = STAGE.LOST;

			if (!player)
				player = FindObjectOfType<CharParameters_Kostil>().transform;

			// Stays LOST while the player is inactive or out of range, then announces the target
			// again and resumes the loop.
			while (!player || !player.gameObject.activeSelf)
			{
				yield return new WaitForSeconds(1f);
			}

			while (Vector3.Distance (transform.position, player.position) > maxFollowRadius)
			{
				yield return new WaitForSeconds(1f);
			}

			if (OnTargetToMainPlayer != null && OnTargetToMainPlayer.GetPersistentEventCount() > 0)
				OnTargetToMainPlayer.Invoke(gameObject);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, startFollowRadius);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, maxFollowRadius);
	}
}
