/*
 * Builds a traffic and spawn layout in the scene from the triangles of a road mesh and a sidewalk
 * mesh, run by hand from the component's context menu. PlaceSpawnPoints hides every active
 * collider object on layer 16, places and thins car and pedestrian spawn points on the sidewalks,
 * then places road waypoints, marks each by the side of its partner, links them one-way and thins
 * the chains. Each stage locates placed objects through physics queries on layer 4 (MarkWaypoints
 * counts the waypoint itself among the hits), so the placed prefabs are expected to carry
 * colliders on that layer. For the same reason the order of placing, hiding, thinning and
 * stripping colliders matters. Colliders are stripped from every survivor at the end of its stage.
 */
using UnityEngine;


using System.Collections.Generic;

using System.Linq;
public class WaypointPlacer : MonoBehaviour {
    [SerializeField]
    private GameObject _trafficWayPointPrefab;
    [SerializeField]
    private GameObject _carSpawnPlacePrefab;
    [SerializeField]
    private GameObject _footpassangerSpawnPlacePrefab;

    [SerializeField]
    private GameObject _waypointsContainer;
    [SerializeField]
    private GameObject _carPlacesContainer;
    [SerializeField]
    private GameObject _footpassangerSpawnPointsContainer;



    [SerializeField]
    private GameObject _roads;
    [SerializeField]
    private GameObject _sideWalks;

    private Mesh _roadsMesh;
    private Mesh _sidewalksMesh;

    /// <summary>
    /// World-space triangles of the road mesh, rebuilt on each PlaceWaypoints call.
    /// </summary>
    private Triangle[] _meshTriangles;
    private Triangle[] _sidewalksMeshTriangles;


    /// <summary>
    /// Every road waypoint placed in the current run; entries destroyed by ReductWayPoints stay in
    /// the list and then compare equal to null.
    /// </summary>
    private List<GameObject> _waypointList = new List<GameObject>();

    private List<GameObject> _carSpawnPlacesList = new List<GameObject>();

    private List<GameObject> _footpassangersSpawnPointsList = new List<GameObject>();

    /// <summary>
    /// Number of ReductWayPoints passes; each pass can shorten a chain further.
    /// </summary>
    [SerializeField]
    private int _waypointsReductionScale = 6;

    /// <summary>
    /// Geometry thresholds: road triangles need a shortest side over _roadWidth - 1 and a longest
    /// side over _roadLength + 1, and _roadLength also sets link ray length and the straight-link
    /// thinning limit.
    /// </summary>
    [SerializeField]
    private float _roadWidth = 14.6f;
    [SerializeField]
    private float _roadLength = 20f;

    /// <summary>
    /// Overlap-sphere radius used when thinning pedestrian points; _carPlacesReductionScale does
    /// the same for car places.
    /// </summary>
    [SerializeField]
    private float _footpassangerSpawnPointsReductionScale = 20;
    [SerializeField]
    private float _carPlacesReductionScale = 40;



    /// <summary>
    /// Hidden objects are not hit by the unmasked sidewalk raycasts, so layer-16 geometry cannot
    /// block spawn points. FindObjectsOfType returns only active objects, and those same objects
    /// are reactivated at the end.
    /// </summary>
    [ContextMenu("PlaceSpawnPoints")]
    private void PlaceSpawnPoints() {
        Collider[] colliders = (Collider[])FindObjectsOfType(typeof(Collider));
        List<GameObject> listToActivate = new List<GameObject>();

        foreach (Collider col in colliders) {
            if(col.gameObject.layer == 16) {
                listToActivate.Add(col.gameObject);
            }
        }
        SetActiveGameObjects(listToActivate, false);
        // Spawn points go first; their colliders are stripped before waypoints are placed, so they
        // cannot block or be counted by the layer-4 waypoint queries.
        PlaceFootPassangerAndCarSpawnPoints();
        PlaceWaypoints();
        // These counts cover every such component in the scene, not only the ones placed in this
        // run.
        Debug.Log(string.Format("The number of footpassangerSpawnPoints is {0}", FindObjectsOfType<Peshehod_mark>().Length));
        Debug.Log(string.Format("The number of carSpawnPlaces is {0}", FindObjectsOfType<CarSpawnPlace>().Length));
        Debug.Log(string.Format("The number of waypoints is {0}", FindObjectsOfType<CarWayPoint>().Length));

        // Only the CarSpawnPlace component is removed here; the car spawn GameObjects stay in the
        // scene. The null check skips places destroyed during thinning.
        foreach (GameObject carSpawnPlaceObj in _carSpawnPlacesList) {
            if (carSpawnPlaceObj != null) {
                DestroyImmediate(carSpawnPlaceObj.GetComponent<CarSpawnPlace>());
            }
        }
        SetActiveGameObjects(listToActivate, true);
    }

