/*
 * Runs a tow crane: input values base_dir and hook_dir, set from outside, swing the base pivot and
 * stretch the chain in FixedUpdate, each with its own looping sound. The hook follows its target
 * point every frame. A trigger with a towable car attaches that car through a CharacterJoint,
 * starts the alternating sirens and advances the destination. A later checkpoint trigger releases
 * the car, counts the delivery and hides that checkpoint.
 */
using UnityEngine;

public class TowTruck : MonoBehaviour
{
    public Vehicle vehicle;
    public float lant_in_scale = 1f;
    public float lant_out_scale = 15f;
    public Transform base_pivot;
    public Transform extending_chain;
    public Transform hook;
    public Transform hook_pos;
    [HideInInspector]
    public float base_dir = 0f;
    [HideInInspector]
    public float hook_dir = 0f;
    public float baza_angle_max;
    public float baza_angle_min;
    Transform currCar;
    public Transform car_pos;
    bool car_taken=false;

	public AudioSource sound_loop1;
	public AudioSource sound_loop2;

	void Start()
	{
		Siren_L.SetActive (false);
		Siren_R.SetActive (false);
		// Starts at index 2 and hides only odd indices, so points 3, 5, 7… begin inactive.
		for (int i = 2; i < vehicle.main.maplevel.DestinationPoints.Length; i++) 
		{
			if(i%2!=0)vehicle.main.maplevel.DestinationPoints[i].gameObject.SetActive (false);
		}
	}

    void Update()
    {
        hook.position = hook_pos.position;
    }
    CharacterJoint car_joint;
    bool can_take_car = true;
    void LateUpdate()
    {
		// Zeroes x and z tilt so the chain and hook always hang upright, keeping only their
		// heading.
		extending_chain.eulerAngles = new Vector3(0, extending_chain.eulerAngles.y, 0);
		hook.eulerAngles = new Vector3(0, hook.eulerAngles.y, 0);
        // The hook moves every frame, so the joint anchor is re-set to keep the car hanging from
        // the hook's current spot.
        if (car_joint != null)car_joint.anchor = hook.localPosition;
		if (siren_on) 
		{
			// Right siren is on between 0.5 s and 1.5 s after its timer; left is off over that
			// window, so the two lights alternate.
			if (Time.time - last_update_sirenR > 0.5f)Siren_R.SetActive (true);
			if (Time.time - last_update_sirenR > 1.5f)
			{
				Siren_R.SetActive (false);
				last_update_sirenR = Time.time;
			}
			if (Time.time - last_update_sirenL > 0.5f)Siren_L.SetActive (false);
			if (Time.time - last_update_sirenL > 1.5f)
			{
				Siren_L.SetActive (true);
				last_update_sirenL = Time.time;
			}
		}
    }

	bool siren_on=false;
	float last_update_sirenL;
	float last_update_sirenR;
	public GameObject Siren_L;
	public GameObject Siren_R;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "checkpoint" && currCar!=null)
        {
            // Deletes the joint, which frees the car.
            Destroy(car_joint);
            // Untagging stops the delivered car from matching "towable_car" and being picked up
            // again.
            currCar.tag = "Untagged";
            currCar = null;
            can_take_car = true;
            car_taken = false;
            vehicle.main.cars_transported += 1;
            // Moves to the next destination only if one exists past the current index.
            if (vehicle.main.curr_destination + 1 < vehicle.main.maplevel.DestinationPoints.Length)
            {
                vehicle.main.SetNextDestination();
            }
            col.gameObject.SetActive(false);
        }
		if (col.tag == "towable_car" && can_take_car)
        {
            // Cleared before joint setup so a second trigger can't add another joint while a car
            // is held.
            can_take_car = false;
            car_taken = true;
            currCar = col.transform;
			currCar.gameObject.GetComponent<Point> ().Hide ();
            // Snaps the car onto the hook before connecting, so the joint starts with no gap.
            currCar.position = hook.position;
            gameObject.AddComponent<CharacterJoint>();
            car_joint = GetComponent<CharacterJoint>();
            car_joint.anchor = hook.localPosition;
            car_joint.axis = new Vector3(1, 0, 0);
            car_joint.autoConfigureConnectedAnchor = false;
            car_joint.connectedAnchor = new Vector3(0f, 0f, 0f);
            car_joint.swingAxis = new Vector3(0, 1, 0);
            car_joint.connectedBody = currCar.GetComponent<Rigidbody>();

            SoftJointLimit tt = car_joint.swing1Limit;
            tt.limit = 80f;
            car_joint.swing1Limit = tt;

            SoftJointLimit t2 = car_joint.swing2Limit;
            // A zero swing2 limit locks the second swing axis, so the car swings only around
            // swingAxis, up to 80°, and twists within ±25°.
            t2.limit = 0;
            car_joint.swing2Limit = t2;

            SoftJointLimit t3 = car_joint.highTwistLimit;
            t3.limit = 25f;
            car_joint.highTwistLimit = t3;

            SoftJointLimit t4 = car_joint.lowTwistLimit;
            t4.limit = -25f;
            car_joint.lowTwistLimit = t4;
			siren_on = true;
			vehicle.main.Panels_Messages [11].Show (true);
            vehicle.main.SetNextDestination();
        }
    }
    void FixedUpdate()
    {
        // Input within ±0.25 is a dead zone that stops the sound. Otherwise the angle steps by 0.1
        // + |base_dir|·0.75 degrees each physics step. For example, -1 gives 0.85°.
        if (base_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(base_pivot.localEulerAngles.z,0) < baza_angle_max + 1)
            {
                if (Mathf.DeltaAngle(base_pivot.localEulerAngles.z, 0) > baza_angle_min + 1)
                {
                    base_pivot.localEulerAngles = new Vector3(0f, -90f, base_pivot.localEulerAngles.z + (0.1f+ Mathf.Abs(base_dir)*0.75f));
                }
            }
			if (!sound_loop1.isPlaying) 
			{
				sound_loop1.Play ();
			}
        }
        else if (base_dir > 0.25f)
        {
            if (Mathf.DeltaAngle(base_pivot.localEulerAngles.z, 0) > baza_angle_min-1)
            {
                if (Mathf.DeltaAngle(base_pivot.localEulerAngles.z, 0) <  baza_angle_max-1)
                {
                    base_pivot.localEulerAngles = new Vector3(0f, -90f, base_pivot.localEulerAngles.z - (0.1f + Mathf.Abs(base_dir) * 0.75f));
                }
            }
			if (!sound_loop1.isPlaying) 
			{
				sound_loop1.Play ();
			}
        }
		else 
		{
			if (sound_loop1.isPlaying)
			{
				sound_loop1.Stop();
			}
		}
        if (hook_dir > 0.25f)
        {
            // The chain grows by 0.15·hook_dir per step. For example, hook_dir 1 adds 0.15. The
            // limit check runs before the step is added.
            if (extending_chain.localScale.y < lant_out_scale)extending_chain.localScale = new Vector3(1f, extending_chain.localScale.y + 0.15f * hook_dir, 1f);
			if (!sound_loop2.isPlaying) 
			{
				sound_loop2.Play ();
			}
        }
        else if (hook_dir < -0.25f)
        {
            if (extending_chain.localScale.y > lant_in_scale) extending_chain.localScale = new Vector3(1f, extending_chain.localScale.y + 0.15f * hook_dir, 1f);
			if (!sound_loop2.isPlaying) {
				sound_loop2.Play ();
			}
		}else 
		{
			if (sound_loop2.isPlaying)
			{
				sound_loop2.Stop();
			}
		}
    }
}
