/*
 * Runs a delivery quest. Start spawns a random pedestrian at each capsule marker under the parent,
 * gives it follow, fail-on-death and destroy-on-completion components, hides it, and then removes
 * the markers. SetActiveIndicators is called from FireStartPoint and reveals the NPCs with map
 * indicators. Update shows the end-point mark while any NPC is following. When a following NPC
 * enters this trigger, it is destroyed and dropped from the list. When the list empties, the
 * parent BaseQuest is completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireQuestHelper : MonoBehaviour {
	public IndicateObjOnMap markBasePoint;
	public IndicateObjOnMap markEndPoint;
	/// <summary>
	/// NPCs still to be delivered; delivered ones are removed in RemoveNPC.
	/// </summary>
	List<AICharacter> npcs = new List<AICharacter>();

	// Обновление индикатора
	void Update()
	{
		bool activeEndPoint = false;
		foreach (var item in npcs)
		{

			// Unity's null check skips NPCs whose GameObject has been destroyed, for example after
			// dying.
			if (!item)
				continue;

			var followToPlayer = item.GetComponent<FollowToPlayerNPC>();
			if (followToPlayer.stageNPC == FollowToPlayerNPC.STAGE.FOLLOW)
			{
				if (!markEndPoint.enabled)
					markEndPoint.enabled = true;
				activeEndPoint = true;
				break;
			}
		}
		if(!activeEndPoint)
		{
			if (markEndPoint.enabled)
				markEndPoint.enabled = false;
		}
	}

	AICharacter SpawnNPC(CapsuleCollider capsuleCollider)
	{
		var prefab = NpcAsset.Instance.GetRandomNpc(NpcTypes.NpcType.footPassangers);

		var pedestrian = Transform.Instantiate (prefab, capsuleCollider.transform.position, capsuleCollider.transform.rotation);
		var npc = pedestrian.gameObject;
		npc.AddComponent<FollowToPlayerNPC>();
		npc.AddComponent<IsDieThenQuestFail>();
		npc.AddComponent<IsQuestCompleteThenDestroyGO>();
		npc.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().enabled = true;
		JoinArrow.TargetArrowNPC(npc, JoinArrow.ColorArrow.GREEN);

		RaycastHit hit;
		// The NPC is dropped onto ground up to 10 units below the marker; if nothing is hit, it
		// keeps the marker position.
		if (Physics.Raycast(capsuleCollider.transform.position, -Vector3.up, out hit, 10f))
		{
			pedestrian.position = hit.point;
		}

		return npc.GetComponent<AICharacter>();
	}

	void Start ()
	{
		var colliders = transform.parent.GetComponentsInChildren<CapsuleCollider>();
		foreach (var item in colliders)
		{
			var npc = SpawnNPC(item);
			npcs.Add(npc);
			npc.gameObject.SetActive(false);
		}

		// Markers are destroyed only after every NPC has been spawned from them.
		for (int i = 0, t = colliders.Length; i < t; i++)
		{
			Destroy(colliders[i].gameObject);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		var otherNPC = col.transform.root.GetComponent<AICharacter>();
		if (otherNPC && npcs.Contains(otherNPC))
		{
			var followToPlayer = otherNPC.GetComponent<FollowToPlayerNPC>();
			if (followToPlayer.stageNPC == FollowToPlayerNPC.STAGE.FOLLOW)
			{
				var isDieThenQuestFail = otherNPC.GetComponent<IsDieThenQuestFail>();
				// Disabling first stops its Update from failing the quest for the rest of this
				// frame, because Destroy takes effect only at the end of the frame.
				isDieThenQuestFail.enabled = false;
				Destroy(isDieThenQuestFail);

				Destroy(otherNPC.gameObject);
				RemoveNPC(otherNPC);
			}
		}
	}

	void AddNPC(AICharacter npc)
	{
		npcs.Add(npc);
	}

	void RemoveNPC(AICharacter npc)
	{
		npcs.Remove(npc);
		npc.GetComponent<FollowToPlayerNPC>().enabled = false;
		// With no BaseQuest among the parents, nothing completes and this helper stays alive.
		if (npcs.Count == 0)
		{
			var bq = GetComponentInParent<BaseQuest>();
			if (bq)
			{
				bq.Completed(true);
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Включить индикаторы у NPC
	/// </summary>
	public void SetActiveIndicators()
	{
		markBasePoint.enabled = false;
		foreach (var npc in npcs)
		{
			var ind = npc.gameObject.GetComponent<IndicateObjOnMap>();
			// NPCs that already carry an indicator are skipped, so repeated calls add no
			// duplicates.
			if (!ind)
			{
				npc.gameObject.AddComponent<IndicateObjOnMap>();
				npc.gameObject.SetActive(true);
			}
		}
	}
}