    private void SetActiveGameObjects(List<GameObject> listToActivate, bool activate) {
        foreach (GameObject obj in listToActivate) {
            obj.SetActive(activate);
        }
    }

    /// <summary>
    /// TransformVector applies rotation and scale, and adding the position turns each mesh vertex
    /// into a world point; every three indices form one triangle.
    /// </summary>
    private void PlaceWaypoints() {
        _roadsMesh = _roads.GetComponent<MeshFilter>().sharedMesh;
        _meshTriangles = new Triangle[_roadsMesh.triangles.Length / 3];
        for (int i = 0; i < _roadsMesh.triangles.Length / 3; i++) {
            _meshTriangles[i] = new Triangle(_roads.transform.TransformVector(_roadsMesh.vertices[_roadsMesh.triangles[i * 3]]) + _roads.transform.position,
                                            _roads.transform.TransformVector(_roadsMesh.vertices[_roadsMesh.triangles[i * 3 + 1]]) + _roads.transform.position,
                                            _roads.transform.TransformVector(_roadsMesh.vertices[_roadsMesh.triangles[i * 3 + 2]]) + _roads.transform.position);
        }

        _waypointList = new List<GameObject>();
        foreach (Triangle triangle in _meshTriangles) {
            // Keeps only large road triangles. With defaults the shortest side must exceed 13.6
            // and the longest 21, so sides of 14.6, 20 and about 24.8 pass.
            if (triangle.MinSide.sideLength > _roadWidth - 1f && triangle.MaxSide.sideLength > _roadLength + 1f) {

                // Two spots lie on the shortest side at 0.8/3 and 2.2/3 of its length, about 3.9
                // and 10.7 units along a 14.6 side. Because 0.8 + 2.2 = 3, a neighbour triangle
                // walking the shared side from the other end lands on the same two spots, and the
                // downward layer-4 ray then finds the waypoint already placed there and skips it.
                if (!Physics.Raycast(triangle.MinSide.firstPoint + (triangle.MinSide.secondPoint - triangle.MinSide.firstPoint) * 0.8f / 3 + Vector3.up * 50, Vector3.down, 100, 1 << 4)) {
                    // The waypoint is lifted by half of the prefab's x scale above the road
                    // surface.
                    GameObject wayPointObj = Instantiate(_trafficWayPointPrefab, triangle.MinSide.firstPoint + (triangle.MinSide.secondPoint - triangle.MinSide.firstPoint) * 0.8f / 3 + 0.5f * Vector3.up * _trafficWayPointPrefab.transform.lossyScale.x, Quaternion.identity);
                    wayPointObj.transform.SetParent(_waypointsContainer.transform);
                    wayPointObj.name = string.Format("trafficWayPoint{0}", wayPointObj.transform.localPosition);
                    _waypointList.Add(wayPointObj);
                }
                if (!Physics.Raycast(triangle.MinSide.firstPoint + (triangle.MinSide.secondPoint - triangle.MinSide.firstPoint) * 2.2f / 3 + Vector3.up * 50, Vector3.down, 100, 1 << 4)) {
                    GameObject wayPointObj1 = Instantiate(_trafficWayPointPrefab, triangle.MinSide.firstPoint + (triangle.MinSide.secondPoint - triangle.MinSide.firstPoint) * 2.2f / 3 + 0.5f * Vector3.up * _trafficWayPointPrefab.transform.lossyScale.x, Quaternion.identity);
                    wayPointObj1.transform.SetParent(_waypointsContainer.transform);
                    wayPointObj1.name = string.Format("trafficWayPoint{0}", wayPointObj1.transform.localPosition);
                    _waypointList.Add(wayPointObj1);
                }
            }
        }

        // Order matters: links depend on marks, thinning depends on links, and every step queries
        // waypoint colliders, so they are removed last.
        MarkWaypoints();

        LinkWaypoints();

        for (int i = 0; i<_waypointsReductionScale; i++) {
            ReductWayPoints();
        }
        RemoveColliders(_waypointList);
    }

