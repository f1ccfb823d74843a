/*
 * A road, bike lane or footpath: its child transforms are the waypoints, in order.
 */
using UnityEngine;

public class Waypoints : MonoBehaviour
{
	/// <summary>Trucks may be spawned on this road as well as cars.</summary>
	public bool AllowTrucks;
}
