/*
 * Runs a two-joint arm from one input value and handles a pick, carry and empty cycle for objects
 * tagged garbage. FixedUpdate turns both joints by base_dir within angle limits and plays or stops
 * their loop sounds. OnTriggerEnter selects an object when the base joint is near rest. LateUpdate
 * advances the cycle by the base joint's angle: past 15 degrees the object is held at
 * garbage_pos_in, past 130 it is counted once, and back under 10 it is released. The three bool
 * fields carry that state between frames.
 */
using UnityEngine;

public class GarbageTruck : MonoBehaviour
{
    public Vehicle vehicle;
    public Transform brat_baza;
    public Transform brat_2;

    /// <summary>
    /// Signed input shared by both joints; values within 0.25 of zero count as no input, and the
    /// magnitude scales each physics step.
    /// </summary>
    [HideInInspector]
    public float base_dir;
    public float baza_angle_max;
    public float baza_angle_min;
    public float brat_2_angle_max;
    public float brat_2_angle_min;

    Transform currGarbage;
    public Transform garbage_pos_in;

    bool can_take_garbage;
    bool garbage_taken;
    bool garbage_emptied;
    public ParticleSystem garbage_fall_particles;

    public AudioSource sound_loop1;
    public AudioSource sound_loop2;
    public AudioSource sound_garbage_fall;

    void LateUpdate()
    {
        // Take garbage
        if (can_take_garbage && !garbage_taken)
        {
            if (currGarbage != null)
            {
                // DeltaAngle(z, 0) is the wrapped negation of z, so z = 340 gives 20 and passes;
                // the base must have swung more than 15 degrees toward negative z.
                if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) > 15f)
                {
                    garbage_taken = true;
                    can_take_garbage = false;

                    currGarbage.GetComponent<Rigidbody>().isKinematic = true;
                    // Index 1 is the second BoxCollider found on the object and its children; it
                    // stays off while carried and is re-enabled at release.
                    currGarbage.GetComponentsInChildren<BoxCollider>()[1].enabled = false;
                }
            }
        }

        // Throw garbage
        if (garbage_taken)
        {
            if (currGarbage != null)
            {
                // The object is kinematic and not parented to the arm, so its pose is written
                // again every frame it is held.
                currGarbage.position = garbage_pos_in.position;
                currGarbage.eulerAngles = garbage_pos_in.eulerAngles;
                if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) > 130f)
                {
                    if (!garbage_emptied)
                    {
                        garbage_fall_particles.Play();
                        sound_garbage_fall.Play();
                        vehicle.main.collected_garbages++;
                        // Clearing the tag stops OnTriggerEnter from selecting this object again.
                        currGarbage.tag = "Untagged";
                        // A new destination is set only while the count is still below the level's
                        // target.
                        if(vehicle.main.collected_garbages < vehicle.main.maplevel.garbages_to_collect){
                            vehicle.main.SetNextDestination();
                        }
                        // Latches so the block above runs once per load while the arm stays past
                        // 130 degrees for many frames.
                        garbage_emptied = true;
                    }
                }
                if (garbage_emptied)
                {
                    if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) < 10f)
                    {
                        garbage_emptied = false;
                        garbage_taken = false;
                        // can_take_garbage goes true, but with currGarbage cleared below, the take
                        // step waits for a new trigger.
                        can_take_garbage = true;
                        currGarbage.GetComponent<Rigidbody>().isKinematic = false;
                        currGarbage.GetComponentsInChildren<BoxCollider>()[1].enabled = true;
                        currGarbage = null;
                    }
                }
            }
        }


    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "garbage")
        {
            // Contacts are accepted only with the base near rest, so touches during a lift are
            // ignored.
            if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) < 10f)
            {
                Debug.Log("Can take garbage");
                can_take_garbage = true;
                currGarbage = col.transform;
                currGarbage.gameObject.GetComponent<Garbage>().Hide();
            }
        }
    }

    /// <summary>
    /// Each step is 0.1 plus a scaled input, so base_dir 1 turns the base 0.85 degrees; limits are
    /// tested before the step, so a joint can stop up to one step past its limit.
    /// </summary>
    void FixedUpdate()
    {
        if (base_dir > 0.25f)
        {
            // Raising z lowers DeltaAngle, so in this direction the limit that stops motion is the
            // inner test against baza_angle_min + 1.
            if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) < baza_angle_max + 1)
            {
                if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) > baza_angle_min + 1)
                {
                    brat_baza.localEulerAngles = new Vector3(0f, 0f, brat_baza.localEulerAngles.z + (0.1f + Mathf.Abs(base_dir) * 0.75f));
                }
            }
            if (!sound_loop1.isPlaying) { sound_loop1.Play(); }
        }
        else if (base_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) > baza_angle_min - 1)
            {
                if (Mathf.DeltaAngle(brat_baza.localEulerAngles.z, 0) < baza_angle_max - 1)
                {
                    brat_baza.localEulerAngles = new Vector3(0f, 0f, brat_baza.localEulerAngles.z - (0.1f + Mathf.Abs(base_dir) * 0.75f));
                }
            }
            if (!sound_loop1.isPlaying) { sound_loop1.Play(); }
        }
        else
        {
            if (sound_loop1.isPlaying) { sound_loop1.Stop(); }
        }

        // The second joint follows the same base_dir but turns the other way, stepping 0.1 +
        // |base_dir| * 0.1 here and 0.1 + |base_dir| * 0.55 in the negative branch.
        if (base_dir > 0.25f)
        {
            if (Mathf.DeltaAngle(brat_2.localEulerAngles.z, 0) > brat_2_angle_min - 1)
            {
                if (Mathf.DeltaAngle(brat_2.localEulerAngles.z, 0) < brat_2_angle_max - 1)
                {
                    brat_2.localEulerAngles = new Vector3(0f, 0f, brat_2.localEulerAngles.z - (0.1f + Mathf.Abs(base_dir) * 0.1f));
                }
            }
            if (!sound_loop2.isPlaying) { sound_loop2.Play(); }
        }
        else if (base_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(brat_2.localEulerAngles.z, 0) < brat_2_angle_max + 1)
            {
                if (Mathf.DeltaAngle(brat_2.localEulerAngles.z, 0) > brat_2_angle_min + 1)
                {
                    brat_2.localEulerAngles = new Vector3(0f, 0f, brat_2.localEulerAngles.z + (0.1f + Mathf.Abs(base_dir) * 0.55f));
                }
            }
            if (!sound_loop2.isPlaying) { sound_loop2.Play(); }
        }
        else {
            if(sound_loop2.isPlaying){ sound_loop2.Stop(); }
        }


    }
}
