/*
 * Spins the four wheel meshes each physics step in proportion to the body's speed, left pair one
 * way and right pair the other about local X.
 */
using UnityEngine;

public class TowableCar : MonoBehaviour
{
	public new Rigidbody rigidbody;
	public Transform wheel_fl;
	public Transform wheel_fr;
	public Transform wheel_rl;
	public Transform wheel_rr;
	private Vector3 wheel_rotation = new Vector3(0f,0f,0f);
	private Vector3 wheel_rotation2 = new Vector3(0f,0f,0f);


	private void Awake () 
	{
		rigidbody = GetComponent<Rigidbody> ();
	}

	private void FixedUpdate()
	{
		// 1.5·3 gives 4.5 degrees per unit of speed per step, so a speed of 10 turns each wheel 45
		// degrees per fixed step.
		wheel_rotation	= new Vector3	(rigidbody.velocity.magnitude*(1.5f*3f)	,0f,0f);
		wheel_rotation2	= new Vector3	(-rigidbody.velocity.magnitude*(1.5f*3f),0f,0f);
		
		wheel_fl.Rotate	(wheel_rotation);
		wheel_fr.Rotate	(wheel_rotation2);
		wheel_rl.Rotate	(wheel_rotation);
		wheel_rr.Rotate	(wheel_rotation2);
	}
}
