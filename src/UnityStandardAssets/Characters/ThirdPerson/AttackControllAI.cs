/*
 * Caches the Animator and GTAThirdPersonCharacter on this object in Awake, then sets the
 * animator's MachineGunMode bool to true every frame.
 */
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson {
	public class AttackControllAI : MonoBehaviour {

		private Animator anim;

		private GTAThirdPersonCharacter linkThirdPersonCharacter;

		void Awake () {
			linkThirdPersonCharacter = GetComponent<GTAThirdPersonCharacter>();
			anim = GetComponent<Animator>();
        }

		void Start () {
		}
		
		// Update is called once per frame
		void Update () {

			anim.SetBool("MachineGunMode", true);

		}
	}
}
