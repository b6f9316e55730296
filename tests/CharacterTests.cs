/*
 * xUnit tests for characters: each builds people, NPCs, guns, cars and UI from bare GameObjects,
 * steps the engine and checks health, damage and knock-down, player death with the revive menu,
 * NPC reactions and movement, weapon fire, input-driven moving, stamina and the follow camera.
 * xUnit makes a new instance for each test, so the constructor gives every test its own
 * NPCEventMaster, whose events the kill test listens to. Npc puts AICharacter on a Person and
 * forces its starting state and fraction through private fields; Gun mounts a ranged weapon on a
 * holder, with its effect prefabs set by reflection.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

/// <summary>
/// Health and damage, player death and revive, NPC behaviour, weapons, moving and camera.
/// </summary>
public class CharacterTests : EngineTest
{
    public CharacterTests()
    {
        new GameObject("NPCEventMaster").AddComponent<NPCEventMaster>();
    }

    static AICharacter Npc(Vector3 position, int fraction = 0, float health = 100)
    {
        var ai = Person(position, false, health).gameObject.AddComponent<AICharacter>();
        // startingState None leaves the NPC idle until a test gives it an order.
        Set(ai, "startingState", AICharacterState.None);
        // The int is cast to NPCFraction, so tests pick sides by number: 1 against 1 is the same
        // fraction in DamageFromTheSameFractionIsIgnored.
        Set(ai, "fraction", (NPCFraction)fraction);
        return ai;
    }

    /// <summary>A gun at hand height, turned so that it fires (along its -right) where the holder faces.</summary>
    static T Gun<T>(Component holder) where T : RangedWeapon
    {
        var gun = Child(holder.gameObject, typeof(T).Name);
        gun.transform.localPosition = new Vector3(0, 1.2f, 0);
        // Euler(0, 90, 0) turns right (1, 0, 0) into (0, 0, -1), so the gun's -right points along
        // +z, the holder's forward.
        gun.transform.localRotation = Quaternion.Euler(0, 90, 0);
        gun.AddComponent<AudioSource>();
        var fire = Child(gun, "Fire");
        fire.SetActive(false);
        T weapon = gun.AddComponent<T>();
        Set(weapon, "fire", fire.transform);
        Set(weapon, "sparks", Prefab("Sparks").transform);
        Set(weapon, "blood", Prefab("Blood").transform);
        return weapon;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // The distance between the two vectors must be under 1e-3; both go into the failure
        // message.
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    static CharLife Life(Component c) { return c.GetComponent<CharLife>(); }
    static Rigidbody Body(Component c) { return c.GetComponent<Rigidbody>(); }

    // ---- health and damage ----

    [Fact]
    public void PlayerBeatsAnNpcToDeath()
    {
        var player = Person(Vector3.zero, true);
        // An NPC with 15 health, one unit in front of the player.
        var npc = Person(new Vector3(0, 0, 1), false, 15);
        var bone = Child(npc.gameObject, "Hips").AddComponent<Rigidbody>();
        bone.isKinematic = true; // as the body carries it
        Life(npc).money = Prefab("Money").transform;
        CharLife died = null;
        NPCEventMaster.Instance.OnNPCDied += c => died = c;
        var other = Person(new Vector3(5, 0, 0));
        Engine.Frame();

        player.Attake(1);
        // One strike takes 10 of the 15.
        Assert.Equal(5, Life(npc).currentHealth, 3);
        player.Attake(1); // too soon after the first strike
        Assert.Equal(5, Life(npc).currentHealth, 3);
        // 0.6 seconds later a strike lands again, and 5 - 10 takes the NPC below zero.
        Engine.Run(0.6f);
        player.Attake(1);
        Engine.Frame();

        Assert.Same(Life(npc), died);
        // Death makes the bone ragdoll (no longer kinematic), removes the root Rigidbody and
        // character controller, and drops money at (0, 1, 1), 1 above the NPC's feet.
        Assert.False(bone.isKinematic);
        Assert.Null(npc.GetComponent<Rigidbody>());
        Assert.Null(npc.GetComponent<GTAThirdPersonCharacter>());
        Near(new Vector3(0, 1, 1), GameObject.Find("Money(Clone)").transform.position);
        // A kill by the player makes every NPC 2% tougher.
        player.transform.forward = Vector3.right;
        // Facing +x from (4, 0, 0), the player's next strike reaches other at (5, 0, 0).
        player.transform.position = new Vector3(4, 0, 0);
        Engine.Run(0.6f);
        player.Attake(1);
        // 10 / 1.02 is about 9.804, so other drops to about 90.196 instead of 90.
        Assert.Equal(100 - 10 / 1.02f, Life(other).currentHealth, 3);
    }

    [Fact]
    public void ExplosionHurtsCarsFourfoldAndKnocksCharactersDownForAWhile()
    {
        var car = new GameObject("Car");
        car.transform.position = new Vector3(2, 0, 0);
        car.AddComponent<BoxCollider>();
        Child(car, "Door").AddComponent<BoxCollider>();
        var carLife = car.AddComponent<CarLife>();
        carLife.MaxHealth = 1000;
        var npc = Person(new Vector3(-2, 0, 0));
        var ragdoll = npc.GetComponent<RagdollHelper>();
        var explosion = Prefab("Explosion", go =>
        {
            var e = go.AddComponent<ExplosionDamage>();
            e.explosionRange = 3;
            e.explosionDamage = 100;
        });
        Engine.Frame();

        Object.Instantiate(explosion, Vector3.zero, Quaternion.identity);
        // At the same distance of 2, the car loses 200 and the character 50, four times as much
        // for the car.
        Assert.Equal(800, carLife.currentHealth, 3);
        Assert.Equal(50, Life(npc).currentHealth, 3);
        Assert.True(ragdoll.ragdolled);
        npc.Move(Vector3.forward, false, false);
        // While knocked down, Move gives the body no velocity.
        Near(Vector3.zero, Body(npc).velocity);

        // The character is still ragdolled just before 3 seconds and up again by 3.1.
        Engine.Run(2.9f);
        Assert.True(ragdoll.ragdolled);
        Engine.Run(0.2f);
        Assert.False(ragdoll.ragdolled);
    }

    [Theory]
    [InlineData(20f, 80f, true)]
    [InlineData(4f, 100f, false)]
    public void OnlyHardImpactsHurtAndKnockDown(float speed, float health, bool knockedDown)
    {
        var npc = Person(Vector3.zero);
        Body(npc).mass = 80;
        var ragdoll = npc.GetComponent<RagdollHelper>();
        var car = new GameObject("Car");
        car.transform.position = new Vector3(-1.05f, 0.9f, 0);
        car.AddComponent<BoxCollider>();
        var body = car.AddComponent<Rigidbody>();
        body.mass = 1000;
        var carLife = car.AddComponent<CarLife>();
        carLife.MaxHealth = 100;
        Engine.Frame(0);
        body.velocity = new Vector3(speed, 0, 0);

        Engine.Run(0.04f);

        Assert.Equal(health, Life(npc).currentHealth, 3);
        Assert.Equal(knockedDown, ragdoll.ragdolled);
        // The car takes the relative speed times the character's mass / 1000.
        Assert.Equal(100 - speed * 80 / 1000, carLife.currentHealth, 3);
    }

    [Fact]
    public void FireWearsResistanceDownBeforeHealthAndDamageAreaHurtsPerSecond()
    {
        var npc = Person(Vector3.zero);
        Engine.Frame();
        var life = Life(npc);
        life.RenewFireResistance();
        life.DealFireDamage(30);
        life.DealFireDamage(30);
        // After RenewFireResistance, two hits of 30 wear only resistance, and the third reaches
        // health: 100 to 70.
        Assert.Equal(100, life.currentHealth);
        life.DealFireDamage(30);
        Assert.Equal(70, life.currentHealth, 3);

        var area = new GameObject("Area");
        area.AddComponent<BoxCollider>().isTrigger = true;
        area.AddComponent<DamageArea>().damage = 20;
        Engine.Run(1.02f); // the first step only enters the area
        // 20 damage a second for about one second inside takes 70 to 50.
        Assert.Equal(50, life.currentHealth, 2);
    }

    // ---- player death and revive ----

    static GameMenu Menu(int replays)
    {
        var go = new GameObject("GameMenu");
        go.AddComponent<Canvas>();
        var menu = go.AddComponent<GameMenu>();
        foreach (var f in new[] { "gamePanel", "pausePanel", "endPanel", "userPanel", "loadingPanel", "replayRequestPanel", "replayDonePanel", "FacebookLoginButton", "RewardedVideoButton" })
            Set(menu, f, Child(go, f));
        // onClick gets RVButton_OnClick as a persistent listener, as the editor would wire it, so
        // Engine.Click on the button reaches the menu.
        Engine.AddPersistentListener(menu.RewardedVideoButton.AddComponent<Button>().onClick, menu.RVButton_OnClick);
        // The number of revives the menu can give; 1 in the revive test, 0 in the end-panel test.
        menu.addReplaysAmount = replays;
        return menu;
    }

    [Fact]
    public void DeadPlayerIsRevivedByARewardedVideoAndGetsUp()
    {
        var menu = Menu(1);
        var player = Person(Vector3.zero, true);
        var ragdoll = player.GetComponent<RagdollHelper>();
        var area = new GameObject("Fire");
        area.AddComponent<BoxCollider>().isTrigger = true;
        // 1e6 damage kills the player within 0.1 seconds.
        area.AddComponent<DamageArea>().damage = 1e6f;
        Engine.Run(0.1f);

        Assert.Equal(0, Life(player).currentHealth);
        Assert.True(ragdoll.ragdolled);
        Assert.Equal(GameMenu.State.ReplayRequest, menu.state);
        Assert.True(menu.replayRequestPanel.activeSelf);
        // Otherwise the area would keep hurting the revived player.
        Object.Destroy(area);

        Engine.Click(menu.RewardedVideoButton);
        Engine.Run(1f);
        Assert.Equal(GameMenu.State.ReplayDone, menu.state);
        Assert.Equal(100, Life(player).currentHealth);

        menu.OnBack();
        // After OnBack, 3.1 seconds bring the revived player out of the ragdoll.
        Engine.Run(3.1f);
        Assert.False(ragdoll.ragdolled);
    }

    [Fact]
    public void WithoutRevivesTheEndPanelFollowsAfterTheDelay()
    {
        var menu = Menu(0);
        var player = Person(Vector3.zero, true);
        Engine.Frame();

        Life(player).TakeDamage(150);
        Life(player).TakeDamage(10); // a hit on the dead changes nothing: one death
        // The analytics event is logged once for the two hits.
        Assert.Single(Engine.AnalyticsEvents, e => e == "PlayerDied");
        Engine.Run(2.9f);
        Assert.Equal(GameMenu.State.Normal, menu.state);
        Engine.Run(0.2f);
        // The menu moves from Normal to Complete between 2.9 and 3.1 seconds after the death.
        Assert.Equal(GameMenu.State.Complete, menu.state);
        Assert.True(menu.endPanel.activeSelf);
    }

    // ---- NPC behaviour ----

    [Fact]
    public void HitNpcFightsBackAndWitnessesJoinIn()
    {
        var player = Person(Vector3.zero, true);
        var npc = Npc(new Vector3(0, 0, 1), 1);
        var witness = Npc(new Vector3(5, 0, 0));
        // Fraction 1 one unit ahead, a fraction 0 witness 5 away, and one 50 away.
        var farAway = Npc(new Vector3(50, 0, 0));
        Engine.Frame();

        player.Attake(1);
        Assert.Equal(AICharacterState.Attack, npc.CurrentState);
        Assert.Same(player.transform, npc.AttackTarget);
        Assert.Same(player.transform, witness.AttackTarget);
        // The witness 5 away joins the attack; the one 50 away stays at None.
        Assert.Equal(AICharacterState.None, farAway.CurrentState);

        Engine.Frame(); // hit, it strikes back at once
        // The strike back takes 10 off the player's 100.
        Assert.Equal(90, Life(player).currentHealth, 3);
    }

    [Fact]
    public void AHitStandardNpcSometimesFleesInstead()
    {
        var player = Person(Vector3.zero, true);
        var npc = Npc(new Vector3(0, 0, 1));
        Engine.Frame();

        Random.InitState(14); // the next draw takes the one-in-ten flight
        player.Attake(1);
        Assert.Equal(AICharacterState.Escape, npc.CurrentState);
        Assert.Same(player.transform, npc.AttackTarget);
    }

    [Theory]
    [InlineData(1, AICharacterState.None)]
    [InlineData(0, AICharacterState.Attack)]
    public void DamageFromTheSameFractionIsIgnored(int attackerFraction, AICharacterState expected)
    {
        var victim = Npc(Vector3.zero, 1);
        // The attacker stands at z -1 and strikes the victim at the origin.
        var attacker = Npc(new Vector3(0, 0, -1), attackerFraction);
        Engine.Frame();

        attacker.GetComponent<GTAThirdPersonCharacter>().Attake(1);

        // The hit lands (100 to 90) in both rows; only the reaction differs: fraction 1 against 1
        // leaves the victim at None, fraction 0 makes it attack.
        Assert.Equal(90, Life(victim).currentHealth, 3);
        Assert.Equal(expected, victim.CurrentState);
    }

    [Fact]
    public void NpcWithoutStaminaStandsStill()
    {
        var npc = Npc(Vector3.zero);
        var enemy = Person(new Vector3(0, 0, 20));
        Engine.Frame();
        npc.Attack(enemy.transform);
        var tpc = npc.GetComponent<GTAThirdPersonCharacter>();

        // At stamina 0.05 the NPC does not move toward the enemy 20 ahead.
        tpc.staminaParam = 0.05f;
        Engine.Frame();
        Near(Vector3.zero, Body(npc).velocity);

        // 3.8 is the run speed of 4 seen in the user-control test, times 0.95.
        tpc.staminaParam = 1;
        Engine.Frame();
        Assert.Equal(3.8f, Body(npc).velocity.z, 3); // runs at 0.95
    }

    [Fact]
    public void NeutralNpcWandersOverTheTerrainFollowsPatrolsAndStopsWhenTold()
    {
        var terrain = new GameObject("Terrain");
        terrain.transform.position = new Vector3(0, -0.5f, 0);
        // The terrain's top is at y 0: a 1-thick box centred at -0.5.
        terrain.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        var npc = Npc(Vector3.zero);
        Engine.Frame();

        npc.Walk();
        Engine.Run(1f);
        var walked = npc.transform.position;
        Assert.Equal(2, walked.magnitude, 0); // 2 units a second at walking pace
        Assert.Equal(0, walked.y, 3);

        var leader = Person(walked + new Vector3(10, 0, 0));
        npc.Follow(leader.transform);
        Engine.Run(1f);
        // The leader is 10 to the +x; a second at walking pace 2 brings the follower 2 closer.
        Near(walked + new Vector3(2, 0, 0), npc.transform.position);
        Assert.Equal(AICharacterState.Follow, npc.CurrentState);

        var here = npc.transform.position;
        var first = new GameObject("First").transform;
        first.position = here + new Vector3(0, 0, 1.5f);
        var second = new GameObject("Second").transform;
        second.position = here + new Vector3(0, 0, -20);
        npc.Patrol(new[] { first, second });
        Engine.Run(1f); // a quarter second to within 1 of the first point, then on to the second
        Assert.Equal(-2, Body(npc).velocity.z, 3);
        // Trace: 0.25 seconds at 2 gains 0.5 toward the first point at 1.5, then 0.75 seconds at
        // -2 loses 1.5, net -1, which matches -0.96 to one decimal.
        Assert.Equal(-0.96f, npc.transform.position.z - here.z, 1);

        npc.Stop();
        Engine.Run(1f);
        // After Stop, a second later the body is still.
        Near(Vector3.zero, Body(npc).velocity);
    }

    [Fact]
    public void WitnessOfATrafficCarHittingSomeoneFleesUntilFarEnough()
    {
        var terrain = new GameObject("Terrain");
        terrain.transform.position = new Vector3(0, -0.5f, 0);
        terrain.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        var car = new GameObject("Car");
        car.AddComponent<CarLife>();
        // AIController true makes this a traffic car.
        car.AddComponent<RCC_CarControllerV3>().AIController = true;
        var victim = Person(new Vector3(0, 0, 2));
        var witness = Npc(new Vector3(5, 0, 0));
        Engine.Frame();

        // Passing the car as the source is what makes the witness flee from the car.
        Life(victim).TakeDamage(10, car);
        Assert.Equal(AICharacterState.Escape, witness.CurrentState);
        Assert.Same(car.transform, witness.AttackTarget);
        Engine.Run(1f);
        // 3.8 in a second: running at 0.95 of 4.
        Assert.Equal(3.8f, (witness.transform.position - new Vector3(5, 0, 0)).magnitude, 0); // runs at 0.95

        // 40 from the car at the origin is far enough: the witness stops fleeing.
        witness.transform.position = new Vector3(40, 0, 0);
        Engine.Frame();
        Assert.Equal(AICharacterState.None, witness.CurrentState);
    }

    /// <summary>A stopped car at (0, 0, 10) with a seat, and an NPC 3 units beside it.</summary>
    static AICharacter NpcBesideACar(out RCC_CarControllerV3 controller, out SitInCarController seat)
    {
        var car = new GameObject("Car");
        car.transform.position = new Vector3(0, 0, 10);
        car.AddComponent<Rigidbody>();
        controller = car.AddComponent<RCC_CarControllerV3>();
        seat = Child(car, "Seat").AddComponent<SitInCarController>();
        return Npc(new Vector3(3, 0, 10));
    }

    [Fact]
    public void NpcPullsTheDriverOutOfAStoppedCarAndAttacksHim()
    {
        var player = Person(Vector3.zero, true);
        RCC_CarControllerV3 controller;
        SitInCarController seat;
        var npc = NpcBesideACar(out controller, out seat);
        Engine.Frame();

        player.SitInCar(seat);
        Assert.Same(seat.transform, player.transform.parent);
        // Seated, the player is parented to the seat with its collider off.
        Assert.False(player.GetComponent<Collider>().enabled);
        npc.GetOutFromCar(controller);
        Engine.Run(2.9f);
        // Pulling the driver out takes between 2.9 and 3.1 seconds.
        Assert.Same(seat, player.SitInCarController);

        Engine.Run(0.2f);
        Assert.Null(player.SitInCarController);
        Assert.Null(player.transform.parent);
        Assert.True(player.GetComponent<Collider>().enabled);
        // The player is dropped at (-2, 0, 10), 2 to the -x side of the car.
        Near(new Vector3(-2, 0, 10), player.transform.position);
        Assert.Equal(AICharacterState.Attack, npc.CurrentState);
        Assert.Same(player.transform, npc.AttackTarget);
    }

    [Fact]
    public void NpcAttackingADriverWhoLeavesTheCarHimselfAttacksHimOnFoot()
    {
        var player = Person(Vector3.zero, true);
        RCC_CarControllerV3 controller;
        SitInCarController seat;
        var npc = NpcBesideACar(out controller, out seat);
        Engine.Frame();

        player.SitInCar(seat);
        npc.Attack(player.transform);
        Engine.Frame();
        // Attacking a seated target first sends the NPC to pull him out.
        Assert.Equal(AICharacterState.GetOutFromCar, npc.CurrentState);
        // SitInCar(null) takes the player out of the car himself.
        player.SitInCar(null);
        Engine.Run(3.1f);
        Assert.Equal(AICharacterState.Attack, npc.CurrentState);
        Assert.Same(player.transform, npc.AttackTarget);
    }

    [Fact]
    public void NpcEventListenerHearsDamageUntilDestroyedAndFractionMapKeepsRelations()
    {
        var listener = new GameObject("Listener").AddComponent<NPCEventListener>();
        var player = Person(Vector3.zero, true);
        Person(new Vector3(0, 0, 1));
        Engine.Frame();

        player.Attake(1);
        Object.Destroy(listener.gameObject);
        Engine.Run(0.6f);
        player.Attake(1);
        // The first strike is heard; the listener is destroyed before the second, 0.6 seconds
        // later, so there is one log line only.
        Assert.Equal(1, Engine.Logs.Count(l => l.Contains("NPCEventListener OnNPCDamaged")));

        FractionMap.Instance.SetRelation(NPCFraction.StandartNPC, NPCFraction.StandartNPC, -3);
        // GetRelation returns the -3 just set for the pair.
        Assert.Equal(-3, FractionMap.Instance.GetRelation(NPCFraction.StandartNPC, NPCFraction.StandartNPC));
    }

    // ---- weapons ----

    [Fact]
    public void ShotgunFiresFivePelletsSpendsAShellAndTheVictimKnowsTheShooter()
    {
        var player = Person(Vector3.zero, true);
        var parameters = player.gameObject.AddComponent<CharParameters_Kostil>();
        Gun<ShotGunController>(player);
        var npc = Npc(new Vector3(0, 0, 3), 0, 1000);
        Body(npc).mass = 80;
        Engine.Frame();
        parameters.InventarPatronsShotgun = 10;

        player.AimTargetPos = npc.transform.position;
        player.Attake();
        Engine.Run(0.6f);

        // One shell spent, 10 to 9, and PatronsText shows the same count.
        Assert.Equal(9, parameters.InventarPatronsShotgun);
        Assert.Equal(9, PatronsText.patronsCount);
        // Five pellets of 30 take 150 from 1000.
        Assert.Equal(1000 - 5 * 30, Life(npc).currentHealth, 3);
        Assert.Same(player.transform, npc.AttackTarget);
    }

    [Theory]
    [InlineData(1, 150f, 12.5f)]
    [InlineData(0, 0f, 0f)]
    public void ShotgunPelletsHurtAndPushOnlyWhileShellsLast(int shells, float damage, float push)
    {
        var player = Person(Vector3.zero, true);
        var parameters = player.gameObject.AddComponent<CharParameters_Kostil>();
        Gun<ShotGunController>(player);
        var target = Person(new Vector3(0, 0, 3), false, 1000);
        Body(target).mass = 80;
        Engine.Frame();
        parameters.InventarPatronsShotgun = shells;

        player.Attake();
        Engine.Run(0.6f);

        // With one shell or none, the count ends at 0; with none, there is no damage, push or
        // blood.
        Assert.Equal(0, parameters.InventarPatronsShotgun);
        Assert.Equal(1000 - damage, Life(target).currentHealth, 3);
        Assert.Equal(push, Body(target).velocity.z, 3);
        Assert.Equal(shells > 0, GameObject.Find("Blood(Clone)") != null);
    }

    [Fact]
    public void EnemyPistolShootsTwiceASecondWhileKickHandIsOn()
    {
        var npc = Npc(Vector3.zero);
        npc.gameObject.AddComponent<UnityStandardAssets.Characters.ThirdPerson.AttackControllAI>();
        Gun<EnemyPistol>(npc);
        var player = Person(new Vector3(0, 0, 3), true, 1000);
        Body(player).mass = 1000;
        Engine.Frame();
        // Holding EnemyPistol puts the animator in MachineGunMode.
        Assert.True(npc.GetComponent<Animator>().GetBool("MachineGunMode"));

        var tpc = npc.GetComponent<GTAThirdPersonCharacter>();
        tpc.AimTargetPos = player.transform.position;
        tpc.Attake();
        Engine.Run(1.2f);
        // 1.2 seconds of fire take the player from 1000 to 900; a further second after StopAttake
        // takes nothing more.
        Assert.Equal(900, Life(player).currentHealth);

        tpc.StopAttake();
        Engine.Run(1f);
        Assert.Equal(900, Life(player).currentHealth);
    }

    [Theory]
    [InlineData(5f, true, 0.8f)]
    [InlineData(30f, false, 3.8f)]
    public void ArmedNpcShootsWithinRangeAndRunsCloserOtherwise(float distance, bool fires, float speed)
    {
        var npc = Npc(Vector3.zero);
        Gun<EnemyPistol>(npc);
        var enemy = Person(new Vector3(0, 0, distance), false, 1e6f);
        Body(enemy).mass = 1e5f;
        Engine.Frame();

        npc.Attack(enemy.transform);
        Engine.Run(2.1f);

        Assert.Equal(fires, npc.GetComponent<Animator>().GetBool("KickHand"));
        // 3.8 is the running speed, 4 * 0.95; 0.8 is the speed kept while shooting within range.
        Assert.Equal(speed, Body(npc).velocity.magnitude, 3);
    }

    // ---- moving and camera ----

    [Fact]
    public void UserControlRunsTheCharacterCameraRelativeAndShiftWalks()
    {
        var cam = new GameObject("Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Forward of Euler(20, 90, 0) is about (0.94, -0.34, 0), which flattened onto the ground
        // is +x, so Vertical 1 runs the player along +x.
        cam.transform.rotation = Quaternion.Euler(20, 90, 0);
        var player = Person(Vector3.zero, true);
        player.gameObject.AddComponent<GTAThirdPersonUserControl>();
        Engine.SetAxis("Vertical", 1);

        Engine.Run(1f);
        // 4 units in a second of running.
        Assert.Equal(4, player.transform.position.x, 3);
        Near(Vector3.right, player.transform.forward);
        Assert.Equal(1, player.GetComponent<Animator>().GetFloat("Forward"), 3);

        Engine.SetKey(KeyCode.LeftShift, true);
        Engine.Run(1f);
        // With LeftShift held the player walks 2 more; stamina goes 1 to 0.9 running, then back to
        // 0.95 walking.
        Assert.Equal(6, player.transform.position.x, 3);
        Assert.Equal(0.95f, player.staminaParam, 2);

        // A half-pace walk sideways regains stamina too.
        Engine.SetKey(KeyCode.LeftShift, false);
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", -0.5f);
        Engine.Run(1f);
        // Horizontal -0.5 is a half-pace walk: +0.05 more, 0.95 to 1.
        Assert.Equal(1f, player.staminaParam, 2);
    }

    [Theory]
    [InlineData(1f, 0.5f, 0.4f)]   // running spends 0.1 a second
    [InlineData(0.5f, 0.5f, 0.55f)] // walking gives 0.05 back
    [InlineData(0f, 0.98f, 1f)]    // up to the maximum only
    [InlineData(1f, 0.05f, 0f)]    // never below zero
    public void StaminaIsSpentRunningAndRegainedWalking(float vertical, float start, float expected)
    {
        var c = Person(Vector3.zero);
        c.staminaParam = start;
        c.gameObject.AddComponent<GTAThirdPersonUserControl>();
        Engine.SetAxis("Vertical", vertical);

        Engine.Run(1f);

        // Traces: 0.5 - 0.1 = 0.4, 0.5 + 0.05 = 0.55, 0.98 + 0.05 capped at 1, 0.05 - 0.1 floored
        // at 0.
        Assert.Equal(expected, c.staminaParam, 2);
    }

    [Theory]
    [InlineData(true, 0f, 0f, 4f)]
    [InlineData(false, 0.5f, 2f, 0f)]
    [InlineData(false, 0.2f, 0f, 0f)]
    public void AlternativeControllerMovesByTouchAndTilt(bool touch, float tilt, float vx, float vz)
    {
        var c = Person(Vector3.zero);
        c.gameObject.AddComponent<AlternativeUIController>();
        Engine.SetMouseButton(0, touch);
        Engine.SetAcceleration(new Vector3(tilt, 0, 0));

        Engine.Run(0.1f);

        // A touch (mouse button 0) runs forward at 4, a tilt of 0.5 on x moves sideways at 2, and
        // a tilt of 0.2 gives no motion.
        Near(new Vector3(vx, 0, vz), Body(c).velocity);
    }

    [Fact]
    public void CameraFindsThePlayerFollowsBehindClosesInWhileAimingAndLimitsPitch()
    {
        var rig = new GameObject("Rig");
        rig.AddComponent<Camera>();
        var follow = rig.AddComponent<CameraFollowChar>();
        var player = Person(Vector3.zero, true);
        player.gameObject.AddComponent<GTAThirdPersonUserControl>();
        var head = Child(player.gameObject, "Head");
        head.transform.localPosition = new Vector3(0, 1.6f, 0);
        var headBody = head.AddComponent<Rigidbody>();
        headBody.isKinematic = true;

        Engine.Run(4f);
        // The camera found the player's head Rigidbody as its target by itself.
        Assert.Same(headBody, follow.target);
        Assert.Equal(-2, rig.transform.position.z, 1);
        // The rig settles 2 behind and 0.5 to the right.
        Assert.Equal(0.5f, rig.transform.position.x, 2);

        new GameObject("Cross").AddComponent<TargetImage>();
        Engine.Run(4f);
        // With a TargetImage in the scene the rig closes in to z -0.6.
        Assert.Equal(-0.6f, rig.transform.position.z, 1);

        Engine.SetAxis("Mouse Y", -10);
        Engine.Run(1f);
        Assert.Equal(50, rig.transform.eulerAngles.x, 2);
        Engine.SetAxis("Mouse Y", 10);
        Engine.Run(1f);
        // Pitch is clamped: Mouse Y -10 stops at 50 degrees, +10 at 310, that is -50.
        Assert.Equal(310, rig.transform.eulerAngles.x, 2);
    }

    [Theory]
    [InlineData(-0.05f, 0f, false)] // on the ground: held, no gravity
    [InlineData(0.2f, 0.1f, false)] // sunk: nudged up
    [InlineData(-0.5f, 0f, true)]   // in the air: falls
    public void DZControllerKeepsTheBodyOnItsFeet(float groundTop, float upSpeed, bool gravity)
    {
        var ground = new GameObject("Ground");
        // The ground's top is at groundTop: a 1-thick box centred 0.5 below it.
        ground.transform.position = new Vector3(0, groundTop - 0.5f, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        var body = new GameObject("Body");
        var rb = body.AddComponent<Rigidbody>();
        rb.useGravity = false;
        body.AddComponent<Animator>();
        foreach (var x in new[] { -0.2f, 0.2f })
        {
            var foot = Child(body, "Foot");
            // Two feet at x -0.2 and 0.2, level with the body's origin.
            foot.transform.localPosition = new Vector3(x, 0, 0);
            foot.AddComponent<FootPlacementData>();
        }
        body.AddComponent<DZCharController>();

        Engine.Run(0.06f);

        Assert.Equal(upSpeed, rb.velocity.y, 3);
        Assert.Equal(gravity, rb.useGravity);
    }

    [Fact]
    public void FountainThrowsBodiesUpAndPosesAndPanelsHold()
    {
        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<BoxCollider>();
        var fountain = new GameObject("Fountain");
        fountain.transform.position = new Vector3(0, 0.5f, 0);
        fountain.AddComponent<FontanForce>();
        var npc = Person(new Vector3(0, 0.5f, 0));
        Body(npc).mass = 100;
        var pinned = Child(npc.gameObject, "Pinned");
        pinned.transform.localPosition = new Vector3(1, 2, 3);
        pinned.AddComponent<ForcedSetLocalPosition>();
        var ui = new GameObject("UI").AddComponent<OrientationAlignment>();
        ui.horizontalPanel = Child(ui.gameObject, "Horizontal");
        ui.verticalPanel = Child(ui.gameObject, "Vertical");
        Engine.SetScreen(720, 1280);

        Engine.Frame();
        Assert.Equal(0, fountain.transform.position.y, 3);
        // The fountain is moved down to y 0, and the NPC on it is given an upward speed of 10.
        Assert.Equal(10, Body(npc).velocity.y, 3);
        pinned.transform.localPosition = Vector3.zero;
        Engine.Frame();
        // ForcedSetLocalPosition puts back the (1, 2, 3) it started with after the position is
        // zeroed.
        Assert.Equal(new Vector3(1, 2, 3), pinned.transform.localPosition);
        Assert.False(ui.horizontalPanel.activeSelf);
        // 720 by 1280 is taller than wide, so the vertical panel shows and the horizontal one
        // hides.
        Assert.True(ui.verticalPanel.activeSelf);
    }
}
