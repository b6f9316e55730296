using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The body of a person, player or NPC: moves through its Rigidbody, spends and regains stamina, strikes, fires
    /// the weapon it carries through the Animator's "KickHand" flag, falls down and stands up, and rides in cars.
    /// </summary>
    public class GTAThirdPersonCharacter : MonoBehaviour
    {
        const float RunSpeed = 4f;            // units per second at move length 1 and multiplier 1
        const float WalkSpeed = 0.5f;         // longer moves are running
        const float StaminaSpend = 0.1f;      // per second while running or striking
        const float StaminaRegain = 0.05f;    // per second while walking or standing
        const float Reach = 1.5f;
        const float StrikeDamage = 10f;       // at strength 1
        const float StrikeInterval = 0.5f;    // a held strike hurts at most this often
        const float KnockDownChance = 0.1f;
        const float StandUpDelay = 3f;
        const float GetOutDistance = 2f;

        public float staminaParam = 1f;
        public float staminaMaxParam = 1f;
        public float strangthParam = 1f;
        public float m_AnimSpeedMultiplier = 1f;
        [HideInInspector]
        public Vector3 AimTargetPos;

        Rigidbody m_Rigidbody;
        Animator m_Animator;
        CharLife m_CharLife;
        RagdollHelper m_Ragdoll;
        SitInCarController m_Seat;
        float m_MoveAmount;
        bool m_Striking;
        float m_NextStrikeTime;
        bool m_IsDown;
        float m_StandUpTime;
        List<Renderer> m_HiddenRenderers = new List<Renderer>();
        List<Collider> m_HiddenColliders = new List<Collider>();

        /// <summary>
        /// The seat the character sits in, null when on foot.
        /// </summary>
        public SitInCarController SitInCarController { get { return m_Seat; } }

        public Weapon currentWeapon { get { return GetComponentInChildren<Weapon>(); } }

        void Awake()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Animator = GetComponent<Animator>();
            m_CharLife = GetComponent<CharLife>();
            m_Ragdoll = GetComponentInChildren<RagdollHelper>();
        }

        void FixedUpdate()
        {
            if ((m_MoveAmount > WalkSpeed && !Mathf.Approximately(m_MoveAmount, WalkSpeed)) || m_Striking)
                staminaParam -= StaminaSpend * Time.fixedDeltaTime;
            else
                staminaParam += StaminaRegain * Time.fixedDeltaTime;
            staminaParam = Mathf.Clamp(staminaParam, 0f, staminaMaxParam);

            // A knocked-down character gets up once the time is up, a dead one only after its health is restored.
            if (m_IsDown && Time.time >= m_StandUpTime && (m_CharLife == null || m_CharLife.currentHealth > 0))
                SetIsStandable(true);
        }

        /// <summary>
        /// move's length is the pace: 0.2 creeps, 0.5 walks, 1 runs at full speed.
        /// </summary>
        public void Move(Vector3 move, bool crouch, bool jump)
        {
            if (m_IsDown || m_Seat != null)
            {
                m_MoveAmount = 0;
                return;
            }

            move.y = 0;
            if (move.magnitude > 1f)
                move.Normalize();
            m_MoveAmount = move.magnitude;

            if (m_MoveAmount > 0)
                transform.forward = move;

            Vector3 velocity = move * RunSpeed * m_AnimSpeedMultiplier;
            velocity.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = velocity;
            m_Animator.SetFloat("Forward", m_MoveAmount);
        }

        /// <summary>
        /// 1 strikes: the nearest living character within reach ahead is hurt by the character's strength. 0 stops.
        /// </summary>
        public void Attake(int kick)
        {
            m_Striking = kick != 0;
            m_Animator.SetBool("KickHand", m_Striking);

            if (!m_Striking || m_IsDown || m_Seat != null || Time.time < m_NextStrikeTime)
                return;
            m_NextStrikeTime = Time.time + StrikeInterval;

            CharLife victim = null;
            float nearest = Reach;
            foreach (CharLife other in CharLife.charlifes)
            {
                if (other == null || other.gameObject == gameObject || other.currentHealth <= 0)
                    continue;

                Vector3 toOther = other.transform.position - transform.position;
                toOther.y = 0;
                if (toOther.magnitude <= nearest && Vector3.Dot(transform.forward, toOther) >= 0)
                {
                    nearest = toOther.magnitude;
                    victim = other;
                }
            }

            if (victim != null)
                victim.TakeDamage(StrikeDamage * strangthParam, gameObject, KnockDownChance);
        }

        /// <summary>
        /// Turns toward AimTargetPos and holds the carried weapon's fire on.
        /// </summary>
        public void Attake()
        {
            Vector3 aim = AimTargetPos - transform.position;
            aim.y = 0;
            if (aim.magnitude > 0)
                transform.forward = aim;
            m_Animator.SetBool("KickHand", true);
        }

        public void StopAttake()
        {
            m_Animator.SetBool("KickHand", false);
        }

        /// <summary>
        /// false knocks the character down (ragdoll) for a while; true stands it up at once.
        /// </summary>
        public void SetIsStandable(bool standable)
        {
            m_IsDown = !standable;
            if (m_Ragdoll)
                m_Ragdoll.ragdolled = !standable;
            if (standable)
                return;

            m_StandUpTime = Time.time + StandUpDelay;
            m_MoveAmount = 0;
            m_Animator.SetFloat("Forward", 0);
        }

        /// <summary>
        /// A seat hides the character in it, carried by the car; null puts it out on foot beside the car.
        /// </summary>
        public void SitInCar(SitInCarController seat)
        {
            if (seat != null)
            {
                if (m_Seat == null)
                    Hide();
                m_Seat = seat;
                transform.SetParent(seat.transform);
                transform.position = seat.transform.position;
                transform.rotation = seat.transform.rotation;
            }
            else if (m_Seat != null)
            {
                Transform car = m_Seat.Vehicle ? m_Seat.Vehicle.transform : m_Seat.transform;
                m_Seat = null;
                transform.SetParent(null);
                transform.position = car.position - car.right * GetOutDistance;
                transform.rotation = car.rotation;
                Show();
                gameObject.SetActive(true);
            }
        }

        void Hide()
        {
            m_HiddenRenderers.Clear();
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                if (r.enabled)
                {
                    r.enabled = false;
                    m_HiddenRenderers.Add(r);
                }
            }
            m_HiddenColliders.Clear();
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.enabled)
                {
                    c.enabled = false;
                    m_HiddenColliders.Add(c);
                }
            }
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.isKinematic = true;
            m_MoveAmount = 0;
            m_Striking = false;
            m_Animator.SetFloat("Forward", 0);
            m_Animator.SetBool("KickHand", false);
        }

        void Show()
        {
            foreach (Renderer r in m_HiddenRenderers)
            {
                if (r)
                    r.enabled = true;
            }
            foreach (Collider c in m_HiddenColliders)
            {
                if (c)
                    c.enabled = true;
            }
            m_Rigidbody.isKinematic = false;
        }
    }
}