    /// <summary>
    /// The sphere radius equals the spacing of a pair on one side (1.4/3 of the road width, about
    /// 6.81 by default) minus half the prefab width. Exactly two hits means the waypoint itself
    /// plus its partner; any other count is only logged and leaves the mark unchanged.
    /// </summary>
    private void MarkWaypoints() {
        foreach (GameObject waypoint in _waypointList) {
            Collider[] nearestPointList = Physics.OverlapSphere(waypoint.transform.position, (_roadWidth * 1.4f / 3 - 0.5f * _trafficWayPointPrefab.transform.lossyScale.x), 1 << 4);
            if (nearestPointList.Length == 2) {
                GameObject otherWaypoint = (!nearestPointList[0].gameObject.Equals(waypoint)) ? nearestPointList[0].gameObject : nearestPointList[1].gameObject;
                // Higher z becomes upper and higher x becomes right. Since MarkWaypoint keeps the
                // first mark given, a waypoint keeps the mark from whichever pair set it first,
                // and upper/down is applied before right/left for the same pair.
                if (waypoint.transform.position.z > otherWaypoint.transform.position.z) {
                    MarkWaypoint(waypoint, CarWayPoint.Mark.upper);
                    MarkWaypoint(otherWaypoint, CarWayPoint.Mark.down);
                }
                if (waypoint.transform.position.x > otherWaypoint.transform.position.x) {
                    MarkWaypoint(waypoint, CarWayPoint.Mark.right);
                    MarkWaypoint(otherWaypoint, CarWayPoint.Mark.left);
                }
            } else {
                Debug.Log(string.Format("false, {0} nearest colliders in position {1}", nearestPointList.Length, waypoint.transform.localPosition));
            }
        }
    }

    /// <summary>
    /// A mark is written only while it is still none unless rewriteMarks is set; every call here
    /// uses the default.
    /// </summary>
    private void MarkWaypoint(GameObject waypoint, CarWayPoint.Mark mark, bool rewriteMarks = false) {
        if(waypoint.GetComponent<CarWayPoint>().mark == CarWayPoint.Mark.none || rewriteMarks) {
            waypoint.GetComponent<CarWayPoint>().mark = mark;
        }
    }

