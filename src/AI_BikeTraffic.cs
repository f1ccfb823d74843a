/*
 * Keeps a capped number of pooled traffic bikes on the route around the player's truck. Go must
 * run first: it loads the route points from the container's children and sets the distance band,
 * the loop flag and the cap. Every two seconds LateUpdate starts a pass that walks the route, and
 * Spawn places a bike on each qualifying point. Each bike is counted in totalBikes until
 * DecreaseBikes lowers the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_BikeTraffic : MonoBehaviour {

	public MainGameplay main;
	public GameObject waypointContainer;
	public GameObject truck;
	public Transform[] waypoints;
	int totalBikes;
	int maxBikes = 2;
	Transform[] possibleWaypoints;
	int[] pWNumber;
	int pCounter;
	Transform[] lastWaypoints;
	int lCounter;
	float minimumDistance = 200;
	float maximumDistance = 350;
	bool closedTrack = true;
	
	bool highway;

	bool main_menu = false;
	
	bool headlights_on = false;
	
	bool allow_trucks;
	
	
	public void Go (MainGameplay m_main, GameObject m_waypointContainer, GameObject m_truck, float minDist, float maxDist, bool closed, int mcars)
	{
		main = m_main;
		waypointContainer = m_waypointContainer;
		truck = m_truck;
		closedTrack = closed;
		GetWaypoints();
		possibleWaypoints = new Transform[3];
		lastWaypoints = new Transform[3];
		pWNumber = new int[3];
		minimumDistance = minDist;
		maximumDistance = maxDist;
		maxBikes = mcars;

	}
	
	bool IsNotChoosen(Vector3 wayp)
	{
		bool result = true;
		if (pCounter > 0) {
			for (int i = 0; i < pCounter; i++) {
				if (wayp == possibleWaypoints[i].position) {
					result = false;
				}
			}
		}
		return result;
	}
	
	bool IsNotLast(Transform wayp)
	{
		bool result = true;
		for (int i = 0; i < lastWaypoints.Length; i++) {
			if (wayp == lastWaypoints[i]) {
				result = false;
			}
		}
		
		return result;
	}
	
	float last_update = 0;
	void LateUpdate()
	{
		// Time.time starts near zero and last_update starts at 0, so the first pass runs just over
		// two seconds in.
		if (Time.time - last_update > 2) {
			StartCoroutine(MyUpdate ());
			last_update =  Time.time;
		}
	}
	
	IEnumerator MyUpdate()
	{
		if (!MainGameplay.paused) {
			
			if (totalBikes < maxBikes) {
				for (int i = 0; i < waypoints.Length; i++) {
					if (totalBikes >= maxBikes) {
						break;
					}
					Transform cWaypoint = waypoints [i];
					// The next index wraps to 0 after the last point; with 5 points, point 4 pairs
					// with point 0.
					int cWaypoint_Next = 0;
					if ((i + 1) <= waypoints.Length - 1)
						cWaypoint_Next = i + 1;
					else
						cWaypoint_Next = 0;

					if (cWaypoint != null && waypoints[cWaypoint_Next] != null && truck != null) {
						float distance = Vector3.Distance (truck.transform.position, cWaypoint.position);
						float distance_Next = Vector3.Distance (truck.transform.position, waypoints [cWaypoint_Next].position);
						// The coin flip picks a direction rule. With rnd 0 the next point must be
						// farther from the truck than this one; with rnd 1 it must be nearer.
						int rnd = Random.Range(0, 2);
						float closestDistance;
						float biggestDistance;
						if(rnd == 0) {
							closestDistance = distance_Next;
							biggestDistance = distance;						
						}
						else {
							closestDistance = distance;
							biggestDistance = distance_Next;	
						}
						// A point qualifies only strictly inside the band: with 200 and 350, a
						// point 250 away passes, but one exactly 200 away does not.
						if (distance > minimumDistance && distance < maximumDistance && closestDistance > biggestDistance && !CheckSomethingNear (cWaypoint)) {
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
		bool nearby = false;
		// Any collider tagged Traffic within 15 units, or 30 when highway is set, blocks the
		// spawn.
		float rad = 15;
		if(highway) rad = 30;
		Collider[] hitColliders = Physics.OverlapSphere(w.position, rad);
		for(int i = 0; i < hitColliders.Length; i++) {
			if(hitColliders[i].tag == "Traffic") nearby = true;
		}
		return nearby;
	}
	
	public void DecreaseBikes()
	{
		totalBikes--;
	}
	
	void Spawn(Transform pos, int next_waypoint)
	{
		if (pos == null)
			return;
		// The bike is counted up front, so the check at the top of the MyUpdate loop ends the pass
		// once the cap is reached.
		totalBikes++;

		// Turning the route point toward the next point gives the spawn rotation, and it also
		// changes that waypoint's own transform.
		pos.LookAt(waypoints[next_waypoint]);

		int max = 10;
		if(allow_trucks)
			max = 14;
		int kind = Random.Range (0, max);


		// The bike is taken from the Traffic pool 0.2 units above the point.
		GameObject bike = PathologicalGames.PoolManager.Pools["Traffic"].Spawn("traffic_bike", new Vector3(pos.position.x, pos.position.y + 0.2f, pos.position.z), pos.rotation).gameObject; //Traffic

		BikeRider bikeController = bike.GetComponent<BikeRider> ();

		bikeController.Initiate (this, closedTrack, waypoints, next_waypoint, truck.transform);

	}
	
	//Invert a array
	public Transform[] InvertWaypoints(Transform[] w)
	{
		// Builds a reversed copy and leaves the input array unchanged.
		Transform[] w2 = new Transform[w.Length];
		int pos = 0;
		for(int i = w.Length - 1; i >= 0; i--)
		{
			w2[pos] = w[i];
			pos++;
		}
		return w2;
	}
	
	void GetWaypoints()
	{
		waypoints = GetAllChildren(waypointContainer.transform);
	}
	
	Transform[] GetAllChildren(Transform t)
	{
		Transform[] children = new Transform[t.childCount];
		int i = 0;
		foreach (Transform child in t) {
			//child is your child transform
			children[i++] = child;
		}
		return children;
	}
	
	public void KillAllCars()
	{
		// Only AI_Car components under the Traffic pool are reached; totalBikes is not changed
		// here.
		AI_Car[] cars = PathologicalGames.PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Car>();
		for(int i = 0; i < cars.Length; i++)
		{
			cars[i].KillMe();
		}
	}
	
	public void ChangeTarget(Transform p)
	{
		// Later distance checks and spawns use the new target, while existing AI_Car instances get
		// it through player.
		truck = p.gameObject;
		AI_Car[] cars = PathologicalGames.PoolManager.Pools["Traffic"].GetComponentsInChildren<AI_Car>();
		for(int i = 0; i < cars.Length; i++)
		{
			cars[i].player = p;
		}
	}
}
