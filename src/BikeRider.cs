/*
 * A bike of the Traffic pool. Initiate gives it its spawner, its lane's waypoints and the one to
 * ride to next; it rides from waypoint to waypoint, round a closed lane or back along it at either
 * end. Farther than despawn_distance from its player it goes back to the pool and frees its slot.
 */
using PathologicalGames;
using UnityEngine;

public class BikeRider : MonoBehaviour
{
	public Transform player;
	public float speed = 6f;
	public float despawn_distance = 300f;

	AI_BikeTraffic traffic;
	Transform[] waypoints;
	int next;
	int direction = 1;
	bool closed;
	bool alive;

	public void Initiate(AI_BikeTraffic spawner, bool closedTrack, Transform[] lane, int nextWaypoint, Transform target)
	{
		traffic = spawner;
		closed = closedTrack;
		waypoints = lane;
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
			alive = false;
			traffic.DecreaseBikes();
			PoolManager.Pools["Traffic"].Despawn(transform);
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
}
