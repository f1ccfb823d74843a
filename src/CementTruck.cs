/*
 * Runs the refill and unload phases of a cement mixer from trigger zones. Entering a
 * "ciment_refill" or "ciment_unload" trigger starts the sound and particles, makes the Rigidbody
 * kinematic and stamps the shared last_update_refill time. Four seconds later LateUpdate stops the
 * effects and frees the body. After a refill it also shows message panel 9 and may advance the
 * destination. FixedUpdate spins cifa_rotibila once rotate_cifa is set.
 */
using UnityEngine;

public class CementTruck : MonoBehaviour
{
	public Vehicle vehicle;

	public Transform cifa_rotibila;

	public Transform ciment_cifa;

	public ParticleSystem refill_particles;

	public ParticleSystem refill_particles_impact;

	public ParticleSystem fall_particles;

	public ParticleSystem fall_particles_impact;

	public ParticleSystem rotate_particles;

	private bool refilling_cement;

	private float last_update_refill;

	private bool unloading_cement;

	public AudioSource sound_cement_falling;

	private bool rotate_cifa;

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "ciment_refill")
		{
			sound_cement_falling.Play();
			refill_particles.Play();
			refill_particles_impact.Play();
			last_update_refill = Time.time;
			refilling_cement = true;
			GetComponent<Rigidbody>().isKinematic = true;
			rotate_cifa = true;
			ciment_cifa.gameObject.SetActive(true);
			rotate_particles.Play();
		}
		if (col.tag == "ciment_unload")
		{
			sound_cement_falling.Play();
			fall_particles.Play();
			fall_particles_impact.Play();
			last_update_refill = Time.time;
			unloading_cement = true;
			GetComponent<Rigidbody>().isKinematic = true;
			col.gameObject.GetComponent<Point>().Hide();
			ciment_cifa.gameObject.SetActive(false);
			rotate_particles.Stop();
			// The count is set to 1 here, and the LateUpdate timeout then adds one, so a finished
			// unload leaves it at 2.
			vehicle.main.cements_transported = 1;
		}
	}

	private void LateUpdate()
	{
		if (refilling_cement && Time.time - last_update_refill > 4f)
		{
			sound_cement_falling.Stop();
			refilling_cement = false;
			refill_particles.Stop();
			refill_particles_impact.Stop();
			vehicle.main.Panels_Messages[9].Show(true);
			GetComponent<Rigidbody>().isKinematic = false;
			// SetNextDestination is called only while curr_destination is below the number of
			// destination points.
			if (vehicle.main.curr_destination < vehicle.main.maplevel.DestinationPoints.Length)
			{
				vehicle.main.SetNextDestination();
			}
		}
		if (unloading_cement && Time.time - last_update_refill > 4f)
		{
			sound_cement_falling.Stop();
			unloading_cement = false;
			fall_particles.Stop();
			fall_particles_impact.Stop();
			GetComponent<Rigidbody>().isKinematic = false;
			vehicle.main.cements_transported++;
		}
	}

	private void FixedUpdate()
	{
		if (rotate_cifa)
		{
			cifa_rotibila.Rotate(0f, 0f, 2.5f);
			// Above 10 km/h, ciment_cifa tilts by steering × 10 degrees; for example, steering 0.5
			// gives 5. At lower speeds it keeps its last tilt.
			if (vehicle.vehicleController.vehicleSpeed_Km > 10f)
			{
				ciment_cifa.localEulerAngles = new Vector3(0f, 0f, vehicle.vehicleController.steering * 10f);
			}
		}
	}
}
