/*
 * Character health with a shared, persisted difficulty factor, fire resistance and knock-downs.
 * Active characters register in two static lists that other code can search. Non-player damage is
 * divided by the difficulty factor. It rises when the player kills an NPC and drops when the
 * player dies; the player's character loads it in Start and saves it to PlayerPrefs in OnDestroy.
 * Death notifies NPCEventMaster, then either ragdolls the NPC and drops money, or ends the game
 * and arms a replay that restores the player's health.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharLife : DestroyableObject, IFire
{
    #region static
    public static List<CharLife> charlifes = new List<CharLife>();
    public static List<Transform> charTransforms = new List<Transform>();

    /// <summary>
    /// Shared by all characters and used to divide NPC damage: at 1.25, a 10 point hit on an NPC
    /// removes 8.
    /// </summary>
    static float _difficultyParam = 1f;
    private const string DifficultyStringParam = "GameDifficultyParam";
    #endregion

    public Transform money;

    bool isPlayer;

    GameObject _lastDamageSource;

    public float maxFireResistance = 50;
    float fireResistance;

    void OnDestroy()
    {
        if (isPlayer)
        {
            PlayerPrefs.SetFloat(DifficultyStringParam, _difficultyParam);
        }
    }

    void OnEnable()
    {
        // Any slot that compares equal to null is reused before appending, so the indices of other
        // entries stay put. The transform list below is handled the same way.
        bool added = false;
        int count = charlifes.Count;
        for (int i = 0; i < count; i++)
        {
            if (charlifes[i] == null)
            {
                charlifes[i] = this;
                added = true;
                break;
            }
        }
        if (!added)
        {
            charlifes.Add(this);
        }

        added = false;

        count = charTransforms.Count;

        for (int i = 0; i < count; i++)
        {
            if (charTransforms[i] == null)
            {
                charTransforms[i] = transform;
                added = true;
                break;
            }
        }

        if (!added)
        {
            charTransforms.Add(transform);
        }
    }

    void OnDisable()
    {
        if (charlifes.Contains(this))
            charlifes.Remove(this);

        if (charTransforms.Contains(transform))
            charTransforms.Remove(transform);
    }

    #region IFire
    public float MaxFireResistance { get { return maxFireResistance; } }
    public float FireResistance { get { return fireResistance; } set { fireResistance = value; } }
    #endregion

    public bool IsPlayer { get { return isPlayer; } }

    protected override void Start()
    {
        base.Start();

        transform.SetParent(null);

        // The Player tag decides everything player-specific, and only the player loads the saved
        // difficulty, defaulting to 1.
        isPlayer = gameObject.CompareTag("Player");

        if (isPlayer)
        {
            _difficultyParam = PlayerPrefs.GetFloat(DifficultyStringParam, 1f);
        }
    }

    public override void RestoreHealthPercentage(float p)
    {
        base.RestoreHealthPercentage(p);
    }

    public override void RestoreHealth(float count)
    {
        base.RestoreHealth(count);
    }

    public override void RestoreHealth()
    {
        base.RestoreHealth();
    }

    public override void DestroyObject()
    {
        base.DestroyObject();


        //inform to others
        if (NPCEventMaster.Instance.OnNPCDied != null)
        { NPCEventMaster.Instance.OnNPCDied(this); }

        
        // Characters without GTAThirdPersonCharacter stop here, with no difficulty change,
        // ragdoll, money or end-of-game handling.
        if (GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>())
            GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().SetIsStandable(false);
        else
            return;

        if (!isPlayer)
        {
            // An NPC killed by anything whose root is tagged Player raises difficulty by 2%, so
            // 1.0 becomes 1.02.
            if(_lastDamageSource != null && _lastDamageSource.transform.root.gameObject.CompareTag("Player"))
            {
                _difficultyParam = Mathf.Clamp(_difficultyParam * 1.02f, 0.3f, 2f);
            }
            GetComponent<Collider>().enabled = false;
           
            Destroy(GetComponent<AICharacter>());
            Destroy(GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl>());
            Destroy(GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>());

            // With the AI, control and character scripts, the Animator and the Rigidbody gone, a
            // child RagdollHelper, if present, takes over the body.
            GetComponent<Animator>().enabled = false;

            Destroy(GetComponent<Rigidbody>());

            if (GetComponentInChildren<RagdollHelper>())
                GetComponentInChildren<RagdollHelper>().ActivateRagdoll();

            GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().SetIsStandable(false);
        }

        if (isPlayer)
        {
            // Player death cuts difficulty by 20%, so 1.0 becomes 0.8 and NPCs then lose 25% more
            // health per hit. The floor is 0.3.
            _difficultyParam = Mathf.Clamp(_difficultyParam * 0.8f, 0.3f, 2f);
            GameMenu.Instance.OnEnd(false, 0,0,-1);

            // One handler, however often the player dies: each replay restores health once.
            GameMenu.Instance.OnReplaySuccess -= RestoreHealth;
            GameMenu.Instance.OnReplaySuccess += RestoreHealth;
        }
        else if (money)
        {
            Instantiate(money, transform.position + Vector3.up, new Quaternion());
        }

    }

    public override void TakeDamage(float damage)
    {
        if (!isPlayer)
            damage /= _difficultyParam;

        base.TakeDamage(damage);
    }

    public override void TakeDamage(float damage, GameObject damageSource)
    {
        // Stored before damage is applied so that a killing hit is credited to this source inside
        // DestroyObject.
        _lastDamageSource = damageSource;
        TakeDamage(damage);

        //inform to others
        if (NPCEventMaster.Instance.OnNPCDamaged != null)
        { NPCEventMaster.Instance.OnNPCDamaged(this, damageSource); }
    }

    public void TakeDamage(float damage, GameObject damageSource, float knockDownProbability)
    {
        // Non-player characters whose maxFireResistance lies strictly between 1221 and 1222 ignore
        // this hit entirely.
        if (maxFireResistance > 1221 && maxFireResistance < 1222 && !isPlayer)
        {
            return;
        }
        TakeDamage(damage, damageSource);

        // A hit either knocks the character down or plays the hit reaction, never both.
        if (Random.value < knockDownProbability && GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>())
        {
            GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>().SetIsStandable(false);
        }
        else
            GetComponent<Animator>().SetTrigger("ResivePunch");


        if (GetComponent<AICharacter>())
            GetComponent<AICharacter>().FigthingOn();
    }

    /*
     * IFire
     */

    public void DealFireDamage(float damage)
    {
        // fireResistance starts at 0, so fire hurts health until RenewFireResistance runs. After a
        // refill to 50, ticks of 20 go 50, 30, 10, -10 with no health lost, and only later ticks
        // reach health.
        if (FireResistance > 0f)
        { FireResistance -= damage; }
        else
        { TakeDamage(damage); }
    }

    public void RenewFireResistance()
    {
        FireResistance = MaxFireResistance;
    }

    void OnCollisionEnter(Collision c)
    {

        if (c.contacts.Length > 0)
        {
            float damageFromCollision = 0;

            // Unlike CarLife, this uses the absolute speed of the other object's root Rigidbody: a
            // 1500 kg car at 10 m/s deals 15.
            if (c.contacts[0].otherCollider.transform.root.GetComponent<Rigidbody>())
            {
                Vector3 hitVelocity = c.contacts[0].otherCollider.transform.root.GetComponent<Rigidbody>().velocity;
                damageFromCollision = hitVelocity.magnitude * c.contacts[0].otherCollider.transform.root.GetComponent<Rigidbody>().mass / 1000f;
            }
            else
                damageFromCollision = GetComponent<Rigidbody>().velocity.magnitude / 2;

            

            // Only impacts above 5 count. They pass the hitting collider as the source with a
            // knock-down probability of 1.
            if (damageFromCollision > 5f)
                TakeDamage(damageFromCollision, c.collider.gameObject, 1f);
        }
    }
}
