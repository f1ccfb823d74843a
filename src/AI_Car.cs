/*
 * A car or truck of the Traffic pool. Initiate gives it its spawner, its road's waypoints and the
 * one to drive to next; it then drives from waypoint to waypoint, round and round on a closed road
 * or back along the road at either end, with its headlights on when told. Farther than
 * despawn_distance from its player, or on KillMe, it goes back to the pool and frees its slot.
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
	Transform[] waypoints;
	int next;
	int direction = 1;
	bool closed;
	bool alive;
	float current_speed;

	public void Initiate(AI_Traffic spawner, bool closedTrack, Transform[] road, int nextWaypoint, Transform target, bool highway, bool lights, bool truck)
	{
		traffic = spawner;
		closed = closedTrack;
		waypoints = road;
		next = nextWaypoint;
		player = target;
		direction = 1;
		alive = true;
		// Trucks keep to four fifths of the cars' speed.
		current_speed = (highway ? highway_speed : speed) * (truck ? 0.8f : 1f);
		for (int i = 0; i < headlights.Length; i++)
		{
			headlights[i].SetActive(lights);
		}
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
		float step = current_speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, target) <= step)
		{
			transform.position = target;
			if (closed)
			{
				next = (next + 1) % waypoints.Length;
			}
			else
			{
				if (next + direction < 0 || next + direction >= waypoints.Length)
				{
					direction = -direction;
				}
				next += direction;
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
		traffic.DecreaseCars();
		PoolManager.Pools["Traffic"].Despawn(transform);
	}
}