    /// <summary>
    /// Each mark casts two diagonal rays and one straight ray of _roadLength * 5/4 (25 by default)
    /// on layer 4 and links to the first waypoint hit; upper links lean toward -x, down toward +x,
    /// left toward -z and right toward +z. A ray starts inside the waypoint's own collider, which
    /// Unity raycasts do not report, so a waypoint never links to itself.
    /// </summary>
    private void LinkWaypoints() {

        foreach (GameObject waypoint in _waypointList) {
            CarWayPoint.Mark mark = waypoint.GetComponent<CarWayPoint>().mark;
            switch (mark) {
                case CarWayPoint.Mark.upper:
                    // The same hit is reused for every ray of this mark; a missed ray leaves it
                    // without a collider, which the null checks rely on.
                    RaycastHit hit = new RaycastHit();
                    Physics.Raycast(waypoint.transform.position, new Vector3(-1, 0, 1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider1 = hit.collider;
                    if (linkedWaypointCollider1 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider1.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, new Vector3(-1, 0, -1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider2 = hit.collider;
                    if (linkedWaypointCollider2 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider2.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, Vector3.left, out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider3 = hit.collider;
                    if (linkedWaypointCollider3 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider3.gameObject);
                    } else if (waypoint.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(waypoint.transform.position, Vector3.back, out hit, _roadLength * 5 / 4, 1 << 4);
                        Collider linkedWaypointCollider = hit.collider;
                        if (linkedWaypointCollider != null) {
                            LinkTwoWaypoints(waypoint, linkedWaypointCollider.gameObject);
                        }
                    }
                    break;
                case CarWayPoint.Mark.down:
                    hit = new RaycastHit();
                    Physics.Raycast(waypoint.transform.position, new Vector3(1, 0, 1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider4 = hit.collider;
                    if (linkedWaypointCollider4 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider4.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, new Vector3(1, 0, -1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider5 = hit.collider;
                    if (linkedWaypointCollider5 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider5.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, Vector3.right, out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider6 = hit.collider;
                    if (linkedWaypointCollider6 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider6.gameObject);
                    } else if (waypoint.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(waypoint.transform.position, Vector3.forward, out hit, _roadLength * 5 / 4, 1 << 4);
                        Collider linkedWaypointCollider = hit.collider;

                        if (linkedWaypointCollider != null) {
                            LinkTwoWaypoints(waypoint, linkedWaypointCollider.gameObject);
                        }
                    }
                    break;
                case CarWayPoint.Mark.left:
                    hit = new RaycastHit();
                    Physics.Raycast(waypoint.transform.position, new Vector3(-1, 0, -1), out hit, _roadLength * 5/4, 1 << 4);
                    Collider linkedWaypointCollider7 = hit.collider;
                    if (linkedWaypointCollider7 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider7.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, new Vector3(1, 0, -1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider8 = hit.collider;
                    if (linkedWaypointCollider8 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider8.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, Vector3.back, out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider9 = hit.collider;
                    if (linkedWaypointCollider9 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider9.gameObject);
                    } else if (waypoint.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(waypoint.transform.position, Vector3.right, out hit, _roadLength * 5 / 4, 1 << 4);
                        Collider linkedWaypointCollider = hit.collider;
                        if (linkedWaypointCollider != null) {
                            LinkTwoWaypoints(waypoint, linkedWaypointCollider.gameObject);
                        }
                    }
                    break;
                case CarWayPoint.Mark.right:
                    hit = new RaycastHit();
                    Physics.Raycast(waypoint.transform.position, new Vector3(-1, 0, 1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider10 = hit.collider;
                    if (linkedWaypointCollider10 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider10.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, new Vector3(1, 0, 1), out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider11 = hit.collider;
                    if (linkedWaypointCollider11 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider11.gameObject);
                    }
                    Physics.Raycast(waypoint.transform.position, Vector3.forward, out hit, _roadLength * 5 / 4, 1 << 4);
                    Collider linkedWaypointCollider12 = hit.collider;
                    if (linkedWaypointCollider12 != null) {
                        LinkTwoWaypoints(waypoint, linkedWaypointCollider12.gameObject);
                    } else if (waypoint.GetComponent<CarWayPoint>().list_otm.Count == 0) {
                        Physics.Raycast(waypoint.transform.position, Vector3.left, out hit, _roadLength * 5 / 4, 1 << 4);
                        Collider linkedWaypointCollider = hit.collider;
                        if (linkedWaypointCollider != null) {
                            LinkTwoWaypoints(waypoint, linkedWaypointCollider.gameObject);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Destroyed waypoints or spawn points compare equal to null and are skipped.
    /// </summary>
    private void RemoveColliders(List<GameObject> toRemove) {
        foreach (GameObject waypoint in toRemove) {
            if (waypoint != null) {
                DestroyImmediate(waypoint.GetComponent<Collider>());
            }
        }
    }

    private void LinkTwoWaypoints(GameObject fromWaypoint, GameObject to, bool inverse = false) {
        // Links are one-way. With inverse set, the edge runs from 'to' back to 'fromWaypoint'
        // instead. A link that already exists is never added twice.
        if (!inverse) {
            if (!fromWaypoint.GetComponent<CarWayPoint>().list_otm.Contains(to.GetComponent<CarWayPoint>())) {
                fromWaypoint.GetComponent<CarWayPoint>().list_otm.Add(to.GetComponent<CarWayPoint>());
            }
        } else {
            if (!to.GetComponent<CarWayPoint>().list_otm.Contains(fromWaypoint.GetComponent<CarWayPoint>())) {
                to.GetComponent<CarWayPoint>().list_otm.Add(fromWaypoint.GetComponent<CarWayPoint>());
            }
        }

    }

    /// <summary>
    /// Collapses chains: when a waypoint and the one it links to each have exactly one outgoing
    /// link, the middle waypoint can be destroyed and bypassed. Links are walked over a copy
    /// because entries are replaced during the loop.
    /// </summary>
    private void ReductWayPoints() {
        foreach (GameObject currentWaypoint in _waypointList) {
            if (currentWaypoint != null) {
                foreach (CarWayPoint linkedWaypoint in currentWaypoint.GetComponent<CarWayPoint>().list_otm.ToArray()) {
                    if (linkedWaypoint.list_otm.Count == 1 && currentWaypoint.GetComponent<CarWayPoint>().list_otm.Count == 1) {
                        RaycastHit hit = new RaycastHit();
                        Vector3 vectorToLinkedPoint = linkedWaypoint.gameObject.transform.position - currentWaypoint.transform.position;
                        // A link counts as diagonal only if both x and z differ, tested exactly
                        // against zero.
                        if (vectorToLinkedPoint.z != 0 && vectorToLinkedPoint.x != 0) {
                            // The ray continues from the linked waypoint in the same direction for
                            // one more link length; if it meets a waypoint there, the current
                            // waypoint links straight to it and the middle one is destroyed.
                            if (Physics.Raycast(linkedWaypoint.gameObject.transform.position, linkedWaypoint.gameObject.transform.position - currentWaypoint.transform.position, out hit, (linkedWaypoint.gameObject.transform.position - currentWaypoint.transform.position).magnitude, 1 << 4)) {
                                CarWayPoint newLinkedWaypoint = hit.collider.gameObject.GetComponent<CarWayPoint>();
                                int idFormeLinkedWaypoint = currentWaypoint.GetComponent<CarWayPoint>().list_otm.IndexOf(linkedWaypoint);
                                currentWaypoint.GetComponent<CarWayPoint>().list_otm[idFormeLinkedWaypoint] = newLinkedWaypoint;
                                DestroyImmediate(linkedWaypoint.gameObject);
                            }
                        } else if (vectorToLinkedPoint.magnitude > _roadLength - 1.5f) {
                            Vector3 vectorToSilt = linkedWaypoint.list_otm[0].gameObject.transform.position - linkedWaypoint.transform.position;
                            if (vectorToSilt.z == 0 || vectorToSilt.x == 0) {
                                // Here the ray length is effectively unlimited, so the next
                                // waypoint in that direction on layer 4 becomes the new target
                                // wherever it is.
                                if (Physics.Raycast(linkedWaypoint.gameObject.transform.position, linkedWaypoint.gameObject.transform.position - currentWaypoint.transform.position, out hit, 10000, 1 << 4)) {
                                    CarWayPoint newLinkedWaypoint = hit.collider.gameObject.GetComponent<CarWayPoint>();
                                    int idFormeLinkedWaypoint = currentWaypoint.GetComponent<CarWayPoint>().list_otm.IndexOf(linkedWaypoint);
                                    currentWaypoint.GetComponent<CarWayPoint>().list_otm[idFormeLinkedWaypoint] = newLinkedWaypoint;
                                    DestroyImmediate(linkedWaypoint.gameObject);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void RefreshWayPoints() {

    }

    /// <summary>
    /// Sidewalk triangles are turned into world triangles the same way as roads, and spawn spots
    /// sit at the midpoint of each triangle's longest side.
    /// </summary>
    private void PlaceFootPassangerAndCarSpawnPoints() {
        _sidewalksMesh = _sideWalks.GetComponent<MeshFilter>().sharedMesh;
        _sidewalksMeshTriangles = new Triangle[_sidewalksMesh.triangles.Length / 3];
        for (int i = 0; i < _sidewalksMesh.triangles.Length / 3; i++) {
            _sidewalksMeshTriangles[i] = new Triangle(_sideWalks.transform.TransformVector(_sidewalksMesh.vertices[_sidewalksMesh.triangles[i * 3]]) + _sideWalks.transform.position,
                                                        _sideWalks.transform.TransformVector(_sidewalksMesh.vertices[_sidewalksMesh.triangles[i * 3 + 1]]) + _sideWalks.transform.position,
                                                        _sideWalks.transform.TransformVector(_sidewalksMesh.vertices[_sidewalksMesh.triangles[i * 3 + 2]]) + _sideWalks.transform.position);
        }

        _carSpawnPlacesList = new List<GameObject>();
        _footpassangersSpawnPointsList = new List<GameObject>();
        foreach (Triangle triangle in _sidewalksMeshTriangles) {

            // A longest side strictly between 14 and 23 gives a pedestrian point; over 23 gives a
            // car place, and exactly 23 gives neither. The unmasked ray ends 0.01 above the
            // midpoint, so any collider above the spot blocks placement while the sidewalk surface
            // itself is not reached.
            if (triangle.MaxSide.sideLength > 14f && triangle.MaxSide.sideLength < 23 &&
                !Physics.Raycast(triangle.MaxSide.firstPoint + (triangle.MaxSide.secondPoint - triangle.MaxSide.firstPoint) * 0.5f + Vector3.up * 1000, Vector3.down, 999.99f)) {
                GameObject footpassangerObj = Instantiate(_footpassangerSpawnPlacePrefab, triangle.MaxSide.firstPoint + (triangle.MaxSide.secondPoint - triangle.MaxSide.firstPoint) * 0.5f + 0.5f * Vector3.up * _footpassangerSpawnPlacePrefab.transform.lossyScale.x, Quaternion.identity);
                footpassangerObj.transform.SetParent(_footpassangerSpawnPointsContainer.transform);
                footpassangerObj.name = string.Format("footpassangerSpawnPoint{0}", footpassangerObj.transform.localPosition);
                _footpassangersSpawnPointsList.Add(footpassangerObj);
            }
            if (triangle.MaxSide.sideLength > 23f && 
                !Physics.Raycast(triangle.MaxSide.firstPoint + (triangle.MaxSide.secondPoint - triangle.MaxSide.firstPoint) * 0.5f + Vector3.up * 1000, Vector3.down, 999.99f)) {
                // Car places are lifted by half the prefab's y scale, pedestrian points by half
                // its x scale.
                GameObject carObj = Instantiate(_carSpawnPlacePrefab, triangle.MaxSide.firstPoint + (triangle.MaxSide.secondPoint - triangle.MaxSide.firstPoint) * 0.5f + 0.5f * Vector3.up * _carSpawnPlacePrefab.transform.lossyScale.y, Quaternion.identity);
                carObj.transform.SetParent(_carPlacesContainer.transform);
                carObj.name = string.Format("carSpawnPoint{0}", carObj.transform.localPosition);
                _carSpawnPlacesList.Add(carObj);
            }
        }

        // Pedestrian points are hidden while car places are thinned so the car overlap spheres
        // cannot destroy them. Car colliders are then removed so they cannot affect the pedestrian
        // thinning that follows.
        SetActiveGameObjects(_footpassangersSpawnPointsList, false);
        _carSpawnPlacesList = ReduceSpawnPoinCount(_carSpawnPlacesList, _carPlacesReductionScale);
        RemoveColliders(_carSpawnPlacesList);
        SetActiveGameObjects(_footpassangersSpawnPointsList, true);
        _footpassangersSpawnPointsList = ReduceSpawnPoinCount(_footpassangersSpawnPointsList, _footpassangerSpawnPointsReductionScale);
        RemoveColliders(_footpassangersSpawnPointsList);
    }

    /// <summary>
    /// Greedy thinning in list order: each surviving point destroys the GameObject of every other
    /// layer-4 collider within reduceRadius and is kept. Later entries destroyed this way are null
    /// and skipped. With points 15 apart on a line and radius 40, the first point removes the next
    /// two. Any layer-4 object in range is destroyed, not only spawn points.
    /// </summary>
    private List<GameObject> ReduceSpawnPoinCount(List<GameObject> initialSpawnPointList, float reduceRadius) {
        List<GameObject> finalSpawnPointList = new List<GameObject>();
        for (int i = 0; i < initialSpawnPointList.Count; i++) {
            if (initialSpawnPointList[i] != null) {
                Collider[] nearestPlaces = Physics.OverlapSphere(initialSpawnPointList[i].transform.position, reduceRadius, 1 << 4);
                foreach (Collider place in nearestPlaces) {
                    if (!place.Equals(initialSpawnPointList[i].GetComponent<Collider>())) {
                        DestroyImmediate(place.gameObject);
                    }
                }
                finalSpawnPointList.Add(initialSpawnPointList[i]);
            }
        }
        return finalSpawnPointList;
    }

    /// <summary>
    /// A triangle caches its three vertices and its sides a-b, b-c and c-a, with the shortest and
    /// longest side picked once in the constructor.
    /// </summary>
    class Triangle {
        private Side _minSide;

        private Side _maxSide;

        public Vector3[] verticies = new Vector3[3];

        private Side[] _sides = new Side[3];

        public Triangle(Vector3 a, Vector3 b, Vector3 c) {
            verticies = new Vector3[3] { a, b, c };
            _sides[0] = new Side(a, b);
            _sides[1] = new Side(b, c);
            _sides[2] = new Side(c, a);

            _minSide = FindMinSide(_sides);
            _maxSide = FindMaxSide(_sides);
        }

        /// <summary>
        /// Comparisons are strict, so on a tie the earlier side in a-b, b-c, c-a order is kept;
        /// FindMaxSide behaves the same way.
        /// </summary>
        private Side FindMinSide(params Side[] sides) {
            Side minSide = sides[0];
            foreach(Side side in sides) {
                if(side < minSide) {
                    minSide = side;
                }
            }
            return minSide;
        }

        private Side FindMaxSide(params Side[] sides) {
            Side maxSide = sides[0];
            foreach(Side side in sides) {
                if(side > maxSide) {
                    maxSide = side;
                }
            }
            return maxSide;
        }

        public Side MinSide{
            get {
                return _minSide;
            }
        }

        public Side MaxSide {
            get {
                return _maxSide;
            }
        }

        /// <summary>
        /// An edge between two points with its length computed once; the &lt; and &gt; operators
        /// compare only that length, while equality stays reference equality.
        /// </summary>
        public class Side {
            public float sideLength = 0;

            public Vector3 firstPoint = Vector3.zero;

            public Vector3 secondPoint = Vector3.zero;

            public Side( Vector3 firstPoint, Vector3 secondPoint) {
                this.firstPoint = firstPoint;
                this.secondPoint = secondPoint;

                this.sideLength = (firstPoint - secondPoint).magnitude;
            }

            public static bool operator <(Side side1, Side side2) {
                return side1.sideLength < side2.sideLength;
            }

            public static bool operator >(Side side1, Side side2) {
                return side1.sideLength > side2.sideLength;
            }
        }
    }
}
