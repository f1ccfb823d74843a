/*
 * Trailer body that starts with all five lights off. While its Rigidbody is kinematic, it stays so
 * for 2 seconds after Awake and its SoundController is kept from playing. Collisions with objects
 * outside layers 17 and 27 only refresh a crash timestamp, at most once per second; Repair resets
 * damage to 0.
 */
using UnityEngine;

public class Trailer : MonoBehaviour
{
	[HideInInspector]
	public Rigidbody rigidbody;
	public Vehicle vehicle;
	[HideInInspector]
	public int damage = 0; 										//damage (from 0 to 1000)
	public GameObject crash_particles;							//prefab for crash particles
	float last_update_crash = 0;
	public VehicleLight stops;
	public VehicleLight blinkers_left;
	public VehicleLight blinkers_right;
	public VehicleLight pozitii_spate;
	public VehicleLight rear_lights;	
	float last_update_kinematic = 0;
	
	private void Awake () 
	{
		rigidbody = (Rigidbody)GetComponent(typeof(Rigidbody));
		
		stops.TurnLight(false);
		
		pozitii_spate.TurnLight(false);
		
		blinkers_left.TurnLight(false);
		
		blinkers_right.TurnLight(false);
		
		rear_lights.TurnLight(false);

		last_update_kinematic = Time.time;
	}
	
	private void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.layer!=17 && col.gameObject.layer!=27 )
		{		
			for(int i=0;i<col.contacts.Length;i++ )
			{
				if( Time.time-last_update_crash>1 )
				{
					last_update_crash = Time.time;
				}
			}
		}
	}
	
	//repair function
	public void Repair()
	{
		damage =0;
	}
	
	private void LateUpdate()
	{
		//disable kinematic after a while (established position)
		if(rigidbody.isKinematic)
		{
			if(Time.time - last_update_kinematic > 2)
			{
				rigidbody.isKinematic =false;
			}
			
			// This runs every frame while kinematic, including the frame that clears it.
			GetComponent<SoundController>().playsounds=false;
		}
	}
}
