/*
 * Tilts a hauler's dipper and counts rocks in its load area. FixedUpdate turns the dipper 0.4
 * degrees per physics step in the direction set from outside through dipper_dir, and loops
 * sound_bena while it moves. LateUpdate counts the "rock"-tagged objects whose positions fall
 * inside trigger_incarcatura's bounds and writes the count to vehicle.main.transported_rocks.
 * SpawnRocksMP swaps in a new rocks_mp instance and sets rocks_state to 1; UnloadedRocksMP sets it
 * back to 0.
 */
using UnityEngine;

public class CatHaul : MonoBehaviour
{
	public Vehicle vehicle;

	public Transform dipper;

	[HideInInspector]
	public int dipper_dir;

	public int min_angle;

	public int max_angle = -45;

	public BoxCollider trigger_incarcatura;

	private GameObject[] rocks;

	private float last_update_check;

	public AudioSource sound_bena;

	public Transform rocks_spawn_mp;

	private GameObject rocks_mp;

	public int rocks_state;

	private void Start()
	{
		rocks = GameObject.FindGameObjectsWithTag("rock");
	}

	private void LateUpdate()
	{
		if (Time.time - last_update_check > 2f)
		{
			int curr_rocks = 0;
			for (int i = 0; i < rocks.Length; i++)
			{
				if (rocks[i] != null && trigger_incarcatura.bounds.Contains(rocks[i].transform.position))
				{
					curr_rocks++;
				}
			}
			vehicle.main.transported_rocks = curr_rocks;
		}
	}

	private void FixedUpdate()
	{
		if (dipper_dir == 1)
		{
			// DeltaAngle gives the signed shortest turn from the current angle to max_angle. For
			// example, x = 300 (-60) against -45 gives 15, so the dipper steps up until it reaches
			// -45.
			if (Mathf.DeltaAngle(dipper.localEulerAngles.x, max_angle) > 0f)
			{
				dipper.localEulerAngles = new Vector3(dipper.localEulerAngles.x + 0.4f, 0f, 0f);
			}
			if (!sound_bena.isPlaying)
			{
				sound_bena.Play();
			}
		}
		else if (dipper_dir == -1)
		{
			if (Mathf.DeltaAngle(dipper.localEulerAngles.x, min_angle) < 0f)
			{
				dipper.localEulerAngles = new Vector3(dipper.localEulerAngles.x - 0.4f, 0f, 0f);
			}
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

	public void SpawnRocksMP()
	{
		if (rocks_mp != null)
		{
			Destroy(rocks_mp);
		}
		vehicle.StopMe();
		rocks_mp = (GameObject)Instantiate(Resources.Load("rocks_mp"), rocks_spawn_mp.position, rocks_spawn_mp.rotation);
		rocks_state = 1;
		// The rock list is queried again so that the rocks just spawned are counted.
		rocks = GameObject.FindGameObjectsWithTag("rock");
	}

	public void UnloadedRocksMP()
	{
		rocks_state = 0;
	}
}
