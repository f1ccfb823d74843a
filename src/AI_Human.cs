/*
 * A pedestrian of the Humans pool. Initiate gives it its spawner, its footpath and the waypoint to
 * walk to next; it walks from waypoint to waypoint, round a closed path or back along it at either
 * end. Farther than despawn_distance from its player it goes back to the pool and frees its slot.
 */
using PathologicalGames;
using SWS;
using UnityEngine;

public class AI_Human : MonoBehaviour
{
	public Transform player;
	public float speed = 1.4f;
	public float despawn_distance = 150f;

	AI_Pedestrians pedestrians;
	Transform[] waypoints;
	int next;
	int direction = 1;
	bool closed;
	bool alive;

	public void Initiate(AI_Pedestrians spawner, PathManager path, int nextWaypoint, bool closedPath, Transform target)
	{
		pedestrians = spawner;
		waypoints = path.waypoints;
		next = nextWaypoint;
		closed = closedPath;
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
			alive = false;
			pedestrians.DecreaseHumans();
			PoolManager.Pools["Humans"].Despawn(transform);
			return;
		}
		Vector3 target = waypoints[next].position;
		float step = speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, target) <= step)
		{
			transform.position = target;
			if (closed)
			{
				next = (next + 1) % waypoints.Length;
			}
			else
			{
				// Turns back at either end of an open path.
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
}
