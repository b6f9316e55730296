/*
 * Fires instant raycast shots along the weapon's negative right axis while the root Animator's
 * KickHand flag is set, at most one every half second. Each shot restarts the sound, shows the
 * muzzle object for 0.1 s and casts 100 units. A hit character root takes 50 damage and gets a
 * blood effect, and any hit rigidbody is pushed; when no blood was spawned, sparks appear at the
 * hit point.
 */
using UnityEngine;

public class EnemyPistol : RangedWeapon {
	public Transform fire;
	public Transform sparks;
	public Transform blood;
	
	float shotTimer;
	AudioSource aud;
	Animator antr;
	bool is_on;
	float shotInterval = 0.5f;
	
	void Start(){
		antr = transform.root.GetComponent<Animator> ();
		aud = GetComponent<AudioSource>();
	}
	
	void Update () {
		Switch (antr.GetBool("KickHand"));
		shotTimer+= Time.deltaTime;
		if(!is_on) return;
		// The timer keeps running while off, so the first shot after switching on can come
		// immediately; with shotInterval 0.5 the rate is two shots per second.
		if(shotTimer > shotInterval){
			shotTimer = 0;
			aud.Stop();
			aud.Play();
			
			fire.gameObject.SetActive(true);
			Invoke("FireOff", 0.1f);
			
			Transform trans = null;
			
			RaycastHit hit;
			Vector3 stp =transform.position;
			
			// With a root Rigidbody the ray start moves along the firing direction by 1 + speed/5
			// units, for example 3 units at speed 10, so the offset grows with the root's speed.
			if(transform.root.GetComponent<Rigidbody>())
				stp -= transform.right + transform.right*transform.root.GetComponent<Rigidbody>().velocity.magnitude/5;
			Debug.DrawRay(stp,-transform.right * 100);
			if(Physics.Raycast(stp,-transform.right, out hit, 100)){
				if(hit.rigidbody != null)
				{
					if(hit.rigidbody.transform.root.GetComponent<CharLife>())
					{
						hit.rigidbody.transform.root.GetComponent<CharLife>().TakeDamage(50);
						trans = Instantiate(blood, hit.point, new Quaternion());
						Destroy(trans.gameObject,.5f);
					}
					if(hit.rigidbody != null)
						hit.rigidbody.AddForce((-transform.right*1).normalized*10000); 
					print("Udar"); 
				}
				if(trans == null)
				{
					trans = Instantiate(sparks, hit.point, new Quaternion());
					Destroy(trans.gameObject,.3f);
				}	
			}
		}
	}
	
	void FireOff(){
		fire.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Acts only on a change of state, so On and Off run once per transition and not every frame.
	/// </summary>
	void Switch(bool on){
		if(on == is_on) return;
		if(on) On();
		else Off();
	}
	
	void On(){
		is_on = true;
	}
	
	void Off(){
		is_on = false;
	}
}
