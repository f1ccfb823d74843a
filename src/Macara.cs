/*
 * Drives a four-part lifting rig from four signed inputs and carries one pallet-tagged object at a
 * time. FixedUpdate turns the base about y without limit, tilts a joint about x within limits,
 * slides a section along local z and stretches the chain by its y scale; each part's loop sound
 * plays only while its input is beyond the 0.25 deadband. LateUpdate pins the hook to hook_pos,
 * keeps hook and chain level, and carries any grabbed object at container_pos. OnTriggerEnter
 * grabs an object and Unhook releases it.
 */
using UnityEngine;

public class Macara : MonoBehaviour
{
    public Vehicle vehicle;
    public Transform baza;
    public Transform brat_rotibil;
    public Transform brat_extensibil;
    public Transform lant_extensibil;
    public Transform hook;
    public Transform hook_pos;

    [HideInInspector]
    public float baza_dir;
    [HideInInspector]
    public float brat_dir;
    [HideInInspector]
    public float bratext_dir;
    [HideInInspector]
    public float lant_dir;

    public float brat_angle_max;
    public float brat_angle_min;
    public float bratext_in_pos = 3.666f;
    public float bratext_out_pos = 10.4f;
    public float lant_in_scale = 1;
    public float lant_out_scale = 5;

    Transform currContainer;
    public Transform container_pos;

    /// <summary>
    /// Starts true and is cleared while an object is held; Unhook sets it back.
    /// </summary>
    bool can_take_container = true;
    bool container_taken;

    public BoxCollider inside_trailer_trigger;

    public AudioSource sound_loop1;
    public AudioSource sound_loop2;
    public AudioSource sound_loop3;
    public AudioSource sound_loop4;

    public Material mat_sinal_l;
    public Material mat_sinal_r;
    public float sina_movement;

