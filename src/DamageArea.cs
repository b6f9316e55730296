/*
 * Drains health at damage per second from any CharLife collider staying inside this trigger.
 */
using UnityEngine;

public class DamageArea : MonoBehaviour
{
	public float damage;

	void OnTriggerStay(Collider col)
	{
		CharLife charLife = col.GetComponent<CharLife>();
		if (charLife)
		{
			charLife.TakeDamage(damage * Time.deltaTime);
		}
	}
}
