/*
 * Fails the current quest once the owner's character or car health drops to zero, hides its map
 * indicator and disables itself to stop further checks. It removes itself when any quest
 * completes.
 */
using UnityEngine;

public class IsDieThenQuestFail : MonoBehaviour
{
	CharLife charLife;
	CarLife carLife;
	IndicateObjOnMap indicateObjOnMap;

	void Awake()
	{
		charLife = GetComponent<CharLife>();
		carLife = GetComponent<CarLife>();
		indicateObjOnMap = GetComponent<IndicateObjOnMap>();
	}

	void Update()
	{
		if (charLife && charLife.CurrentHealth <= 0.0f)
		{
			GTAQuestSystem.inst.CurrentQuest.Completed(false);
			if (indicateObjOnMap)
				indicateObjOnMap.enabled = false;
			enabled = false;
		}

		if (carLife && carLife.CurrentHealth <= 0.0f)
		{
			GTAQuestSystem.inst.CurrentQuest.Completed(false);
			if (indicateObjOnMap)
				indicateObjOnMap.enabled = false;
			enabled = false;
		}
	}

	void OnEnable()
	{
		// Subscribed only while enabled; any completion, success or failure, destroys this
		// component.
		GTAQuestSystem.OnQuestCompleted += QuestComplete;
	}

	void OnDisable()
	{
		if (indicateObjOnMap)
			indicateObjOnMap.enabled = false;
		GTAQuestSystem.OnQuestCompleted -= QuestComplete;
	}

	void QuestComplete(bool result)
	{
		Destroy(this);
	}
}
