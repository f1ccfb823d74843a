/*
 * Spawns pooled cars and trucks on one road waypoint loop, at distances measured from a target
 * object kept in the field truck. Go reads the waypoints and settings, lowers the car limit for
 * low device ranges, then spawns an initial ring 15–50 units from the target. After that,
 * LateUpdate starts MyUpdate every two seconds, which spawns in the configured distance band. Cars
 * get this component, the waypoints and the target. DecreaseCars frees a slot, KillAllCars removes
 * every active car, and ChangeTarget moves the target for future spawns and for cars already
 * running.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class AI_Traffic : MonoBehaviour 
{
	public MainGameplay main;
	public GameObject waypointContainer;
	public GameObject truck;

	public Transform[] waypoints;
	
	/// <summary>
	/// These defaults apply only until Go overwrites them.
	/// </summary>
	private int maxCars = 2;
	private int totalCars;
	private float minimumDistance = 200.0f;
	private float maximumDistance = 350.0f;

	private bool closedTrack = true;
	
	private Transform[] possibleWaypoints;
	private int[] pWNumber;
	private int pCounter;

	private Transform[] lastWaypoints;
	private int lCounter;

	bool highway;
	bool main_menu;
	bool headlights_on;

	private float last_update;
	bool allow_trucks;

	/// <summary>
	/// Must run before spawning; it also reads a Waypoints component, so the container must carry
	/// one.
	/// </summary>
	public void Go (MainGameplay m_main, GameObject m_waypointContainer, GameObject m_truck, float minDist, float maxDist, bool closed, bool hw, int mcars, bool mm, bool lights_on)
	{
		main = m_main;
		waypointContainer = m_waypointContainer;
		truck = m_truck;
		
		closedTrack = closed;
		
		GetWaypoints ();
		
		possibleWaypoints = new Transform[3];
		lastWaypoints = new Transform[3];
		
		pWNumber = new int[3];
		
		minimumDistance = minDist;
		maximumDistance = maxDist;
		
		maxCars = mcars;

		main_menu = mm;
		headlights_on = lights_on;
		allow_trucks = waypointContainer.GetComponent <Waypoints> ().AllowTrucks;
		
		// Device range 0 forces one car and ranges 1 or 2 force two; any other range keeps mcars.
		if (Level.GetDeviceRange () == 0)
			maxCars = 1;
		else if (Level.GetDeviceRange () == 1 || Level.GetDeviceRange () == 2)
			maxCars = 2;
		
		highway = hw;
		
		SpawnAroundPlayer ();
	}
	
	/// <summary>
	/// Checks only the first pCounter entries and compares positions, not references.
	/// </summary>
	private bool IsNotChoosen (Vector3 wayp)
	{
		bool notChoosen = true;
		if (pCounter > 0)
		{
			for (int k = 0; k < pCounter; k++)
			{
				if (wayp == possibleWaypoints[k].position)
				{
					notChoosen = false;
				}
			}
		}
		return notChoosen;
	}
	
	/// <summary>
	/// Checks all three slots by reference.
	/// </summary>
	private bool IsNotLast (Transform wayp)
	{
		bool isntLast = true;
		for (int k = 0; k < lastWaypoints.Length; k++)
		{
			if (wayp == lastWaypoints[k])
			{
				isntLast = false;
			}
		}
		return isntLast;
	}

	void LateUpdate ()
	{
		if (Time.time - last_update > 2.0f)
		{
			StartCoroutine (MyUpdate ());
			last_update = Time.time;
		}
	}

	/// <summary>
	/// Uses a fixed 15–50 unit band from the target, independent of minimumDistance and
	/// maximumDistance.
	/// </summary>
	void SpawnAroundPlayer ()
	{
		for (int i = 0; i < waypoints.Length && totalCars < maxCars; i ++)
		{
			Transform cWaypoint = waypoints[i];
			int cWaypoint_Next;
			
			if (i+1 <= waypoints.Length-1)
				cWaypoint_Next = i+1;
			else
				cWaypoint_Next = 0;
			
			if (cWaypoint != null && waypoints[cWaypoint_Next] != null)
			{
				float distance = Vector3.Distance (truck.transform.position, cWaypoint.position);
				float distance_Next = Vector3.Distance (truck.transform.position, waypoints[cWaypoint_Next].position);
				
				int next_index = UnityEngine.Random.Range (0, 2);
				float closestDistance;
				float biggestDistance;

				// The coin flip picks a direction test: with 0 the next waypoint must be farther
				// than the current one, and with 1 it must be closer. With distance 30 and
				// distance_Next 40, only 0 passes. Equal distances never pass.
				if (next_index == 0)
				{
					closestDistance = distance_Next;
					biggestDistance = distance;
				}
				else
				{
					closestDistance = distance;
					biggestDistance = distance_Next;
				}
				
				if (distance > 15.0f && distance < 50.0f && closestDistance > biggestDistance && !CheckSomethingNear (cWaypoint))
				{
					Spawn (cWaypoint, cWaypoint_Next);
				}
			}
		}
	}
	
	IEnumerator MyUpdate ()
	{
		if (!MainGameplay.paused) 
		{
			if (totalCars < maxCars)
			{
				 // The loop stops once totalCars reaches maxCars, even in the middle of the
				 // waypoint list.
				 for (int i = 0; i < waypoints.Length && totalCars < maxCars; i ++)
				{
					Transform cWaypoint = waypoints[i];
					int cWaypoint_Next;
					
					if (i+1 <= waypoints.Length-1)
						cWaypoint_Next = i+1;
					else
						cWaypoint_Next = 0;
					
					if (cWaypoint != null && waypoints[cWaypoint_Next] != null && truck != null)
					{
						float distance = Vector3.Distance (truck.transform.position, cWaypoint.position);
						float distance_Next = Vector3.Distance (truck.transform.position, waypoints[cWaypoint_Next].position);
						
						int rnd = UnityEngine.Random.Range (0, 2);
						float closestDistance;
						float biggestDistance;
						
						if (rnd == 0)
						{
							closestDistance = distance_Next;
							biggestDistance = distance;
						}
						else
						{
							closestDistance = distance;
							biggestDistance = distance_Next;
						}
						
						if (distance > minimumDistance && distance < maximumDistance && closestDistance > biggestDistance && !CheckSomethingNear (cWaypoint))
						{
							Spawn (cWaypoint, cWaypoint_Next);
						}
					}
				}
			}
			yield return null;
		}
	}

	bool CheckSomethingNear (Transform w)
	{
		//Check if other car is nearby
		bool nearby = false;
		
		float radius = 15.0f;
		if (highway)
		{
			// Highways use a 30-unit clearance instead of 15 against any collider tagged
			// "Traffic".
			radius = 30.0f;
		}
		
		Collider[] colliders = Physics.OverlapSphere(w.position, radius);
		
		for (int i = 0; i < colliders.Length; i++)
			if (colliders[i].tag == "Traffic")
				nearby = true;
		
		return nearby;
	}

	public void DecreaseCars ()
	{
		totalCars --;
	}

	void Spawn (Transform pos, int next_waypoint)
	{
		if (!pos)
			return;
		
		totalCars ++;
		
		// Rotates the waypoint itself so the car spawns facing its next waypoint.
		pos.LookAt (waypoints[next_waypoint]);

		//_Car_Randowm_
		int rnd = 13; //somente carros
		if (allow_trucks) {
			rnd = 15; //carros + caminhão
		}
		// Yields 0–12 when trucks are off and 0–14 when they are on; pool items 13 and 14 are then
		// flagged as trucks below.
		int rand = UnityEngine.Random.Range (0, rnd);
		//_Car_Randowm_
		
        GameObject prefab = PoolManager.Pools["Traffic"].Spawn ("traffic" + rand.ToString(), new Vector3 (pos.position.x, pos.position.y+0.2f, pos.position.z), pos.rotation).gameObject;
		AI_Car car = prefab.GetComponent <AI_Car> ();

		bool trk = false;
		if (rand >= 13) {
			trk = true;
		}

		// The car receives the shared waypoint array and the target transform that the distance
		// checks use.
		car.Initiate (this, closedTrack, waypoints, next_waypoint, truck.transform, highway, headlights_on, trk);
	}
	
	public Transform[] InvertWaypoints (Transform[] w)
	{
		Transform[] newWay = new Transform[w.Length];
		int reverseIndex = 0;
		for (int loop = (w.Length)-1; loop>=0; loop--)
		{
			newWay[reverseIndex] = w[loop];
			reverseIndex ++;
		}
		return newWay;
	}

	void GetWaypoints ()
	{
		waypoints = GetAllChildren (waypointContainer.transform);
	}

	Transform[] GetAllChildren (Transform t)
	{
		Transform[] waypoints = new Transform[t.childCount];
		
		int index = 0;
		foreach (Transform child in t)
		{
			waypoints [index++] = child;
		}
		return waypoints;
	}
	
	public void KillAllCars ()
	{
		// GetComponentsInChildren skips inactive objects by default, so only cars now active in
		// the pool are killed.
		AI_Car[] cars = PoolManager.Pools ["Traffic"].GetComponentsInChildren <AI_Car> ();
		for (int i = 0; i < cars.Length; i ++)
		{
			cars[i].KillMe ();
		}
	}
	
	public void ChangeTarget (Transform p)
	{
		// From now on, spawn distances are measured from p, and each active car's player is set to
		// p.
		truck = p.gameObject;
		
		AI_Car[] cars = PoolManager.Pools ["Traffic"].GetComponentsInChildren <AI_Car> ();
		for (int i = 0; i < cars.Length; i ++)
		{
			cars[i].player = p;
		}
	}
}
