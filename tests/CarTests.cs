/*
 * xUnit tests that build small scenes from bare GameObjects, advance the engine by single frames
 * or by spans of seconds, and check cars, pedestrians, waypoint placement, quests and target
 * arrows. xUnit makes a new instance for each test, so the constructor gives every test its own
 * NPCEventMaster. Static helpers build the pieces that repeat: players, car bodies, the UI
 * manager, spawn generators and meshes. Private fields and non-public methods of the game classes
 * are reached by reflection, through Set or GetMethod. Tests check a Destroy with == null, in the
 * Unity manner for destroyed objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quest.Racing;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

/// <summary>
/// Cars, pedestrians, the waypoint placer and the fire rescue quest.
/// </summary>
public class CarTests : EngineTest
{
    /// <summary>
    /// The pedestrian test reaches this instance through NPCEventMaster.Instance.
    /// </summary>
    public CarTests()
    {
        new GameObject("NPCEventMaster").AddComponent<NPCEventMaster>();
    }

    /// <summary>
    /// The position is set only after the base Child call, so the point given is in world space.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        var go = Child(parent, name);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The tag is what Camera.main looks for in Unity; the spawning and viewport tests judge
    /// visibility and distance from this position.
    /// </summary>
    static Camera MainCamera(Vector3 position)
    {
        var go = new GameObject("Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// Builds on Person with true as its second argument, as every player in these tests does, and
    /// adds the user control and CharParameters_Kostil that the car-entry and quest tests need.
    /// </summary>
    static GameObject Player(Vector3 position)
    {
        var go = Person(position, true).gameObject;
        go.AddComponent<GTAThirdPersonUserControl>();
        go.AddComponent<CharParameters_Kostil>();
        return go;
    }

    /// <summary>A car body with a seat; a parked one is a StayCar, a drivable one has the car controller.</summary>
    static void CarBody(GameObject go, bool parked)
    {
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        go.AddComponent<CarLife>();
        if (parked)
            go.AddComponent<StayCar>();
        else
            go.AddComponent<RCC_CarControllerV3>();
        // The seat sits at the car's own position, so the clone that replaces a parked car carries
        // its seat to the same place.
        Child(go, "Seat", go.transform.position).AddComponent<SitInCarController>();
    }

    static GameObject Car(Vector3 position, bool parked)
    {
        var go = new GameObject("Car");
        go.transform.position = position;
        CarBody(go, parked);
        return go;
    }

    /// <summary>
    /// The object stays inactive while its fields are filled, so anything GTAUIManager does on
    /// activation runs only after carEnterBtn and both panels are set.
    /// </summary>
    static GTAUIManager Ui()
    {
        var go = new GameObject("UI");
        go.SetActive(false);
        var ui = go.AddComponent<GTAUIManager>();
        ui.carEnterBtn = Child(go, "CarEnter", Vector3.zero).AddComponent<Button>();
        ui.charControllerPanel = Child(go, "CharPanel", Vector3.zero);
        ui.carControllerPanel = Child(go, "CarPanel", Vector3.zero);
        go.SetActive(true);
        return ui;
    }

    [Fact]
    public void TheCarButtonSwapsAParkedCarForItsDrivableCarAndTakesThePlayerOut()
    {
        var ui = Ui();
        var player = Player(Vector3.zero);
        player.AddComponent<CarDetecting>();
        var cam = new GameObject("Camera");
        // The camera is assembled inactive with RCC_Camera switched off, so it starts with the
        // follow camera in charge; entering the car should swap which one is enabled.
        cam.SetActive(false);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<CameraFollowChar>();
        follow.target = player.GetComponent<Rigidbody>();
        var carCamera = cam.AddComponent<RCC_Camera>();
        carCamera.enabled = false;
        cam.SetActive(true);
        // The parked car's ID of 1, set below, picks the second prefab, which is why the car the
        // player ends up in is named CarB(Clone).
        new GameObject("SwitchCar").AddComponent<SwitchCar>().cars = new[] { Prefab("CarA", g => CarBody(g, false)).transform, Prefab("CarB", g => CarBody(g, false)).transform };
        var parked = Car(new Vector3(2, 0, 0), true);
        parked.GetComponent<StayCar>().ID = 1;
        var enter = new GameObject("CarEnter").AddComponent<CarEnterBtn_Kostil>();
        CarLife entered = null, left = null;
        enter.OnGetInTheCar.AddListener((c, car) => entered = car);
        enter.OnGetOutTheCar.AddListener((c, car) => left = car);

        // The first frame lets CarDetecting find the parked car 2 units away and show the enter
        // button.
        Engine.Frame();
        Assert.True(ui.IsCarEnterBtnActive);
        Engine.Click(ui.carEnterBtn.gameObject);
        Engine.Frame();

        var seat = player.GetComponent<GTAThirdPersonCharacter>().SitInCarController;
        // The clone takes the parked car's place at (2, 0, 0), and the parked object itself is
        // destroyed.
        Assert.Equal("CarB(Clone)", seat.Vehicle.name);
        Assert.Equal(new Vector3(2, 0, 0), seat.Vehicle.transform.position);
        Assert.True(parked == null);
        Assert.Same(seat.Vehicle.GetComponent<CarLife>(), entered);
        Assert.Same(seat.Vehicle, carCamera.playerCar);
        Assert.True(carCamera.enabled);
        Assert.False(follow.enabled);
        Assert.True(ui.carControllerPanel.activeSelf);
        Assert.False(ui.charControllerPanel.activeSelf);

        // A second click on the same button takes the player out: the seat is cleared, the exit
        // event reports the same CarLife, and camera and panels switch back.
        Engine.Click(ui.carEnterBtn.gameObject);
        Engine.Frame();

        Assert.True(player.GetComponent<GTAThirdPersonCharacter>().SitInCarController == null);
        Assert.Same(entered, left);
        Assert.False(carCamera.enabled);
        Assert.True(follow.enabled);
        Assert.True(ui.charControllerPanel.activeSelf);
        Assert.False(ui.carControllerPanel.activeSelf);
    }

    [Theory]
    [InlineData(true, 3f, 0f, false, true)]
    [InlineData(true, 4f, 0f, false, false)]
    [InlineData(false, 3f, 0f, false, true)]
    [InlineData(false, 3f, 2f, false, false)]
    [InlineData(false, 3f, 0f, true, false)]
    public void CarDetectingOffersEntryNearAParkedCarOrAStoppedCarOutsideARace(bool parked, float distance, float speed, bool racing, bool offered)
    {
        var ui = Ui();
        new GameObject("Player").AddComponent<CarDetecting>();
        var car = Car(new Vector3(distance, 0, 0), parked);
        // The speed is along z, across the line to the player at the origin, so only the speed
        // itself differs between rows.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
        if (racing)
            car.transform.SetParent(new GameObject("Race").AddComponent<CarRacing>().transform);

        Engine.Frame();

        Assert.Equal(offered, ui.IsCarEnterBtnActive);
    }

    [Theory]
    [InlineData(8, 5f, true)]
    [InlineData(9, 5f, false)]
    [InlineData(8, 12f, false)]
    public void AICarTriggerDetectsObstaclesOnItsMaskAhead(int layer, float ahead, bool detected)
    {
        var trigger = new GameObject("Trigger").AddComponent<AICarTrigger>();
        // 1 << 8 is 256, a mask holding layer 8 alone, so the layer-9 row is not seen, while the
        // layer-8 rows differ only by distance: 5 ahead is detected, 12 is not.
        trigger.mask = 1 << 8;
        var obstacle = new GameObject("Obstacle");
        obstacle.layer = layer;
        obstacle.transform.position = new Vector3(0, 0, ahead);
        obstacle.AddComponent<BoxCollider>();

        Engine.Frame();

        Assert.Equal(detected, trigger.Detect);
    }

    [Fact]
    public void CloningAWaypointChainsTheCloneAndGetNextPicksAmongTheLinks()
    {
        var road = new GameObject("Road");
        var first = Child(road, "First", Vector3.zero).AddComponent<CarWayPoint>();
        // With no links yet, GetNext gives the point itself.
        Assert.Same(first, first.GetNext());
        // CloneWaypoint is non-public, so it is fetched by reflection and invoked with no
        // arguments.
        MethodInfo clone = typeof(CarWayPoint).GetMethod("CloneWaypoint", BindingFlags.Instance | BindingFlags.NonPublic);

        clone.Invoke(first, null);
        // Each clone becomes the single link of the point it came from, so two calls build first
        // to second to third.
        var second = Assert.Single(first.list_otm);
        clone.Invoke(second, null);
        var third = Assert.Single(second.list_otm);

        Assert.Empty(third.list_otm);
        // The clone shares its source's parent, Road, and is named Waypoint.
        Assert.Same(road.transform, third.transform.parent);
        Assert.Equal("Waypoint", third.name);
        first.list_otm.Add(third);
        // first now links to second and, by hand, to third; thirty calls make it near certain that
        // a random choice between the two shows both.
        var picked = new HashSet<CarWayPoint>(Enumerable.Range(0, 30).Select(i => first.GetNext()));
        Assert.True(picked.SetEquals(new[] { second, third }));
    }

    static EmptyCarsGenerator ParkedCars(int limit, string[] prefabs, params Vector3[] places)
    {
        var gen = new GameObject("ParkedCars").AddComponent<EmptyCarsGenerator>();
        gen.enableOnStart = true;
        gen.limit = limit;
        // Prefabs get CarBody with parked true, so whatever spawns carries StayCar and can be
        // found by that type.
        gen.prefabs = prefabs.Select(n => Prefab(n, g => CarBody(g, true)).transform).ToArray();
        foreach (var p in places)
            Child(gen.gameObject, "Place", p);
        return gen;
    }

    [Fact]
    public void ParkedCarsSpawnAtHiddenFreePlacesWithTheirPrefabIds()
    {
        MainCamera(Vector3.zero);
        var spawned = new List<CarLife>();
        new GameObject("Traffic").AddComponent<TrafficEventMaster>().OnCarSpawned += spawned.Add;
        // Two places behind the camera, one in plain sight, one too far.
        ParkedCars(5, new[] { "CarA", "CarB" }, new Vector3(0, 0, -20), new Vector3(20, 0, -20), new Vector3(0, 0, 20), new Vector3(0, 0, -150));

        // One second of simulated time for the generator to fill its places.
        Engine.Run(1f);

        var cars = Object.FindObjectsOfType<StayCar>();
        Assert.Equal(new[] { 0f, 20f }, cars.Select(c => c.transform.position.x).OrderBy(x => x));
        Assert.All(cars, c => Assert.Equal(-20f, c.transform.position.z));
        // The ID follows the prefab's index in the array: CarA gets 0, CarB gets 1.
        Assert.All(cars, c => Assert.Equal(c.name.StartsWith("CarB") ? 1 : 0, c.ID));
        Assert.Equal(2, spawned.Count);
        // Each parked car found was also announced through TrafficEventMaster.OnCarSpawned.
        Assert.All(cars, c => Assert.Contains(c.GetComponent<CarLife>(), spawned));
    }

    [Fact]
    public void FarParkedCarsAreHiddenAndReusedUntilGeneratingStops()
    {
        var cam = MainCamera(Vector3.zero);
        new GameObject("Traffic").AddComponent<TrafficEventMaster>();
        var gen = ParkedCars(1, new[] { "CarA" }, new Vector3(0, 0, -20));
        Engine.Run(1f);
        var car = Assert.Single(Object.FindObjectsOfType<StayCar>());

        // 200 away, the car is hidden (inactive) rather than destroyed.
        cam.transform.position = new Vector3(0, 0, 200);
        Engine.Run(1f);
        Assert.True(car != null);
        Assert.False(car.gameObject.activeSelf);

        cam.transform.position = Vector3.zero;
        Engine.Run(1f);
        // Back in range, the same instance is found again instead of a new spawn.
        Assert.Same(car, Assert.Single(Object.FindObjectsOfType<StayCar>()));

        // After StopGenerate, destroying the car leaves the scene with no StayCar: nothing
        // replaces it.
        gen.StopGenerate();
        Object.Destroy(car.gameObject);
        Engine.Run(1f);
        Assert.Empty(Object.FindObjectsOfType<StayCar>());
    }

    static FootPassangersGenerator Walkers(params Vector3[] points)
    {
        var gen = new GameObject("Walkers").AddComponent<FootPassangersGenerator>();
        gen.enableOnStart = true;
        // Every pedestrian test uses a limit of 1.
        gen.limit = 1;
        foreach (var p in points)
            Child(gen.gameObject, "Point", p);
        return gen;
    }

    [Fact]
    public void PedestriansFromTheNpcAssetSpawnAtHiddenPointsAndFarOnesAreRemoved()
    {
        var cam = MainCamera(Vector3.zero);
        var spawned = new List<CharLife>();
        NPCEventMaster.Instance.OnNPCSpawned += spawned.Add;
        var gen = Walkers(new Vector3(0, 0, -10));

        // A single frame is enough for the point at z -10, behind the camera, to get a pedestrian.
        Engine.Frame();
        var npc = Assert.Single(spawned);
        // The pedestrian lands within 0.5 of the point, not necessarily on it.
        Assert.True(Vector3.Distance(new Vector3(0, 0, -10), npc.transform.position) < 0.5f);
        Assert.NotNull(npc.GetComponent<AICharacter>());
        Engine.Frame();
        // Health is read one frame after the spawn.
        Assert.Equal(100f, npc.CurrentHealth);

        cam.transform.position = new Vector3(0, 0, 100); // 110 away: beyond spawning, within destroyDistance 120
        Engine.Run(1f);
        Assert.True(npc != null);

        // At 500 the camera is 510 from the point, past destroyDistance 120, so the pedestrian is
        // destroyed.
        cam.transform.position = new Vector3(0, 0, 500);
        Engine.Run(1f);
        Assert.True(npc == null);
        gen.StopGenerate();
        // With generation stopped, bringing the camera back spawns nobody: the list still holds
        // only the first pedestrian.
        cam.transform.position = Vector3.zero;
        Engine.Run(1f);
        Assert.Single(spawned);
    }

    [Theory]
    [InlineData(10f, "", false)]
    [InlineData(10f, "wall", true)]
    [InlineData(60f, "", true)]
    [InlineData(-10f, "car", false)]
    public void APedestrianPointMustBeHiddenOrFarAndFree(float z, string blocker, bool spawns)
    {
        MainCamera(Vector3.zero);
        // The object is created in every row; it gets a collider or a car controller only in the
        // wall and car rows.
        var thing = new GameObject(blocker);
        if (blocker == "wall")
        {
            thing.transform.position = new Vector3(0, 0, 5);
            thing.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        }
        if (blocker == "car")
        {
            thing.transform.position = new Vector3(3, 0, z);
            thing.AddComponent<RCC_CarControllerV3>();
        }
        Walkers(new Vector3(0, 0, z));

        Engine.Run(0.5f);

        Assert.Equal(spawns ? 1 : 0, Object.FindObjectsOfType<AICharacter>().Length);
    }

    [Theory]
    [InlineData(0f, 0f, 10f, true)]
    [InlineData(0f, 0f, -10f, false)]
    [InlineData(30f, 0f, 10f, false)]
    public void TransformInViewportNeedsAPointOnScreenInFront(float x, float y, float z, bool expected)
    {
        var cam = MainCamera(Vector3.zero);
        var point = new GameObject("Point").transform;
        point.position = new Vector3(x, y, z);
        Assert.Equal(expected, GTAUtility.TransformInViewport(point, cam));
    }

    [Theory]
    [InlineData(5f, true)]
    [InlineData(5.1f, false)]
    public void CheckSpaceIsFreeTellsWhetherATransformIsWithinTheRadius(float distance, bool expected)
    {
        var other = new GameObject("Other").transform;
        other.position = new Vector3(distance, 0, 0);
        Assert.Equal(expected, GTAUtility.CheckSpaceIsFree(Vector3.zero, 5f, new List<Transform> { other }));
        Assert.False(GTAUtility.CheckSpaceIsFree(Vector3.zero, 5f, new List<Transform>()));
    }

    static GameObject MeshObject(string name, params Vector3[] corners)
    {
        var mesh = new Mesh();
        mesh.vertices = corners;
        // The triangles index the corners in order, so every three corners form one triangle; with
        // no corners the mesh is empty.
        mesh.triangles = Enumerable.Range(0, corners.Length).ToArray();
        var go = new GameObject(name);
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        return go;
    }

    // A sidewalk triangle whose long side (about 16) has its middle at (x + 8, 0, 30.5).
    static Vector3[] Walk(float x) => new[] { new Vector3(x, 0, 30), new Vector3(x + 16, 0, 30), new Vector3(x, 0, 31) };

    // A sidewalk triangle whose long side (about 30) has its middle at (x + 15, 0, 60.5).
    static Vector3[] Lot(float x) => new[] { new Vector3(x, 0, 60), new Vector3(x + 30, 0, 60), new Vector3(x, 0, 61) };

    static GameObject Mark<T>(string name) where T : Component =>
        Prefab(name, g => { g.layer = 4; g.AddComponent<T>(); g.AddComponent<BoxCollider>(); });

    static void PlaceSpawnPoints(GameObject roads, GameObject sidewalks)
    {
        // Fills the placer's private fields by name, gives each container a fresh object named
        // after its field, so GameObject.Find can fetch it, then runs the non-public
        // PlaceSpawnPoints by reflection.
        var placer = new GameObject("Placer").AddComponent<WaypointPlacer>();
        Set(placer, "_trafficWayPointPrefab", Mark<CarWayPoint>("Waypoint"));
        Set(placer, "_carSpawnPlacePrefab", Mark<CarSpawnPlace>("CarPlace"));
        Set(placer, "_footpassangerSpawnPlacePrefab", Mark<Peshehod_mark>("WalkerPlace"));
        foreach (var f in new[] { "_waypointsContainer", "_carPlacesContainer", "_footpassangerSpawnPointsContainer" })
            Set(placer, f, new GameObject(f));
        Set(placer, "_roads", roads);
        Set(placer, "_sideWalks", sidewalks);
        typeof(WaypointPlacer).GetMethod("PlaceSpawnPoints", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(placer, null);
    }

    [Fact]
    public void PlaceSpawnPointsGivesLinkedMarkedWaypointsAndThinnedSpawnPoints()
    {
        // A road piece 20 long and 14 wide, as two triangles.
        var roads = MeshObject("Roads", new Vector3(0, 0, 0), new Vector3(20, 0, 0), new Vector3(20, 0, 14),
            new Vector3(0, 0, 0), new Vector3(20, 0, 14), new Vector3(0, 0, 14));
        // The walk triangles have their long-side middles at x 8, 18 and 58, the lots at x 15, 35
        // and 115.
        var sidewalks = MeshObject("Sidewalks", Walk(0).Concat(Walk(10)).Concat(Walk(50)).Concat(Lot(0)).Concat(Lot(20)).Concat(Lot(100)).ToArray());

        PlaceSpawnPoints(roads, sidewalks);

        // Within 20 of the walker place at 8, the one at 18 goes; within 40 of the car place at 15, the one at 35.
        var walkers = Object.FindObjectsOfType<Peshehod_mark>();
        Assert.Equal(new[] { 8f, 58f }, walkers.Select(w => w.transform.position.x).OrderBy(x => x));
        Assert.All(walkers, w => Assert.True(w.GetComponent<Collider>() == null));
        // The car places survive only as the container's two children, the lots at 15 and 115 with
        // the one at 35 thinned; none keeps a CarSpawnPlace component.
        Assert.Empty(Object.FindObjectsOfType<CarSpawnPlace>());
        Assert.Equal(2, GameObject.Find("_carPlacesContainer").transform.childCount);
        Assert.Contains("The number of carSpawnPlaces is 2", Engine.Logs);

        // One waypoint per lane at each end; the lanes run opposite ways and turn at the ends.
        var points = Object.FindObjectsOfType<CarWayPoint>();
        Assert.Equal(4, points.Length);
        // Finds the one point within 0.1 of x on the chosen side of z 7, the middle line of the
        // 14-wide road.
        CarWayPoint At(float x, bool upperLane) => points.Single(p => Mathf.Abs(p.transform.position.x - x) < 0.1f && p.transform.position.z > 7 == upperLane);
        CarWayPoint upper0 = At(0, true), upper20 = At(20, true), down0 = At(0, false), down20 = At(20, false);
        Assert.All(new[] { upper0, upper20 }, p => Assert.Equal(CarWayPoint.Mark.upper, p.mark));
        Assert.All(new[] { down0, down20 }, p => Assert.Equal(CarWayPoint.Mark.down, p.mark));
        // The single links run upper 20 to upper 0 to down 0 to down 20 and back to upper 20: one
        // loop, with the upper lane heading toward x 0 and the lower lane back toward x 20.
        Assert.Same(upper0, Assert.Single(upper20.list_otm));
        Assert.Same(down0, Assert.Single(upper0.list_otm));
        Assert.Same(down20, Assert.Single(down0.list_otm));
        Assert.Same(upper20, Assert.Single(down20.list_otm));
        Assert.All(points, p => Assert.True(p.GetComponent<Collider>() == null));
    }

    [Fact]
    public void PassThroughWaypointsOfAStraightRoadAreReducedAway()
    {
        // Three road pieces in a row, 60 long: waypoints at x 0, 20, 40 and 60 in each lane.
        var corners = Enumerable.Range(0, 3).SelectMany(i => new[] { new Vector3(20 * i, 0, 0), new Vector3(20 * i + 20, 0, 0),
            new Vector3(20 * i + 20, 0, 14), new Vector3(20 * i, 0, 0), new Vector3(20 * i + 20, 0, 14), new Vector3(20 * i, 0, 14) });

        // The empty sidewalk mesh keeps walker places out of this test.
        PlaceSpawnPoints(MeshObject("Roads", corners.ToArray()), MeshObject("Sidewalks"));

        var points = Object.FindObjectsOfType<CarWayPoint>();
        // The pass-through points at x 40 go in both lanes.
        Assert.Equal(6, points.Length);
        Assert.DoesNotContain(points, p => Mathf.Abs(p.transform.position.x - 40) < 0.1f);
        // What is left still runs round the road: every point links on, and following the links visits them all.
        var seen = new HashSet<CarWayPoint>();
        // The loop stops on the first revisit, when HashSet.Add returns false; Assert.Single fails
        // on a point with no link or with more than one.
        for (var p = points[0]; seen.Add(p); p = Assert.Single(p.list_otm))
            Assert.NotNull(p);
        // Reaching all six before a repeat shows a single cycle through every point.
        Assert.Equal(points.Length, seen.Count);
    }

    [Theory]
    [InlineData(16, 1)]
    [InlineData(0, 0)]
    public void OnlyLayer16CollidersAboveASidewalkLetItsSpawnPointThrough(int layer, int expected)
    {
        var roof = new GameObject("Roof");
        roof.layer = layer;
        // (8, 5, 30.5) is straight above the middle of Walk(0)'s long side, where its walker place
        // would go.
        roof.transform.position = new Vector3(8, 5, 30.5f);
        roof.AddComponent<BoxCollider>();

        PlaceSpawnPoints(MeshObject("Roads"), MeshObject("Sidewalks", Walk(0)));

        Assert.Equal(expected, Object.FindObjectsOfType<Peshehod_mark>().Length);
        // The check leaves the roof itself active.
        Assert.True(roof.activeSelf);
    }

    [Fact]
    public void RescuedNpcsFollowThePlayerAndCompleteTheFireQuestAtTheSafePoint()
    {
        // The player starts 30 back, away from the start trigger at the origin.
        var player = Player(new Vector3(0, 0, -30));
        var quest = new GameObject("FireQuest").AddComponent<BaseQuest>();
        var safe = Child(quest.gameObject, "SafePoint", new Vector3(20, 0, 0));
        safe.AddComponent<BoxCollider>().isTrigger = true;
        var helper = safe.AddComponent<FireQuestHelper>();
        helper.markEndPoint = safe.AddComponent<IndicateObjOnMap>();
        Child(quest.gameObject, "Marker", new Vector3(0, 0, 5)).AddComponent<CapsuleCollider>();
        var startPoint = Child(quest.gameObject, "Start", Vector3.zero);
        startPoint.AddComponent<BoxCollider>().isTrigger = true;
        var start = startPoint.AddComponent<FireStartPoint>();
        start.fireQuestHelper = helper;
        helper.markBasePoint = startPoint.AddComponent<IndicateObjOnMap>();
        var safeMark = Child(quest.gameObject, "SafeMark", new Vector3(20, 0, 0));
        // _safePoint is private on FireStartPoint; the mark starts hidden and shows once the
        // rescue begins.
        Set(start, "_safePoint", safeMark);
        var results = new List<bool>();
        GTAQuestSystem.OnQuestCompleted += results.Add;

        // With the player 30 away, the first frame starts nothing.
        Engine.Frame();
        Assert.Null(Object.FindObjectOfType<FollowToPlayerNPC>());
        Assert.False(safeMark.activeSelf);

        // Moving the player onto the start trigger spawns the NPC to rescue with a map mark, hides
        // the start point and its mark, shows the safe mark and points the arrow at the NPC.
        player.transform.position = Vector3.zero;
        Engine.Frame();
        var npc = Object.FindObjectOfType<FollowToPlayerNPC>();
        Assert.NotNull(npc.GetComponent<IndicateObjOnMap>());
        Assert.False(startPoint.activeSelf);
        Assert.True(safeMark.activeSelf);
        Assert.False(helper.markBasePoint.enabled);
        var arrow = Object.FindObjectOfType<ArrowAnimation>();
        Assert.Same(npc.transform, arrow.targetGoal);

        // Three seconds on, the NPC is in its FOLLOW stage within 4 of the player, and the end
        // point shows on the map.
        Engine.Run(3f);
        Assert.Equal(FollowToPlayerNPC.STAGE.FOLLOW, npc.stageNPC);
        Assert.True(helper.markEndPoint.enabled);
        Assert.True(Vector3.Distance(npc.transform.position, player.transform.position) < 4f);

        // Putting the NPC on the safe trigger; two frames pass before the checks.
        npc.transform.position = new Vector3(20, 0, 0);
        Engine.Frame();
        Engine.Frame();
        // OnQuestCompleted fired once, with success true, and the NPC, helper and arrow are
        // destroyed.
        Assert.Equal(new List<bool> { true }, results);
        Assert.True(npc == null);
        Assert.True(helper == null);
        Assert.True(arrow == null);
        // The quest system still names this quest as current after completion.
        Assert.Same(quest, GTAQuestSystem.inst.CurrentQuest);
    }

    [Fact]
    public void ADeathFailsTheCurrentQuestOnceAndTheCompletionRemovesTheQuestObjects()
    {
        var quest = new GameObject("Quest").AddComponent<BaseQuest>();
        var results = new List<bool>();
        GTAQuestSystem.OnQuestCompleted += results.Add;
        var victim = new GameObject("Victim");
        var life = victim.AddComponent<CharLife>();
        life.MaxHealth = 10;
        var mark = victim.AddComponent<IndicateObjOnMap>();
        victim.AddComponent<IsDieThenQuestFail>();
        var other = new GameObject("QuestProp");
        other.AddComponent<IsQuestCompleteThenDestroyGO>();
        Engine.Frame();

        // 20 damage against MaxHealth 10 kills the victim.
        life.TakeDamage(20);
        Engine.Frame();
        Engine.Frame();

        // The death fails the quest once, hides the victim's map mark, removes IsDieThenQuestFail
        // and destroys the QuestProp.
        Assert.Equal(new List<bool> { false }, results);
        Assert.False(mark.enabled);
        Assert.True(victim.GetComponent<IsDieThenQuestFail>() == null);
        Assert.True(other == null);
        quest.Completed(true);
        // A later success report adds nothing: results keeps the one false.
        Assert.Single(results);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void CompleteBaseQuestCompletesTheSceneQuestWhenThereIsOne(bool hasQuest, bool success)
    {
        if (hasQuest)
            new GameObject("Quest").AddComponent<BaseQuest>();
        var results = new List<bool>();
        GTAQuestSystem.OnQuestCompleted += results.Add;

        new GameObject("Button").AddComponent<CompleteBaseQuest>().Complete(success);

        // With no BaseQuest in the scene, Complete raises no event.
        Assert.Equal(hasQuest ? new List<bool> { success } : new List<bool>(), results);
    }

    [Fact]
    public void ArrowsHangOverTheirTargetsHideWithThemAndGoWithThem()
    {
        var npc = new GameObject("Npc");
        npc.transform.position = new Vector3(1, 0, 2);
        npc.AddComponent<TargetArrowNPC>();
        var car = new GameObject("Car");
        car.transform.position = new Vector3(10, 0, 0);
        car.AddComponent<TargetArrowCar>();
        Engine.Frame();
        Engine.Frame();

        var arrows = Object.FindObjectsOfType<ArrowAnimation>();
        var overNpc = arrows.Single(a => a.targetGoal == npc.transform);
        var overCar = arrows.Single(a => a.targetGoal == car.transform);
        // The NPC's arrow sits height units straight above its target.
        Assert.Equal(npc.transform.position + Vector3.up * overNpc.height, overNpc.transform.position);
        // The arrow's first child is already off y 0 after two frames.
        Assert.NotEqual(0f, overNpc.transform.GetChild(0).localPosition.y);
        Assert.Equal(Color.green, overNpc.GetComponentInChildren<MeshRenderer>().material.color);
        // TargetArrowCar is gone from the car after two frames, while the car's arrow remains.
        Assert.True(car.GetComponent<TargetArrowCar>() == null);

        // Hiding the target turns off the arrow's renderer; destroying the targets then destroys
        // both arrows.
        npc.SetActive(false);
        Engine.Frame();
        Assert.False(overNpc.GetComponentInChildren<MeshRenderer>().enabled);
        Object.Destroy(npc);
        Object.Destroy(car);
        Engine.Frame();
        Engine.Frame();
        Assert.True(overNpc == null);
        Assert.True(overCar == null);
    }
}
