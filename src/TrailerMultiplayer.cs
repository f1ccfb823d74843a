/*
 * Trailer whose pose follows syncPosition and syncRotation, which other code sets, easing part way
 * toward them each frame. Awake turns all five lights off and starts the targets at the world
 * origin with no rotation, so until they are set the trailer eases toward the origin.
 */
using UnityEngine;

public class TrailerMultiplayer : MonoBehaviour 
{
	[HideInInspector]
	public Rigidbody rigidbody;
	[HideInInspector]
	public Vector3 syncPosition;
	[HideInInspector]
	public Quaternion syncRotation;
	[HideInInspector]
	public Vector3 syncVelocity; 
	public VehicleLight stops;
	public VehicleLight blinkers_left;
	public VehicleLight blinkers_right;
	public VehicleLight pozitii_spate;
	public VehicleLight rear_lights;	
	public Transform Wheel_FL;
	public Transform Wheel_FR;
	public Transform Wheel_ML;
	public Transform Wheel_MR;
	public Transform Wheel_RL;
	public Transform Wheel_RR;

	private void Awake () 
	{
		rigidbody = (Rigidbody)GetComponent(typeof(Rigidbody));
		
		stops.TurnLight(false);
		
		pozitii_spate.TurnLight(false);
		
		blinkers_left.TurnLight(false);
		
		blinkers_right.TurnLight(false);
		
		rear_lights.TurnLight(false);
		
		syncPosition = Vector3.zero;
		syncRotation = Quaternion.identity;
	}

	private void LateUpdate()
	{
		// The blend factor is deltaTime·15, about 0.25 at 60 fps, which closes a quarter of the
		// remaining gap per frame.
		transform.position = Vector3.Lerp (transform.position, syncPosition, Time.deltaTime * 15);
		transform.rotation = Quaternion.Lerp (transform.rotation, syncRotation, Time.deltaTime * 15);
	}
}
