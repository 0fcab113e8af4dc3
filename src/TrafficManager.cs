/*
 * Spawns and removes AI traffic cars around the player. Start collects the waypoints under
 * waypointContainer. Update spawns a car every spawnCarsDelay seconds while fewer than
 * carsMaxCount are listed, and every clearCarsDelay seconds it culls cars that are out of range or
 * upside down. Spawn points lie in the ring between minSpawnRadius and removeCarsRadius and skip
 * recently used waypoints. civCars counts toward the cap, so cars removed elsewhere should go
 * through DestroyCar.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrafficManager : MonoBehaviour
{
    [SerializeField] private Transform waypointContainer;
    [SerializeField] private GameObject[] civilianCarPrefabs;
    
    [SerializeField, Header("Hierarchy")] private Transform carsParent;
    private string carsParentNameOriginal;
    [SerializeField, Header("Options")] private int carsMaxCount = 50;
    [SerializeField] private float removeCarsRadius = 200;
    [SerializeField, Tooltip("Радиус в котором не буду спавниться новые машины")] private float minSpawnRadius = 50;
    [SerializeField] private float clearCarsDelay = 3;
    [SerializeField] private float spawnCarsDelay = 0.2f;
    private float nextSpawn;
    private float nextClear;

    private float nextResetUsedWPs;
    private List<Waypoint> usedWPs;

    private Waypoint[] waypoints;
    private List<GameObject> civCars;
    
    private Transform player;
    
    private static TrafficManager instance;
    /// <summary>
    /// Finds a TrafficManager in the scene on first access and caches it. Returns null if the scene
    /// has none.
    /// </summary>
    public static TrafficManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType<TrafficManager>();
            }
            return instance;
        }
    }

    void Start()
    {
        if (carsParent == null)
        {
            // Without a configured parent, this reuses a scene object named Civilian Cars or
            // creates a new one.
            var cars = GameObject.Find("Civilian Cars");
            if (cars == null) cars = new GameObject("Civilian Cars");
            carsParent = cars.transform;
        }
        // The base name is kept so the count suffix set in SpawnCar replaces the old suffix
        // instead of piling up.
        carsParentNameOriginal = carsParent.name;
        waypoints = new Waypoint[waypointContainer.childCount];
        for (int i = 0; i < waypointContainer.childCount; i++)
            waypoints[i] = waypointContainer.GetChild(i).GetComponent<Waypoint>();
        civCars = new List<GameObject>();
        usedWPs = new List<Waypoint>();
        nextClear = Time.time + clearCarsDelay;
        nextSpawn = Time.time + spawnCarsDelay;
        nextResetUsedWPs = Time.time + 10;
    }


    void Update()
    {
        if (nextSpawn < Time.time && civCars.Count < carsMaxCount)
        {
            SpawnCar();
            nextSpawn = Time.time + spawnCarsDelay;
        }
        if (nextClear < Time.time)
        {
            ClearCars();
            nextClear = Time.time + clearCarsDelay;
        }
    }

    private void ClearCars()
    {
        if(player == null) player = GameObject.FindGameObjectWithTag("Player").transform;
        float rad = removeCarsRadius * removeCarsRadius;
        // The loop runs backwards so RemoveAt does not skip the element after a removed one.
        for (int i = civCars.Count - 1; i >= 0; i--)
            if ((civCars[i].transform.position - player.position).sqrMagnitude > rad)
            {
                Destroy(civCars[i]);
                civCars.RemoveAt(i);
            }
            else if (civCars[i].transform.up.y < 0)
            {
                Destroy(civCars[i], 5.0f);
                civCars.RemoveAt(i);
            }
    }

    private void SpawnCar()
    {
        if(player == null) player = GameObject.FindGameObjectWithTag("Player").transform;
        if(nextResetUsedWPs < Time.time)
        {
            // Drops the oldest half, rounded up. For example, with 5 entries 3 are removed and
            // those waypoints can spawn cars again.
            usedWPs.RemoveRange(0, Mathf.CeilToInt(usedWPs.Count / 2f));
            nextResetUsedWPs = Time.time + 10;
        }
        float minRad = minSpawnRadius * minSpawnRadius;
        float rad = removeCarsRadius * removeCarsRadius;
        float dist = 0;
        List<Waypoint> availWps = new List<Waypoint>();
        foreach (var item in waypoints)
        {
            dist = (item.transform.position - player.position).sqrMagnitude;
            // The car must be farther than minSpawnRadius and nearer than removeCarsRadius. The
            // outer limit means ClearCars does not remove it right away.
            if (dist < rad && dist > minRad && !usedWPs.Contains(item))
            {
                availWps.Add(item);
            }
        }
        if (availWps.Count < 1)
        {
            Debug.Log("Странно, но в указанном радиусе нет вэйпоинтов");
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so every index is valid.
        Waypoint spawnPoint = availWps[Random.Range(0, availWps.Count)];
        usedWPs.Add(spawnPoint);
        var car = Instantiate(civilianCarPrefabs[Random.Range(0, civilianCarPrefabs.Length)]);
        civCars.Add(car);
        var cm = car.GetComponent<CivilianCar>();
        cm.currentWaypoint = spawnPoint;
        // The car starts on the segment from the chosen waypoint to a random neighbour, facing
        // that neighbour, 20 percent of the way along. For example, it starts 4 units in on a
        // 20-unit segment. The neighbour then becomes its target.
        spawnPoint = cm.currentWaypoint.GetRandomNeigbour();
        car.transform.rotation = Quaternion.LookRotation(spawnPoint.transform.position - cm.currentWaypoint.transform.position);
        car.transform.position = cm.currentWaypoint.transform.position + car.transform.forward * Vector3.Distance(cm.currentWaypoint.transform.position, spawnPoint.transform.position) * 0.2f;
        cm.currentWaypoint = spawnPoint;
        car.transform.SetParent(carsParent);
        // For example, the parent shows Civilian Cars (12) while 12 cars are listed.
        carsParent.name = $"{carsParentNameOriginal} ({civCars.Count})";
    }

    public void DestroyCar(GameObject go)
    {
        // Removing the car from the list keeps civCars.Count in step with the live cars used for
        // the spawn cap.
        civCars.Remove(go);
        Destroy(go);
    }
}
