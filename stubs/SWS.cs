/*
 * Stand-in for the SWS (Simple Waypoint System) path component: a path is its ordered waypoints.
 * Not the library.
 */
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints = new Transform[0];
	}
}
