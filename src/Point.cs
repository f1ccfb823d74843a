/*
 * Hide deactivates to_hide at once. Unhide instead arms a timer, and LateUpdate reactivates the
 * object once more than 3 seconds have passed since that call.
 */
using UnityEngine;

public class Point : MonoBehaviour
{
	public GameObject to_hide;
	public int message_id=-1;
	public int required_vehicle_id=-1;

	private float last_update= 0;
	private bool unhide;

	private void LateUpdate()
	{
		if(unhide && Time.time-last_update>3f)
		{
			to_hide.SetActive(true);
			unhide=false;
		}
	}

	public void Hide () 
	{
		to_hide.SetActive(false);
	}
	public void Unhide()
	{
		last_update = Time.time;
		unhide=true;
	}
}
