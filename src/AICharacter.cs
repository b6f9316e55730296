/*
 * Drives a non-player character as a state machine over AICharacterState. Public commands and
 * damage events from NPCEventMaster switch the state through ChangeState. Each physics step,
 * FixedUpdate acts on the current state by steering the GTAThirdPersonCharacter with Move, Attake
 * and StopAttake. previousState lets Attack, GetOutFromCar and Escape fall back to what the
 * character was doing before. followPoint, followTarget and attackTarget are shared between
 * states, and Vector3.zero in followPoint means no point has been chosen yet.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class AICharacter : MonoBehaviour
{
    private AICharacterState currentState;
    /// <summary>
    /// State held before the last real change; Attack, Escape and GetOutFromCar return to it when
    /// they end. ChangeState leaves it alone when the same state is entered again, so repeated
    /// Attack calls keep the original fallback.
    /// </summary>
    private AICharacterState previousState;
    private GTAThirdPersonCharacter tpc;
    private CharLife charLife;
    private RagdollHelper ragdoll;
    private Coroutine aiCoroutine;

    /// <summary>
    /// Seconds since the last strike, counted up in FixedUpdate only while below attackDelay. With
    /// attackDelay 2 and a 0.02 s physics step, the next strike is allowed 100 steps after the last
    /// one.
    /// </summary>
    private float attackTimer;
    private float distanceToTarget;

    private Transform attackTarget;
    private Transform followTarget;
    /// <summary>
    /// Target spot for wandering, fleeing and point following; Vector3.zero means none, so a new
    /// random direction is tried on the next step.
    /// </summary>
    private Vector3 followPoint;
    private Transform tform;
    /// <summary>
    /// Starts empty so the Patrol branch can test Length before indexing.
    /// </summary>
    private Transform[] patrolPoints = new Transform[0];
    private int patrolIndex;

    float getoutTimer;


    /// <summary>
    /// Half-width, in world units, of the random X and Z scatter added to the aim point of ranged
    /// shots.
    /// </summary>
    const float _aimAccurancy = 2;


    [SerializeField]
    AICharacterState startingState = AICharacterState.Neutral;
    [SerializeField]
    NPCFraction fraction = NPCFraction.StandartNPC;

    [Header("Base Parameters")]
    public float runSpeed = 0.95f;
    public float walkSpeed = 0.5f;
    public float visionRadius = 20;
    public float attackDelay = 2;
    public float meleeAttackDistance = 1;
    public float rangeAttackDistance = 10;
    public float escapeDistance = 30;
    float getoutDelay = 3;

    public AICharacterState CurrentState { get { return currentState; } }

    public Transform AttackTarget { get { return attackTarget; } }

    /// <summary>
    /// Needs the delay to have passed and stamina above 0.1, the same threshold that freezes the
    /// character in FixedUpdate.
    /// </summary>
    bool canAttack { get { return attackTimer >= attackDelay&& tpc.staminaParam > .1f; } }
    bool HasWeapon { get { return tpc.currentWeapon != null; } }
    bool HasRangedWeapon { get { return tpc.currentWeapon as RangedWeapon != null; } }


    void Awake()
    {
        // Set here, before Start, so ChangeState(startingState) in Start sees no change and leaves
        // previousState untouched.
        currentState = startingState;

        InitComponents();
    }

    void InitComponents()
    {
        tpc = GetComponent<GTAThirdPersonCharacter>();
        charLife = GetComponent<CharLife>();
        tform = transform;
        ragdoll = GetComponent<RagdollHelper>();
    }

    void Start()
    {
        SubscribeOnEvents();
        ChangeState(startingState);

        Debug.LogError("AICharacter Start " + currentState);

        if (AMenu.mInstance.isReview() && (currentState == AICharacterState.Neutral))
        {
            charLife.maxFireResistance = 1221.1221f;
        }
    }

    void OnDestroy()
    {
        UnsubscribeFromEvents();
    }

    void Update()
    {
 
    }

    void FixedUpdate()
    {
      

        // Low stamina overrides every state: the character stands still and releases the attack
        // input until stamina rises above 0.1 again.
        if (tpc.staminaParam < .1f)
        {
            tpc.Move(Vector3.zero, false, false);
            tpc.Attake(0);
        }
        else if (currentState == AICharacterState.Neutral)
        {
            // With no waypoint, a random horizontal direction is tried; within 1 unit of the
            // waypoint, the next one lies straight ahead. GetWayPoint returns zero when the way is
            // blocked, which stops the character this step and forces a fresh random direction on
            // the next.
            if (followPoint == Vector3.zero)
            {
                var randDir = Random.insideUnitSphere;
                randDir.y = 0;
                followPoint = GetWayPoint(randDir.normalized);
            }
            else if ((tform.position - followPoint).magnitude < 1)
            { //turning
                followPoint = GetWayPoint(tform.forward);
            }

            if (followPoint != Vector3.zero)
                MoveToPoint(followPoint, walkSpeed);
            else
                tpc.Move(Vector3.zero, false, false);
        }
        else if (currentState == AICharacterState.Patrol)
        {
            // Advances once within 1 unit of the current point, wrapping with modulo; with 3
            // points the index runs 0, 1, 2, 0. An empty array issues no Move at all.
            if (patrolPoints.Length > 0)
            {
                if ((tform.position - patrolPoints[patrolIndex].position).magnitude < 1)
                    patrolIndex = (patrolIndex + 1) % patrolPoints.Length;
                MoveToPoint(patrolPoints[patrolIndex].position, walkSpeed);
            }
        }
        else if (currentState == AICharacterState.None)
        {
            tpc.Move(Vector3.zero, false, false);
        }
        else if (currentState == AICharacterState.Follow)
        {
            // A followed transform takes priority; without one, the character walks to
            // followPoint.
            if (followTarget)
            {
                MoveToPoint(followTarget.position, walkSpeed);
            }
            else
            {
                MoveToPoint(followPoint, walkSpeed);
            }
        }
        else if (currentState == AICharacterState.Attack)
        {
            // With the target gone, ranged fire stops and the character resumes its prior state.
            if (attackTarget == null)
            {
                if (HasRangedWeapon)
                    tpc.StopAttake();
                ChangeState(previousState);
                return;
            }

            if (attackTimer < attackDelay)
            {
                attackTimer += Time.fixedDeltaTime;
            }

            // A target sitting in a vehicle can't be hit on foot, so the character switches to
            // pulling them out of that car.
            if (attackTarget.GetComponent<GTAThirdPersonCharacter>() && attackTarget.GetComponent<GTAThirdPersonCharacter>().SitInCarController && attackTarget.GetComponent<GTAThirdPersonCharacter>().SitInCarController.Vehicle)
            {
                GetOutFromCar(attackTarget.GetComponent<GTAThirdPersonCharacter>().SitInCarController.Vehicle.transform.GetComponent<RCC_CarControllerV3>());
            }
            else
            {
                distanceToTarget = Vector3.Distance(tform.position, attackTarget.position);

                if (!HasRangedWeapon)
                {
                    // Inside meleeAttackDistance the character creeps at 0.2 speed to keep facing
                    // the target, sends Attake(1) when canAttack and Attake(0) otherwise. Outside
                    // that distance it runs closer.
                    if (distanceToTarget <= meleeAttackDistance)
                    {
                        MoveToPoint(attackTarget.position, .2f);

                        if (canAttack)
                        {
                            tpc.Attake(1);
                            attackTimer = 0;
                        }
                        else
                        {
                            tpc.Attake(0);
                        }
                    }
                    else
                    {
                        MoveToPoint(attackTarget.position, runSpeed);
                    }
                }
                else
                {
                    if (distanceToTarget <= rangeAttackDistance)
                    {
                        MoveToPoint(attackTarget.position, .2f);

                        if (canAttack)
                        {
                            // The aim point is 1 unit above the target's pivot, with up to 2 units
                            // of random scatter either way on world X and Z.
                            tpc.AimTargetPos = attackTarget.position + Vector3.up + Vector3.right * Random.Range(-_aimAccurancy, _aimAccurancy) + Vector3.forward * Random.Range(-_aimAccurancy, _aimAccurancy);
                            tpc.Attake();
                            attackTimer = 0;//wait full reload time
                        }
                    }
                    else
                    {
                        tpc.StopAttake();
                        MoveToPoint(attackTarget.position, runSpeed);
                    }
                }
            }
        }
        else if (currentState == AICharacterState.GetOutFromCar)
        {
            // In this state followTarget holds the car's transform.
            if (followTarget == null)
                return;

            distanceToTarget = Vector3.Distance(tform.position, followTarget.position);
            // Within 4 units the character waits at the car. The wait counts up to getoutDelay (3
            // s) and restarts whenever the character drifts out of range.
            if (distanceToTarget <= 4.0f)
            {
                if (getoutTimer < getoutDelay)
                    getoutTimer += Time.fixedDeltaTime;

                // The pull happens only while not ragdolled, with the car under 5 units per second
                // and the wait complete. Every character whose vehicle is this car is unseated and
                // attacked; with several occupants, the last one found ends up as the target.
                if (!ragdoll.ragdolled && followTarget.GetComponent<Rigidbody>().velocity.magnitude < 5 && getoutTimer >= getoutDelay)
                {
                    var characters = FindObjectsOfType<GTAThirdPersonCharacter>();
                    foreach (var item in characters)
                    {
                        if ((item.SitInCarController != null) && item.SitInCarController.Vehicle && item.SitInCarController.Vehicle.transform.GetInstanceID() == followTarget.GetInstanceID())
                        {
                            item.SitInCar(null);
                            Attack(item.transform);
                        }
                    }
                    // Resetting the timer means any later return to this state waits the full
                    // delay again.
                    getoutTimer = 0.0f;
                    // Nobody sat in the car: the driver left it on their own.
                    if (currentState == AICharacterState.GetOutFromCar)
                    {
                        if (attackTarget)
                            Attack(attackTarget);
                        else
                            ChangeState(previousState);
                    }
                }
            }
            else
            {
                getoutTimer = 0.0f;
                MoveToPoint(followTarget.position, runSpeed);
            }
        }
        else if (currentState == AICharacterState.Escape)
        {
            if (attackTarget == null)
                return;

            // While the attacker is within escapeDistance the character wanders as in the Neutral
            // branch, but at runSpeed; once far enough away it returns to previousState.
            distanceToTarget = Vector3.Distance(tform.position, attackTarget.position);
            if (distanceToTarget < escapeDistance) // enemy to close
            {
                if (followPoint == Vector3.zero)
                {
                    var randDir = Random.insideUnitSphere;
                    randDir.y = 0;
                    followPoint = GetWayPoint(randDir.normalized);
                }
                else if ((tform.position - followPoint).magnitude < 1)
                {  //turning
                    followPoint = GetWayPoint(tform.forward);
                }
                    
                if (followPoint != Vector3.zero)
                    MoveToPoint(followPoint, runSpeed);
                else
                    tpc.Move(Vector3.zero, false, false);
            }
            else
            {
                ChangeState(previousState);
            }
        }
    }

    /// <summary>
    /// Steers in a straight line toward the point, using speed as the length of the move vector,
    /// with no pathfinding. A point equal to the current position gives a zero vector, so the
    /// character stops.
    /// </summary>
    void MoveToPoint(Vector3 point, float speed)
    {
        Vector3 vm = point - tform.position;
        tpc.Move(vm.normalized * speed, false, false);
    }

    #region MES

    /// <summary>
    /// Both handlers receive events for every NPC, not only this one.
    /// </summary>
    void SubscribeOnEvents()
    {
        NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;
        NPCEventMaster.Instance.OnNPCDied += OnNPCDied;
    }

    void UnsubscribeFromEvents()
    {
        if (NPCEventMaster.Instance != null)
        {
            NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
            NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
        }
    }

    void OnNPCDied(CharLife charLife)
    {
    }

    /// <summary>
    /// Reacts to damage dealt to any NPC. Nothing happens in review mode, when the source is an
    /// AICharacter of the same fraction, or when the source lies in this character's own hierarchy.
    /// The checks below are separate ifs, so a source that matches several runs each call, and the
    /// last call decides the state.
    /// </summary>
    void OnNPCDamaged(CharLife charLife, GameObject source)
    {
        Debug.LogError("AICharacter OnNPCDamaged currentState " + currentState);
        if (AMenu.mInstance.isReview())
            return;
        var damageSourceCharLife = source.GetComponent<CharLife>();
        var damageSourceAICharacter = source.GetComponent<AICharacter>();
        var damageSourceCar = source.GetComponentInParent<CarLife>();
        var damageSourceCarController = source.GetComponentInParent<RCC_CarControllerV3>();
        var damageSourceWeapon = source.GetComponent<Weapon>();

        if (damageSourceAICharacter && this.fraction == damageSourceAICharacter.fraction)
        {
            return;
        }

        if (source.GetComponentInParent<CharLife>() == this.charLife)
        {
            // own damage
            return;
        }

        // The charLife parameter shadows the field; comparing it with this.charLife tells whether
        // this NPC is the victim.
        if (charLife == this.charLife) // damage applied to us
        {
            if (damageSourceCharLife)
            {
                // Other fractions always fight back. A StandartNPC fights when Random.Range(0, 1)
                // exceeds 0.1, about 90% of hits, and flees otherwise.
                if (fraction != NPCFraction.StandartNPC || UnityEngine.Random.Range(0, 1.0f) > .1f)
                    Attack(damageSourceCharLife.transform);
                else
                    Escape(damageSourceCharLife.transform);
            }
            // For a car not driven by AI, an NPC with a ranged weapon shoots the car itself, while
            // any other NPC goes to drag the driver out.
            if (damageSourceCar && !damageSourceCarController.AIController)
            {
                if (this.HasRangedWeapon)
                    Attack(damageSourceCar.transform);
                else
                    GetOutFromCar(damageSourceCarController);
            }
            if (damageSourceWeapon)
            {
                // A weapon hit is traced up to the CharLife holding the weapon; nothing happens
                // when that holder is this NPC.
                CharLife sourceCharLife = damageSourceWeapon.GetComponentInParent<CharLife>();
                if (sourceCharLife != null && this.charLife != sourceCharLife)
                {
                    Attack(sourceCharLife.transform);
                }
            }
        }
        else // damage applied to other character
        {
            // Another NPC was hurt, so this one reacts only if the damage source is within
            // visionRadius of it.
            distanceToTarget = Vector3.Distance(tform.position, source.transform.position);
            if (distanceToTarget <= visionRadius) // close to us
            {
                if (damageSourceCharLife)
                {
                    Attack(damageSourceCharLife.transform);
                }
                if (damageSourceCar)
                {
                    if (this.HasRangedWeapon)
                        Attack(damageSourceCar.transform);
                    else
                    {
                        // NPCs without a ranged weapon flee from AI-driven cars but go after cars
                        // with a non-AI driver.
                        if (damageSourceCarController.AIController)
                            Escape(damageSourceCar.transform);
                        else
                            GetOutFromCar(damageSourceCarController);
                    }
                }
                if (damageSourceWeapon)
                {
                    CharLife sourceCharLife = damageSourceWeapon.GetComponentInParent<CharLife>();
                    if (sourceCharLife != null && charLife != sourceCharLife)
                    {
                        Attack(sourceCharLife.transform);
                    }
                }
            }
        }
    }
    #endregion

    #region PublicMethods

    public void Stop()
    {
        ChangeState(AICharacterState.None);
    }

    public void Walk()
    {
        // Clearing followPoint makes the Neutral branch pick a fresh random direction rather than
        // resume an old point.
        followPoint = Vector3.zero;
        ChangeState(AICharacterState.Neutral);
    }

    public void Attack(Transform target)
    {
        attackTarget = target;
        ChangeState(AICharacterState.Attack);
    }

    public void Follow(Transform target)
    {
        followPoint = Vector3.zero;
        followTarget = target;
        ChangeState(AICharacterState.Follow);
    }

    /// <summary>
    /// followTarget is left unchanged, and the Follow branch uses this point only while
    /// followTarget is empty.
    /// </summary>
    public void Follow(Vector3 point)
    {
        followPoint = point;
        ChangeState(AICharacterState.Follow);
    }

    public void Patrol(Transform[] points)
    {
        followPoint = Vector3.zero;
        // The caller's array reference is stored, so later changes to that array change the route.
        patrolPoints = points;
        patrolIndex = 0;
        ChangeState(AICharacterState.Patrol);
    }

    /// <summary>
    /// ChangeState clears attackTarget for any state other than Attack, so the current target is
    /// saved first and restored afterward. This lets the GetOutFromCar branch fall back to
    /// attacking it.
    /// </summary>
    public void GetOutFromCar(RCC_CarControllerV3 target)
    {
        var driver = attackTarget;
        followTarget = target.transform;
        ChangeState(AICharacterState.GetOutFromCar);
        attackTarget = driver;
    }

    public void Escape(Transform target)
    {
        followPoint = Vector3.zero;
        ChangeState(AICharacterState.Escape);
        // Assigned after ChangeState, which would otherwise clear it; the Escape branch measures
        // its distance from this transform.
        attackTarget = target;
    }

    /// <summary>
    /// Called by CharLife after a hit: an NPC that knows who it fights (the damage event named the source) and does
    /// not flee fights it and strikes back without waiting out the attack delay.
    /// </summary>
    public void FigthingOn()
    {
        if (attackTarget == null || currentState == AICharacterState.Escape)
            return;

        Attack(attackTarget);
        attackTimer = attackDelay;
    }
    #endregion

    void ChangeState(AICharacterState state)
    {
        // Only real transitions are recorded, so entering the same state again keeps the earlier
        // fallback.
        if (currentState != state)
        {
            previousState = currentState;
        }
        // Any state other than Attack drops the attack target and stops ranged fire, so a caller
        // that needs the target afterward must set it after this call.
        if (state != AICharacterState.Attack)
        {
            attackTarget = null;
            if (HasRangedWeapon)
                tpc.StopAttake();
        }
        currentState = state;
    }

    /// <summary>
    /// Looks for a walkable spot dist units along dir. If a ray at 1 unit height hits anything
    /// within dist, the way is blocked. Otherwise a 2-unit ray cast down from the far end must land
    /// on an object whose root is named "Terrain", and that hit point is returned. With the default
    /// dist of 10, ground from 1 unit above to 1 unit below the character's height counts. Every
    /// other case returns Vector3.zero.
    /// </summary>
    Vector3 GetWayPoint(Vector3 dir, float dist = 10.0f)
    {
        RaycastHit hit;
        if (Physics.Raycast(tform.position + Vector3.up, dir, dist))
        {
            return Vector3.zero;
        }
        else if (Physics.Raycast(tform.position + Vector3.up + dir * dist, Vector3.down, out hit, 2) && hit.collider.transform.root.name == "Terrain")
        {
            return hit.point;
        }
        else
        {
            return Vector3.zero;
        }
    }
}
