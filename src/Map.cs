/*
 * Inspector references for one map: waypoint sets, pause-minimap camera position and size, and
 * free-ride spawns.
 */
using UnityEngine;

public class Map : MonoBehaviour {
	public Waypoints[] waypoints;
	public Waypoints[] bike_waypoints;
	public Waypoints[] humans_waypoints;
	public Transform top_pause_minimap_pos;
	public int top_pause_cam_size =1100;
	public bool isHighway;
	public Transform free_ride_spawn;
	public Transform free_ride_spawn2;
}
