/*
 * Counts pallets on a flatbed and eases its three walls open or closed. LateUpdate counts "pallet"
 * objects whose positions lie inside inside_trigger_col and writes the count to
 * vehicle.main.loaded_pallets. Open, Close and OpenClose only set flags; FixedUpdate then moves
 * wall_back, wall_left and wall_right toward the matching z angles. SpawnLoadMP and DespawnLoadMP
 * create or destroy the load_mp instance and set load_state.
 */
using UnityEngine;

public class FlatBedTrailer : MonoBehaviour
{
	public Vehicle vehicle;

	public Transform wall_left;

	public Transform wall_right;

	public Transform wall_back;

	private bool is_closed;

	private bool close;

	private bool open;

	public BoxCollider inside_trigger_col;

	private float last_update_check;

	private GameObject[] objs_to_check;

	public Transform load_spawn_mp;

	private GameObject load_mp;

	public int load_state;

	private void Start()
	{
		objs_to_check = GameObject.FindGameObjectsWithTag("pallet");
	}

	private void LateUpdate()
	{
		if (Time.time - last_update_check > 3f)
		{
			int curr_pallets = 0;
			for (int i = 0; i < objs_to_check.Length; i++)
			{
				// Destroyed pallets compare equal to null in Unity, so the count skips them
				// without the list being queried again.
				if (objs_to_check[i] != null && inside_trigger_col.bounds.Contains(objs_to_check[i].transform.position))
				{
					curr_pallets++;
				}
			}
			vehicle.main.loaded_pallets = curr_pallets;
		}
	}

	/// <summary>
	/// is_closed starts false, so the first call closes the walls.
	/// </summary>
	public void OpenClose()
	{
		if (is_closed)
		{
			Open();
		}
		else
		{
			Close();
		}
	}

	public void Close()
	{
		close = true;
		open = false;
		is_closed = true;
	}

	public void Open()
	{
		open = true;
		close = false;
		is_closed = false;
	}

	private void FixedUpdate()
	{
		if (close)
		{
			// With t = deltaTime, each step covers that fraction of the remaining angle; a 0.02
			// step, for example, moves 2 percent, so the walls approach their target gradually.
			wall_back.localEulerAngles = new Vector3(wall_back.localEulerAngles.x, wall_back.localEulerAngles.y, Mathf.LerpAngle(wall_back.localEulerAngles.z, -179f, Time.deltaTime * 1f));
			wall_left.localEulerAngles = new Vector3(wall_left.localEulerAngles.x, wall_left.localEulerAngles.y, Mathf.Lerp(wall_left.localEulerAngles.z, 1f, Time.deltaTime * 1f));
			wall_right.localEulerAngles = new Vector3(wall_right.localEulerAngles.x, wall_right.localEulerAngles.y, Mathf.LerpAngle(wall_right.localEulerAngles.z, -1f, Time.deltaTime * 1f));
		}
		else if (open)
		{
			wall_back.localEulerAngles = new Vector3(wall_back.localEulerAngles.x, wall_back.localEulerAngles.y, Mathf.LerpAngle(wall_back.localEulerAngles.z, -1f, Time.deltaTime * 1f));
			wall_left.localEulerAngles = new Vector3(wall_left.localEulerAngles.x, wall_left.localEulerAngles.y, Mathf.LerpAngle(wall_left.localEulerAngles.z, 179f, Time.deltaTime * 1f));
			wall_right.localEulerAngles = new Vector3(wall_right.localEulerAngles.x, wall_right.localEulerAngles.y, Mathf.LerpAngle(wall_right.localEulerAngles.z, -179f, Time.deltaTime * 1f));
		}
	}

	public void SpawnLoadMP()
	{
		if (load_mp != null)
		{
			Destroy(load_mp);
		}
		vehicle.StopMe();
		load_mp = (GameObject)Instantiate(Resources.Load("load_mp"), load_spawn_mp.position, load_spawn_mp.rotation);
		// The pallet list is queried again so that the newly spawned pallets are counted.
		objs_to_check = GameObject.FindGameObjectsWithTag("pallet");
		load_state = 1;
	}

	public void DespawnLoadMP()
	{
		if (load_mp != null)
		{
			Destroy(load_mp);
		}
		load_state = 0;
	}
}
