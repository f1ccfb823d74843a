/*
 * A bike of the Traffic pool. Initiate gives it its spawner, its lane's waypoints and the one to
 * ride to next; it rides as a car does at half a car's speed, round a closed lane or back along it
 * at either end. Farther than despawn_distance from its player, or on KillMe, it goes back to the
 * pool and frees its slot on the bike spawner.
 */
using UnityEngine;

public class BikeRider : AI_Car
{
	AI_BikeTraffic bikes;

	public void Initiate(AI_BikeTraffic spawner, bool closedTrack, Transform[] lane, int nextWaypoint, Transform target)
	{
		bikes = spawner;
		Follow(closedTrack, lane, nextWaypoint, target);
		on_highway = false;
		pace = 0.5f;
	}

	protected override void FreeSlot()
	{
		bikes.DecreaseBikes();
	}
}
