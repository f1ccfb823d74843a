/*
 * Sweeps windscreen wipers between 0 and 90 degrees about local z in FixedUpdate. wipering 1 runs
 * at 75 degrees per second and 2 at 150. Any other value lets the wipers finish until the first
 * wiper is within 1 degree of rest.
 */
using UnityEngine;

public class Wipers : MonoBehaviour {
	
	public Transform[] wipers;
	[HideInInspector]
	public float speed = 75;
	[HideInInspector]
	public int wipering = 0;
	[HideInInspector]
	public bool returned_wipers = true;
	private float fake_time;
	public bool bus;

	void FixedUpdate () {
	
		if (wipering == 1)
		{
			speed = 75;
			returned_wipers = false;
		}
		else if (wipering == 2)
		{
			speed = 150;
			returned_wipers = false;
		}
		else
		{
			if (!returned_wipers)
			{
				if (wipers[0].localEulerAngles.z <= 1.0f)
				{
					returned_wipers = true;
				}	
			}
		}

		if (!returned_wipers)
		{
			fake_time += Time.deltaTime;
			if (!bus) {
				for (int i = 0; i < wipers.Length; i++) {
					// At speed 75, a full sweep from 0 to 90 and back takes 2.4 s.
					wipers [i].localEulerAngles = new Vector3 (wipers [i].localEulerAngles.x, wipers [i].localEulerAngles.y, Mathf.PingPong (-fake_time * speed, 90.0f));
				}
			} 
			else
			{
				// On a bus, the second wiper mirrors the first by negating its angle.
				wipers [0].localEulerAngles = new Vector3 (wipers [0].localEulerAngles.x, wipers [0].localEulerAngles.y, Mathf.PingPong (-fake_time * speed, 90.0f));
				wipers [1].localEulerAngles = new Vector3 (wipers [0].localEulerAngles.x, wipers [0].localEulerAngles.y, - wipers [0].localEulerAngles.z);
			}

		}
	}
}
