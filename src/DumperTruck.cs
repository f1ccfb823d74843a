/*
 * Tips a dumper body and tracks its load as a percentage. FixedUpdate tilts the dipper 0.4 degrees
 * per physics step and mirrors dipper_door to the negated angle. AddPamant(true) adds 25 percent
 * and raises the pamant mesh. In LateUpdate, once the dipper is tipped more than 25 degrees, the
 * load drains 10 percent every 2 seconds. When the load reaches 0, a one-time finish runs: in
 * single-player it can win the level, and in multiplayer it resets the MP destination and awards
 * XP.
 */
using UnityEngine;

public class DumperTruck : Utilaj
{
	public Vehicle vehicle;

	public Transform dipper;

	[HideInInspector]
	public int dipper_dir;

	public int min_angle;

	public int max_angle = -45;

	public Transform dipper_door;

	public int load_percent;

	private bool loading_pamant;

	private float last_update_loading;

	public Transform pamant;

	public Transform pamant_vertical;

	public ParticleSystem falling_particles;

	public ParticleSystem impact_particles;

	public ParticleSystem bena_particles;

	private float last_update_unloading;

	private bool unloaded;

	public AudioSource sound_gravel_falling;

	public AudioSource sound_bena;

	private float last_update_mpaddpamant;

	private void Start()
	{
		pamant.gameObject.SetActive(false);
		pamant_vertical.gameObject.SetActive(false);
	}

	private void FixedUpdate()
	{
		if (dipper_dir == 1)
		{
			// With dipper_dir 1, x steps downward toward max_angle. With -1, it steps back toward
			// min_angle.
			if (Mathf.DeltaAngle(dipper.localEulerAngles.x, max_angle) < 0f)
			{
				dipper.localEulerAngles = new Vector3(dipper.localEulerAngles.x - 0.4f, 0f, 0f);
			}
			dipper_door.localEulerAngles = new Vector3(-dipper.localEulerAngles.x, 0f, 0f);
			if (!sound_bena.isPlaying)
			{
				sound_bena.Play();
			}
		}
		else if (dipper_dir == -1)
		{
			if (Mathf.DeltaAngle(dipper.localEulerAngles.x, min_angle) > 0f)
			{
				dipper.localEulerAngles = new Vector3(dipper.localEulerAngles.x + 0.4f, 0f, 0f);
			}
			dipper_door.localEulerAngles = new Vector3(-dipper.localEulerAngles.x, 0f, 0f);
			if (!sound_bena.isPlaying)
			{
				sound_bena.Play();
			}
		}
		else if (sound_bena.isPlaying)
		{
			sound_bena.Stop();
		}
	}

	private void LateUpdate()
	{
		if (Time.time - last_update_loading < 5f)
		{
			// Integer maths: a load of 75 gives 75*134/100 = 100, and 50 gives 67. The Lerp moves
			// the pamant toward that height by deltaTime of the remaining gap each frame.
			pamant.localPosition = new Vector3(pamant.localPosition.x, Mathf.Lerp(pamant.localPosition.y, load_percent * 134 / 100, Time.deltaTime * 1f), pamant.localPosition.z);
		}
		// DeltaAngle(x, 0) > 25 means the dipper sits more than 25 degrees below zero; for
		// example, x = 330 gives 30.
		if (Mathf.DeltaAngle(dipper.localEulerAngles.x, 0f) > 25f && load_percent > 0)
		{
			if (!falling_particles.isPlaying)
			{
				falling_particles.Play();
			}
			if (!impact_particles.isPlaying)
			{
				impact_particles.Play();
			}
			if (!bena_particles.isPlaying)
			{
				bena_particles.Play();
			}
			if (Time.time - last_update_unloading > 2f)
			{
				// Starting from 25, the load goes 15, then 5, then 0, with the Max clamp stopping
				// it at 0.
				load_percent = Mathf.Max(load_percent - 10, 0);
				last_update_unloading = Time.time;
			}
			pamant.localPosition = new Vector3(pamant.localPosition.x, Mathf.Lerp(pamant.localPosition.y, load_percent * 134 / 100, Time.deltaTime * 1f), pamant.localPosition.z);
			if (!sound_gravel_falling.isPlaying)
			{
				sound_gravel_falling.Play();
			}
		}
		else if (Mathf.DeltaAngle(dipper.localEulerAngles.x, 0f) > 25f && load_percent == 0)
		{
			// The unloaded flag makes the finish run once per emptying; AddPamant(true) clears it.
			if (!unloaded)
			{
				falling_particles.Stop();
				impact_particles.Stop();
				bena_particles.Stop();
				if (sound_gravel_falling.isPlaying)
				{
					sound_gravel_falling.Stop();
				}
				pamant.gameObject.SetActive(false);
				if (Level.multiplayer == 0)
				{
					if (vehicle.main.curr_destination == vehicle.main.maplevel.DestinationPoints.Length - 1 && !vehicle.main.win_or_fail)
					{
						vehicle.main.WinFail(true);
					}
				}
				else
				{
					vehicle.main.SetMPDest(0);
					vehicle.main.PopupXP("GOOD JOB!", 1000);
				}
				unloaded = true;
			}
		}
		else if (Mathf.DeltaAngle(dipper.localEulerAngles.x, 0f) < 25f)
		{
			falling_particles.Stop();
			impact_particles.Stop();
			bena_particles.Stop();
			if (sound_gravel_falling.isPlaying)
			{
				sound_gravel_falling.Stop();
			}
		}
		vehicle.main.progressbar_load_percent.value = load_percent * 0.01f;
		vehicle.main.val_load_progress.text = load_percent + "%";
		// AddPamant(false) runs once more than 0.5 seconds have passed since the last AddPamantMP
		// stamp.
		if (Time.time - last_update_mpaddpamant > 0.5f)
		{
			AddPamant(false);
		}
	}

	public void AddPamant(bool start)
	{
		if (start)
		{
			pamant.gameObject.SetActive(true);
			unloaded = false;
			// The load moves in steps of 0, 25, 50, 75 and 100. At 100, further calls add nothing,
			// and the code at 100 runs only on the step that reaches it.
			if (load_percent + 25 <= 100)
			{
				load_percent += 25;
				if (load_percent == 100)
				{
					if (Level.multiplayer == 0)
					{
						vehicle.main.Panels_Messages[2].Show(true);
						vehicle.main.SetNextDestination();
					}
					else
					{
						// Random.Range with integer bounds leaves out the upper bound, so the
						// destination index is between 1 and 4.
						vehicle.main.SetMPDest(Random.Range(1, 5));
					}
				}
				last_update_loading = Time.time;
				loading_pamant = true;
			}
		}
		else
		{
			loading_pamant = false;
		}
	}

	public void AddPamantMP()
	{
		AddPamant(true);
		last_update_mpaddpamant = Time.time;
	}
}
