/*
 * Drives an excavator's base, boom, stick and bucket from axis inputs and runs a dig-then-dump
 * cycle. In FixedUpdate, each axis whose input magnitude exceeds 0.25 turns its joint by 0.1 +
 * |dir| × 0.75 degrees per physics step, within angle limits, and loops its own sound. LateUpdate
 * moves through can_take_load, then loaded, then unloading. Scooping carves the terrain through
 * deformer. Dumping plays effects for 2.5 seconds and passes the load either to
 * vehicles[0].dumpertruck or, in multiplayer, to multiplayer_gpgs. The icon_in, icon_ok and
 * icon_out objects show which stage the bucket is in.
 */
using UnityEngine;

public class Excavator : MonoBehaviour
{
	public Vehicle vehicle;

	public Transform base_pivot;

	public Transform boom;

	public Transform stick;

	public Transform bucket;

	[HideInInspector]
	public float base_dir;

	[HideInInspector]
	public float boom_dir;

	[HideInInspector]
	public float stick_dir;

	[HideInInspector]
	public float bucket_dir;

	/// <summary>
	/// Each limit is compared with DeltaAngle(x, 0), the negated signed joint angle. For example, x
	/// = 350 reads as 10.
	/// </summary>
	public float boom_up_angle;

	public float boom_down_angle;

	public float stick_up_angle;

	public float stick_down_angle;

	public float bucket_up_angle;

	public float bucket_down_angle;

	public Deformer deformer;

	public Transform follow_point;

	/// <summary>
	/// Set in OnTriggerEnter and cleared when a scoop completes or on trigger exit.
	/// </summary>
	private bool can_take_load;

	private bool loaded;

	private bool unloading;

	private float last_update_unloading;

	public GameObject pamant_cupa;

	public LayerMask myLayerMask;

	public LayerMask bena_layermask;

	private bool added_pamant;

	/// <summary>
	/// Set by LateUpdate to 0 when idle, 1 while digging and 2 while dumping.
	/// </summary>
	public int particles_state;

	public ParticleSystem taking_particles;

	public ParticleSystem falling_particles;

	public ParticleSystem impact_particles;

	public AudioSource sound_loop1;

	public AudioSource sound_loop2;

	public AudioSource sound_loop3;

	public AudioSource sound_loop4;

	public AudioSource sound_gravel_falling;

	public Material mat_sinal_l;

	public Material mat_sinal_r;

	/// <summary>
	/// Horizontal texture offset applied to both mat_sinal materials. A value of 0 leaves their
	/// offsets unchanged.
	/// </summary>
	public float sina_movement;

	public GameObject icon_in;

	public GameObject icon_ok;

	public GameObject icon_out;

	private void Awake()
	{
		icon_in.SetActive(false);
		icon_ok.SetActive(false);
		icon_out.SetActive(true);
	}

	private void Start()
	{
		pamant_cupa.SetActive(false);
		// The deformer is looked up by name only when Level.freeride is 0; otherwise the assigned
		// field is kept.
		if (Level.freeride == 0)
		{
			deformer = GameObject.Find("deformer_sphere").GetComponent<Deformer>();
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		// The bucket counts as open when DeltaAngle(x, 0) > 30; for example, x = 320 gives 40.
		if (!loaded && col.tag == "TerenExcavabil" && Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) > 30f)
		{
			can_take_load = true;
			Debug.Log("Can take a load");
			icon_in.SetActive(true);
			icon_ok.SetActive(false);
			icon_out.SetActive(false);
		}
	}

	private void OnTriggerExit(Collider col)
	{
		// Leaving the trigger before scooping cancels the chance to take a load. Once loaded,
		// exits are ignored.
		if (!loaded && col.tag == "TerenExcavabil")
		{
			can_take_load = false;
		}
	}

