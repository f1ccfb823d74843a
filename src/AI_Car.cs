/*
 * A car or truck of the Traffic pool. Initiate gives it its spawner, its road's waypoints and the
 * one to drive to next; it then drives from waypoint to waypoint, round and round on a closed road
 * or back along the road at either end, with its headlights on when told. Farther than
 * despawn_distance from its player, or on KillMe, it goes back to the pool and frees its slot.
 * BikeRider rides the same way, so the spawners' KillAllCars and ChangeTarget reach bikes too.
 */
using PathologicalGames;
using UnityEngine;

public class AI_Car : MonoBehaviour
{
	public Transform player;
	public float speed = 12f;
	public float highway_speed = 22f;
	public float despawn_distance = 400f;
	public GameObject[] headlights;

	AI_Traffic traffic;
	protected Transform[] waypoints;
	protected int next;
	protected int direction = 1;
	protected bool closed;
	protected bool alive;
	protected bool on_highway;
	/// <summary>Share of speed this agent keeps: trucks four fifths, bikes half.</summary>
	protected float pace = 1f;

	public void Initiate(AI_Traffic spawner, bool closedTrack, Transform[] road, int nextWaypoint, Transform target, bool highway, bool lights, bool truck)
	{
		traffic = spawner;
		Follow(closedTrack, road, nextWaypoint, target);
		on_highway = highway;
		pace = truck ? 0.8f : 1f;
		for (int i = 0; i < headlights.Length; i++)
		{
			headlights[i].SetActive(lights);
		}
	}

	protected void Follow(bool closedTrack, Transform[] road, int nextWaypoint, Transform target)
	{
		closed = closedTrack;
		waypoints = road;
		next = nextWaypoint;
		player = target;
		direction = 1;
		alive = true;
	}

	void Update()
	{
		if (!alive || MainGameplay.paused)
		{
			return;
		}
		if (player == null || Vector3.Distance(transform.position, player.position) > despawn_distance)
		{
			KillMe();
			return;
		}
		Vector3 target = waypoints[next].position;
		float step = (on_highway ? highway_speed : speed) * pace * Time.deltaTime;
		if (Vector3.Distance(transform.position, target) <= step)
		{
			transform.position = target;
			if (closed)
			{
				next = (next + 1) % waypoints.Length;
			}
			else
			{
				// Turns back at either end of an open road.
				if (next + direction < 0 || next + direction >= waypoints.Length)
				{
					direction = -direction;
				}
				next = Mathf.Clamp(next + direction, 0, waypoints.Length - 1);
			}
			return;
		}
		transform.LookAt(target);
		transform.position += transform.forward * step;
	}

	public void KillMe()
	{
		if (!alive)
		{
			return;
		}
		alive = false;
		FreeSlot();
		PoolManager.Pools["Traffic"].Despawn(transform);
	}

	protected virtual void FreeSlot()
	{
		traffic.DecreaseCars();
	}
}
