/*
 * Spawns pooled pedestrians along several walking paths near the player, at most a set number at a
 * time. Go stores the paths, their closed-path flags and the player, then turns each waypoint
 * container's children into one waypoint array. Every two seconds LateUpdate starts MyUpdate,
 * which walks each path and spawns at waypoints that lie within a distance band from the player
 * and have no "human" collider nearby. Each spawned human gets its path's PathManager and the
 * index of the next waypoint. DecreaseHumans frees a slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using SWS;

public class AI_Pedestrians : MonoBehaviour 
{
	public MainGameplay main;
	public List <PathManager> list_path_script;

	public List <GameObject>    list_waypointContainer;
	/// <summary>
	/// One array per container, in the same order as list_path_script and list_closedPath, because
	/// Spawn uses the same path index for all three lists.
	/// </summary>
	public List <Transform[]>   list_waypoints;
    public List <bool>          list_closedPath;

    public GameObject player;
    private float minimumDistance;
    private float maximumDistance;

    private int maxHumans;
    private int totalHumans;
    private float last_update;
    /// <summary>
    /// Index of the waypoint last used for a spawn; -1 matches no index, so the first spawn is
    /// never blocked.
    /// </summary>
    private int last_wp = -1;
    
	/// <summary>
	/// maxHumans stays 0 until this runs, so MyUpdate's count check fails and nothing spawns before
	/// Go.
	/// </summary>
	public void Go (MainGameplay m_main, List <PathManager> m_list_path_script, List <GameObject> m_list_waypointContainer, GameObject m_player, float minDist, float maxDist, List <bool> m_list_closedPath, int mhumans)
	{
		main = m_main;
		list_path_script = m_list_path_script;
		list_waypointContainer = m_list_waypointContainer;
		player = m_player;
		list_closedPath = m_list_closedPath;
		
		minimumDistance = minDist;
		maximumDistance = maxDist;
		maxHumans = mhumans;
		list_waypoints = new List <Transform[]> ();
		
		GetWaypoints ();
		SpawnAroundPlayer ();
	}
	
	void LateUpdate ()
	{
		// Throttles spawning to one pass every two seconds rather than every frame.
		if (Time.time - last_update > 2.0f)
		{
			StartCoroutine (MyUpdate ());	
			last_update = Time.time;
		}
	}
	
	void SpawnAroundPlayer ()
	{
	}

	IEnumerator MyUpdate ()
	{
		if (!MainGameplay.paused)
		{
			if (totalHumans < maxHumans)
			{
				int pIndex = 0;
				foreach (Transform[] waypoints in list_waypoints)
				{
					int spawned_on_this_path = 0;
					for (int j=0; j<waypoints.Length; j++) 
					{
						// Caps each pass at three spawns per path and at the global limit; with
						// maxHumans 10 and totalHumans 9, one spawn happens and then the loop
						// breaks.
						if (totalHumans >= maxHumans || spawned_on_this_path >= 3)
						    break;
						
						Transform cWaypoint = waypoints[j];
                        int cWaypoint_Next;
                        
                        // Wraps to the first waypoint, so with 5 waypoints the waypoint at j=4
                        // uses 0 as its next.
                        if (j+1 <= waypoints.Length-1)
                            cWaypoint_Next = j+1;
                        else
                            cWaypoint_Next = 0;
						
						if (cWaypoint != null && waypoints[cWaypoint_Next] != null && player != null)
						{
                            //Do not spawn on same waypoint again:
                            if (j != last_wp)
                            {
                                float distance = Vector3.Distance(player.transform.position, cWaypoint.position);
								float distance_Next = Vector3.Distance(player.transform.position, waypoints[cWaypoint_Next].position);
								
						        // Both bounds are strict, so a waypoint at exactly minimumDistance
						        // or maximumDistance is skipped.
						        if (distance > minimumDistance && distance < maximumDistance && !CheckSomethingNear (cWaypoint))
						        {
                                    last_wp = j;
                                    spawned_on_this_path++;
						            Spawn (pIndex, cWaypoint, cWaypoint_Next, waypoints[cWaypoint_Next]);
						        }
                            }
						}
					}
					// Keeps pIndex in step with list_waypoints so Spawn picks the matching path
					// script and closed flag.
					pIndex ++;
				}
			}
			yield return null;
		}
	}

	bool CheckSomethingNear (Transform w)
	{
		//Check if AI agent is nearby
		bool nearby = false;
		
		float radius = 20.0f;
		// Any collider tagged "human" within 20 units of the waypoint blocks a spawn there.
		Collider[] colliders = Physics.OverlapSphere(w.position, radius);
		
		for (int i = 0; i < colliders.Length; i++)
			if (colliders[i].tag == "human")
				nearby = true;
		
		return nearby;
	}

	public void DecreaseHumans ()
	{
		// Nothing here keeps the count from going below zero, so each call must match one spawn.
		totalHumans --;
	}

	void Spawn (int pathscript_index, Transform pos, int next_waypoint, Transform t_next_waypoint)
	{
		if (!pos)
			return;
		
		totalHumans ++;
		
		// Turns the waypoint transform itself, so the pooled human inherits a rotation facing the
		// next waypoint; the waypoint keeps that rotation.
		pos.LookAt (t_next_waypoint);

		//_Human_Randowm_
		int rnd = 16;
		// The integer Range excludes its upper bound, giving 0–15, which selects pool items
		// "human0" to "human15"; the spawn point is raised 0.2 units above the waypoint.
		int rand = UnityEngine.Random.Range (0, rnd);
		//_Human_Randowm_
		
        GameObject prefab = PoolManager.Pools["Humans"].Spawn ("human" + rand.ToString(), new Vector3 (pos.position.x, pos.position.y+0.2f, pos.position.z), pos.rotation).gameObject;
		AI_Human human = prefab.GetComponent <AI_Human> ();
        human.Initiate (this, list_path_script[pathscript_index], next_waypoint, list_closedPath[pathscript_index], player.transform);
	}
	
	/// <summary>
	/// Reversed copy of the array: [a,b,c] becomes [c,b,a]. The input is left unchanged.
	/// </summary>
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
	
	Transform[] GetAllChildren (Transform t)
	{
		// Children are taken in hierarchy order, which sets the walking order of the waypoints.
		Transform[] waypoints = new Transform[t.childCount];
		
		int index = 0;
		foreach (Transform child in t)
		{
			waypoints [index++] = child;
		}
		return waypoints;
	}
	
	void GetWaypoints ()
	{
		foreach (var item in list_waypointContainer) 
		{
			list_waypoints.Add (GetAllChildren (item.transform));	
		}
	}
}