	private void LateUpdate()
	{
		if (!can_take_load && !loaded)
		{
			// With no load, icon_ok shows when the bucket is open and icon_out shows otherwise.
			if (Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) > 30f)
			{
				icon_in.SetActive(false);
				icon_ok.SetActive(true);
				icon_out.SetActive(false);
			}
			else
			{
				icon_in.SetActive(false);
				icon_ok.SetActive(false);
				icon_out.SetActive(true);
			}
		}
		// The scoop completes when the bucket curls past +5 degrees; for example, x = 10 reads as
		// -10.
		if (can_take_load && !loaded && Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) < -5f)
		{
			loaded = true;
			can_take_load = false;
			pamant_cupa.SetActive(true);
			// Carves the terrain at the deformer sphere, which LateUpdate keeps on follow_point.
			deformer.SubtractNow();
			deformer.Smooth();
			deformer.SetHeights();
			deformer.SetAlphas();
			taking_particles.Stop();
			particles_state = 0;
			added_pamant = false;
			icon_in.SetActive(false);
			icon_ok.SetActive(true);
			icon_out.SetActive(false);
			Debug.Log("Loaded");
		}
		// Digging particles play while a scoop is possible and the bucket reads below 15.
		if (can_take_load && Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) < 15f)
		{
			if (!taking_particles.isPlaying)
			{
				taking_particles.Play();
			}
			particles_state = 1;
		}
		if (loaded)
		{
			// Tipping the bucket below -5 degrees starts the dump window and clears loaded, so
			// this check fires once per load.
			if (Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) > 5f)
			{
				last_update_unloading = Time.time;
				unloading = true;
				loaded = false;
			}
			// A 15-unit forward ray from falling_particles that hits bena_layermask switches to
			// icon_out.
			if (Physics.Raycast(falling_particles.transform.position, falling_particles.transform.TransformDirection(Vector3.forward), 15f, bena_layermask))
			{
				icon_in.SetActive(false);
				icon_ok.SetActive(false);
				icon_out.SetActive(true);
			}
		}
		if (unloading)
		{
			// The dump window lasts 2.5 seconds from last_update_unloading.
			if (Time.time - last_update_unloading < 2.5f)
			{
				if (Physics.Raycast(falling_particles.transform.position, falling_particles.transform.TransformDirection(Vector3.forward), out var hitInfo, 15f, myLayerMask))
				{
					impact_particles.transform.position = hitInfo.point;
				}
				Debug.DrawRay(falling_particles.transform.position, falling_particles.transform.TransformDirection(Vector3.forward) * 15f, Color.green);
				if (Level.multiplayer == 0)
				{
					// added_pamant limits the transfer to one AddPamant per dump; a new scoop
					// clears it.
					if (Physics.Raycast(falling_particles.transform.position, falling_particles.transform.TransformDirection(Vector3.forward), 15f, bena_layermask) && !added_pamant)
					{
						vehicle.main.vehicles[0].dumpertruck.AddPamant(true);
						added_pamant = true;
					}
				}
				// The effect rotations are fixed in world space so the effects stay the same
				// whatever the bucket's angle.
				falling_particles.transform.eulerAngles = new Vector3(90f, 0f, 0f);
				impact_particles.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				if (!taking_particles.isPlaying)
				{
					taking_particles.Play();
				}
				if (!falling_particles.isPlaying)
				{
					falling_particles.Play();
				}
				if (!impact_particles.isPlaying)
				{
					impact_particles.Play();
				}
				particles_state = 2;
				if (!sound_gravel_falling.isPlaying)
				{
					sound_gravel_falling.Play();
				}
			}
			else
			{
				// When the window closes, the load is finalised: AddPamant(false) in
				// single-player, or a hand-off to the closest truck in multiplayer.
				if (Level.multiplayer == 0)
				{
					vehicle.main.vehicles[0].dumpertruck.AddPamant(false);
				}
				else
				{
					vehicle.main.multiplayer_gpgs.AddPamantToClosest(bucket.transform.position);
				}
				falling_particles.Stop();
				impact_particles.Stop();
				taking_particles.Stop();
				particles_state = 0;
				pamant_cupa.SetActive(false);
				if (sound_gravel_falling.isPlaying)
				{
					sound_gravel_falling.Stop();
				}
				unloading = false;
			}
		}
		if (deformer != null)
		{
			deformer.gameObject.transform.position = new Vector3(follow_point.position.x, follow_point.position.y, follow_point.position.z);
		}
		if (sina_movement != 0f)
		{
			mat_sinal_l.SetTextureOffset("_MainTex", new Vector2(sina_movement, 0f));
			mat_sinal_r.SetTextureOffset("_MainTex", new Vector2(sina_movement, 0f));
		}
	}

	private void FixedUpdate()
	{
		if (base_dir > 0.25f)
		{
			// Speed example: base_dir 1 turns 0.85 degrees per step, and 0.5 turns 0.475.
			base_pivot.localEulerAngles = new Vector3(0f, base_pivot.localEulerAngles.y + (0.1f + Mathf.Abs(base_dir) * 0.75f), 0f);
			if (!sound_loop1.isPlaying)
			{
				sound_loop1.Play();
			}
		}
		else if (base_dir < -0.25f)
		{
			base_pivot.localEulerAngles = new Vector3(0f, base_pivot.localEulerAngles.y - (0.1f + Mathf.Abs(base_dir) * 0.75f), 0f);
			if (!sound_loop1.isPlaying)
			{
				sound_loop1.Play();
			}
		}
		else if (sound_loop1.isPlaying)
		{
			sound_loop1.Stop();
		}
		if (boom_dir > 0.25f)
		{
			// Both limits are shifted by +1 on the rising side and by -1 on the falling side,
			// which gives the joint room to move back off whichever limit it stopped at.
			if (Mathf.DeltaAngle(boom.localEulerAngles.x, 0f) < boom_up_angle + 1f && Mathf.DeltaAngle(boom.localEulerAngles.x, 0f) > boom_down_angle + 1f)
			{
				boom.localEulerAngles = new Vector3(boom.localEulerAngles.x + (0.1f + Mathf.Abs(boom_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop2.isPlaying)
			{
				sound_loop2.Play();
			}
		}
		else if (boom_dir < -0.25f)
		{
			if (Mathf.DeltaAngle(boom.localEulerAngles.x, 0f) < boom_up_angle - 1f && Mathf.DeltaAngle(boom.localEulerAngles.x, 0f) > boom_down_angle - 1f)
			{
				boom.localEulerAngles = new Vector3(boom.localEulerAngles.x - (0.1f + Mathf.Abs(boom_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop2.isPlaying)
			{
				sound_loop2.Play();
			}
		}
		else if (sound_loop2.isPlaying)
		{
			sound_loop2.Stop();
		}
		// The stick's sign is inverted: a negative stick_dir increases its x angle.
		if (stick_dir < -0.25f)
		{
			if (Mathf.DeltaAngle(stick.localEulerAngles.x, 0f) < stick_up_angle + 1f && Mathf.DeltaAngle(stick.localEulerAngles.x, 0f) > stick_down_angle + 1f)
			{
				stick.localEulerAngles = new Vector3(stick.localEulerAngles.x + (0.1f + Mathf.Abs(stick_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop3.isPlaying)
			{
				sound_loop3.Play();
			}
		}
		else if (stick_dir > 0.25f)
		{
			if (Mathf.DeltaAngle(stick.localEulerAngles.x, 0f) < stick_up_angle - 1f && Mathf.DeltaAngle(stick.localEulerAngles.x, 0f) > stick_down_angle - 1f)
			{
				stick.localEulerAngles = new Vector3(stick.localEulerAngles.x - (0.1f + Mathf.Abs(stick_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop3.isPlaying)
			{
				sound_loop3.Play();
			}
		}
		else if (sound_loop3.isPlaying)
		{
			sound_loop3.Stop();
		}
		if (bucket_dir > 0.25f)
		{
			if (Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) < bucket_up_angle + 1f && Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) > bucket_down_angle + 1f)
			{
				bucket.localEulerAngles = new Vector3(bucket.localEulerAngles.x + (0.1f + Mathf.Abs(bucket_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop4.isPlaying)
			{
				sound_loop4.Play();
			}
		}
		else if (bucket_dir < -0.25f)
		{
			if (Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) < bucket_up_angle - 1f && Mathf.DeltaAngle(bucket.localEulerAngles.x, 0f) > bucket_down_angle - 1f)
			{
				bucket.localEulerAngles = new Vector3(bucket.localEulerAngles.x - (0.1f + Mathf.Abs(bucket_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop4.isPlaying)
			{
				sound_loop4.Play();
			}
		}
		else if (sound_loop4.isPlaying)
		{
			sound_loop4.Stop();
		}
	}
}
