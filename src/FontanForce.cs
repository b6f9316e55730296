/*
 * Snaps onto ground found within 1 unit below at start, then each physics step gives an upward
 * 1000 impulse to the root Rigidbody of whatever is within 2 units above.
 */
using UnityEngine;

public class FontanForce : MonoBehaviour {
	
	void Start () {
		RaycastHit hit;
		if(Physics.Raycast(transform.position,Vector3.down, out hit, 1))
		{
			transform.position = hit.point;
		}
	}
	
	void FixedUpdate () {
		RaycastHit hit;
		if(Physics.Raycast(transform.position,Vector3.up, out hit, 2))
		{
			if(hit.collider.transform.root.GetComponent<Rigidbody>())
				hit.collider.transform.root.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.up*1000, hit.point, ForceMode.Impulse);
		}
	}
}