    void LateUpdate()
    {
        hook.position = hook_pos.position;
        // Only world yaw is kept, so the hook and chain hang level however the joints above tilt.
        hook.eulerAngles = new Vector3(0f, hook.eulerAngles.y, 0f);
        lant_extensibil.eulerAngles = new Vector3(0f, lant_extensibil.eulerAngles.y, 0f);

        // Container
        if (currContainer != null)
        {
            currContainer.position = container_pos.position;
            // The carried object is kinematic and not parented, so its pose is written every
            // frame; its yaw is the hook's plus 90 degrees.
            currContainer.eulerAngles = new Vector3(0f, hook.eulerAngles.y + 90f, 0f);
        }


        // Sync ligths
        if (sina_movement != 0)
        {
            mat_sinal_l.SetTextureOffset("_MainTex", new Vector2(sina_movement, 0));
            mat_sinal_r.SetTextureOffset("_MainTex", new Vector2(sina_movement, 0));
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "pallet")
        {
            // The first pallet to touch while the rig is free is taken; later contacts are ignored
            // until Unhook.
            if (can_take_container)
            {
                can_take_container = false;
                container_taken = true;
                currContainer = col.transform;
                currContainer.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }

    /// <summary>
    /// Restores physics and allows the next grab; with nothing held it does nothing. A grab needs a
    /// fresh trigger entry, so the released object is not retaken while it stays inside the
    /// trigger.
    /// </summary>
    public void Unhook()
    {
        if (currContainer != null)
        {
            currContainer.GetComponent<Rigidbody>().isKinematic = false;
            currContainer = null;
            can_take_container = true;
        }
    }

    void FixedUpdate()
    {

        // Baza
        if (baza_dir > 0.25f)
        {
            // The base has no limits; input 1 turns it 0.45 degrees per physics step.
            baza.localEulerAngles = new Vector3(0f, baza.localEulerAngles.y + (0.1f + Mathf.Abs(baza_dir) * 0.35f), 0f);
            if (!sound_loop1.isPlaying) { sound_loop1.Play(); }
        }
        else if (baza_dir < -0.25f)
        {
            baza.localEulerAngles = new Vector3(0f, baza.localEulerAngles.y - (0.1f + Mathf.Abs(baza_dir) * 0.35f), 0f);
            if (!sound_loop1.isPlaying) { sound_loop1.Play(); }
        }
        else
        {
            if (sound_loop1.isPlaying) { sound_loop1.Stop(); }
        }

        // Brat Rotibil
        if (brat_dir > 0.25f)
        {
            // Steps 0.05 + |brat_dir| * 0.25, so input 1 gives 0.3 degrees; positive input lowers
            // x, which raises DeltaAngle, so the inner test against brat_angle_max - 1 stops it.
            if (Mathf.DeltaAngle(brat_rotibil.localEulerAngles.x, 0) > brat_angle_min - 1)
            {
                if (Mathf.DeltaAngle(brat_rotibil.localEulerAngles.x, 0) < brat_angle_max - 1)
                {
                    brat_rotibil.localEulerAngles = new Vector3(brat_rotibil.localEulerAngles.x - (0.05f + Mathf.Abs(brat_dir) * 0.25f), 0f, 0f);
                }
            }
            if (!sound_loop2.isPlaying) { sound_loop2.Play(); }
        }
        else if (brat_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(brat_rotibil.localEulerAngles.x, 0) < brat_angle_max + 1)
            {
                if (Mathf.DeltaAngle(brat_rotibil.localEulerAngles.x, 0) > brat_angle_min + 1)
                {
                    brat_rotibil.localEulerAngles = new Vector3(brat_rotibil.localEulerAngles.x + (0.05f + Mathf.Abs(brat_dir) * 0.25f), 0f, 0f);
                }
            }
            if (!sound_loop2.isPlaying) { sound_loop2.Play(); }
        }
        else
        {
            if (sound_loop2.isPlaying) { sound_loop2.Stop(); }
        }

        // Brat Extensibil
        if (bratext_dir > 0.25f)
        {
            // Limits are tested before the 0.1 * input step, so the section can pass
            // bratext_out_pos by up to one step.
            if (brat_extensibil.localPosition.z < bratext_out_pos)
            {
                brat_extensibil.localPosition = new Vector3(brat_extensibil.localPosition.x, brat_extensibil.localPosition.y, brat_extensibil.localPosition.z + 0.1f * bratext_dir);
            }
            if (!sound_loop3.isPlaying) { sound_loop3.Play(); }
        }
        else if (bratext_dir < -0.25f)
        {
            if (brat_extensibil.localPosition.z > bratext_in_pos)
            {
                brat_extensibil.localPosition = new Vector3(brat_extensibil.localPosition.x, brat_extensibil.localPosition.y, brat_extensibil.localPosition.z + 0.1f * bratext_dir);
            }
            if (!sound_loop3.isPlaying) { sound_loop3.Play(); }
        }
        else
        {
            if (sound_loop3.isPlaying) { sound_loop3.Stop(); }
        }

        // Lant
        if (lant_dir > 0.25f)
        {
            if (lant_extensibil.localScale.y < lant_out_scale)
            {
                // Scale x and z are forced to 1; from a y scale of 4.99, input 1 gives 5.01 and
                // growth then stops.
                lant_extensibil.localScale = new Vector3(1f, lant_extensibil.localScale.y + 0.02f * lant_dir, 1f);
            }
            if (!sound_loop4.isPlaying) { sound_loop4.Play(); }
        }
        else if (lant_dir < -0.25f)
        {
            if (lant_extensibil.localScale.y > lant_in_scale)
            {
                lant_extensibil.localScale = new Vector3(1f, lant_extensibil.localScale.y + 0.02f * lant_dir, 1f);
            }
            if (!sound_loop4.isPlaying) { sound_loop4.Play(); }
        }
        else
        {
            if (sound_loop4.isPlaying) { sound_loop4.Stop(); }
        }
    }

}
