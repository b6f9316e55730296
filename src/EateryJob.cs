using UnityEngine;

/// <summary>
/// Marker component: RestoreParametersTrigger finds it to complete the BaseQuest on the same
/// object.
/// </summary>
public class EateryJob : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
