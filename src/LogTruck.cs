/*
 * Drives a four-part loader from four signed inputs: a base turning about y, a joint tilting about
 * x, a section sliding along local y and two mirrored claws turning about x. FixedUpdate moves
 * each part within its limits and plays its loop sound only while its input is beyond the 0.25
 * deadband. OnTriggerEnter selects a log when the claws are open; LateUpdate grips it once they
 * close, drops it once they reopen, and switches three status icons to match. Every 3 seconds
 * LateUpdate also counts logs near the trailer into vehicle.main.loaded_logs. SpawnLogsMP and
 * DespawnLogsMP add and remove a separate prefab instance.
 */
using UnityEngine;

public class LogTruck : MonoBehaviour
{
    public Vehicle vehicle;
    public Transform brat_baza;
    public Transform brat_2;
    public Transform brat_extensibil;
    public Transform claw1;
    public Transform claw2;
    public Transform clamp_hook;

    [HideInInspector]
    public float base_dir;
    [HideInInspector]
    public float brat2_dir;
    [HideInInspector]
    public float bratext_dir;
    [HideInInspector]
    public float claw_dir;

    public float baza_angle_max;
    public float baza_angle_min;
    public float brat_2_angle_max;
    public float brat_2_angle_min;
    public float claw_angle_max;
    public float claw_angle_min;
    /// <summary>
    /// Limits on the sliding section's local y; each is tested before a step, so the section can
    /// pass it by up to one step.
    /// </summary>
    public float bratext_in_pos = 292;
    public float bratext_out_pos = 790;

    Transform currLog;
    public Transform log_pos_in_claws;

    /// <summary>
    /// can_take_log means a log is selected but not yet gripped; log_taken means it is parented to
    /// the claws.
    /// </summary>
    bool can_take_log;
    bool log_taken;

    public BoxCollider inside_trailer_trigger;

    public AudioSource sound_loop1;
    public AudioSource sound_loop2;
    public AudioSource sound_loop3;
    public AudioSource sound_loop4;

    /// <summary>
    /// Time of the last trailer count; it starts at 0, so the first count runs once Time.time
    /// passes 3.
    /// </summary>
    float last_update_check;
    public LayerMask layermask;

    public GameObject icon_open;
    public GameObject icon_ok;
    public GameObject icon_close;

    float last_update_log_unhooked;
    /// <summary>
    /// Gate for selecting a log: false from selection until a log collider leaves the trigger while
    /// nothing is held, so after a drop the claws must move off before selecting again.
    /// </summary>
    bool exited_curr_log = true;

    void Awake()
    {
        // Starts in the open-claws icon state.
        icon_open.SetActive(true);
        icon_ok.SetActive(false);
        icon_close.SetActive(false);
    }

    void LateUpdate()
    {

        // World rotation is rebuilt from the base's world yaw each frame, so tilting parts between
        // them do not change the hook's pose.
        clamp_hook.eulerAngles = new Vector3(90,0f,-brat_baza.eulerAngles.y + 90);

        // Take log
        if (can_take_log && !log_taken)
        {
            if (currLog != null)
            {
                // Claws count as closed when DeltaAngle(claw1.x, 0) is below 20; selection needs
                // above 60, so gripping requires a full close.
                if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) < 20f)
                {
                    log_taken = true;
                    can_take_log = false;
                    // Parenting makes the log follow the claws; kinematic keeps physics from
                    // pulling it away.
                    currLog.parent = log_pos_in_claws;
                    currLog.GetComponent<Rigidbody>().isKinematic = true;
                    currLog.position = log_pos_in_claws.position;
                    currLog.eulerAngles = log_pos_in_claws.eulerAngles;

                    icon_ok.SetActive(true);
                    icon_open.SetActive(false);
                    icon_close.SetActive(false);
                }
            }
        }
        // With nothing selected or held, open claws show the OK icon.
        if (!can_take_log && !log_taken)
        {
            if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) > 60f)
            {
                icon_ok.SetActive(true);
                icon_open.SetActive(false);
                icon_close.SetActive(false);
            }
        }

        // Drop log
        if (log_taken)
        {
            if (currLog != null)
            {
                // Release happens past 40, below the 60 needed to select, so the claws must open
                // further before taking another log.
                if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) > 40f)
                {
                    last_update_log_unhooked = Time.time;

                    log_taken = false;
                    currLog.parent = null;
                    currLog.GetComponent<Rigidbody>().isKinematic = false;
                    currLog = null;

                    icon_ok.SetActive(false);
                    icon_open.SetActive(true);
                    icon_close.SetActive(false);
                }
            }
        }

        // Update log num quest
        if (Time.time - last_update_check > 3){
            last_update_check = Time.time;
            // Counts colliders tagged log within radius 1 of the trailer trigger's position,
            // filtered by layermask; each matching collider adds one, and the total replaces the
            // previous value.
            Collider[] colliders = Physics.OverlapSphere(inside_trailer_trigger.transform.position, 1, layermask.value);
            int curr_logs = 0;
            for (int i = 0; i < colliders.Length; i++){
                if(colliders[i].tag == "log"){
                    curr_logs += 1;
                }
            }
            vehicle.main.loaded_logs = curr_logs;
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "log")
        {
            // Only one log at a time; further contacts are ignored until currLog is cleared.
            if (currLog == null)
            {
                if (exited_curr_log)
                {
                    if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) > 60f)
                    {
                        Debug.Log("Can take log");
                        can_take_log = true;
                        currLog = col.transform;
                        exited_curr_log = false;

                        icon_ok.SetActive(false);
                        icon_open.SetActive(false);
                        icon_close.SetActive(true);
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "log"){
            // Together these two tests clear the selection whenever nothing is held, whichever log
            // collider left; a held log is kept.
            if (can_take_log && !log_taken)
            {
                can_take_log = false;
                currLog = null;
            }
            if (!can_take_log && !log_taken)
            {
                can_take_log = false;
                currLog = null;
            }
            // While a log is held currLog is set, so the gate reopens only on an exit after the
            // drop.
            if (currLog == null)
            {
                exited_curr_log = true;
            }
        }
    }

    void FixedUpdate()
    {
        // Rotating parts step 0.1 + |input| * 0.75 degrees per physics step, so input 1 gives
        // 0.85; limits are tested before the step.
        if (base_dir > 0.25f)
        {
            if (Mathf.DeltaAngle(brat_baza.localEulerAngles.y, 0) < baza_angle_max + 1)
            {
                if (Mathf.DeltaAngle(brat_baza.localEulerAngles.y, 0) > baza_angle_min + 1)
                {
                    brat_baza.localEulerAngles = new Vector3(0f, brat_baza.localEulerAngles.y + (0.1f + Mathf.Abs(base_dir) * 0.75f), 0f);
                }
            }
            if (!sound_loop1.isPlaying) { sound_loop1.Play(); }
        }
        else if (base_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(brat_baza.localEulerAngles.y, 0) > baza_angle_min - 1)
            {
                if (Mathf.DeltaAngle(brat_baza.localEulerAngles.y, 0) < baza_angle_max - 1)
                {
                    brat_baza.localEulerAngles = new Vector3(0f, brat_baza.localEulerAngles.y - (0.1f + Mathf.Abs(base_dir) * 0.75f), 0f);
                }
            }
            if (!sound_loop1.isPlaying) { sound_loop1.Play(); }
        }
        else
        {
            if (sound_loop1.isPlaying) { sound_loop1.Stop(); }
        }

        if (brat2_dir > 0.25f)
        {
            if (Mathf.DeltaAngle(brat_2.localEulerAngles.x, 0) > brat_2_angle_min - 1)
            {
                if (Mathf.DeltaAngle(brat_2.localEulerAngles.x, 0) < brat_2_angle_max - 1)
                {
                    brat_2.localEulerAngles = new Vector3(brat_2.localEulerAngles.x - (0.1f + Mathf.Abs(brat2_dir) * 0.75f), 0f, 0f);
                }
            }
            if (!sound_loop2.isPlaying) { sound_loop2.Play(); }
        }
        else if (brat2_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(brat_2.localEulerAngles.x, 0) < brat_2_angle_max + 1)
            {
                if (Mathf.DeltaAngle(brat_2.localEulerAngles.x, 0) > brat_2_angle_min + 1)
                {
                    brat_2.localEulerAngles = new Vector3(brat_2.localEulerAngles.x + (0.1f + Mathf.Abs(brat2_dir) * 0.75f), 0f, 0f);
                }
            }
            if (!sound_loop2.isPlaying) { sound_loop2.Play(); }
        }
        else
        {
            if (sound_loop2.isPlaying) { sound_loop2.Stop(); }
        }

        if (bratext_dir > 0.25f)
        {
            if (brat_extensibil.localPosition.y < bratext_out_pos)
            {
                // Steps 15.5 * bratext_dir and resets local x and z to 0; from y = 780 with input
                // 1 it reaches 795, past 790, and then stops.
                brat_extensibil.localPosition = new Vector3(0f, brat_extensibil.localPosition.y + 15.5f * bratext_dir, 0f);
            }
            if (!sound_loop3.isPlaying) { sound_loop3.Play(); }
        }
        else if (bratext_dir < -0.25f)
        {
            if (brat_extensibil.localPosition.y > bratext_in_pos)
            {
                brat_extensibil.localPosition = new Vector3(0f, brat_extensibil.localPosition.y + 15.5f * bratext_dir, 0f);
            }
            if (!sound_loop3.isPlaying) { sound_loop3.Play(); }
        }
        else
        {
            if (sound_loop3.isPlaying) { sound_loop3.Stop(); }
        }

        // Positive claw_dir raises claw1's x, which lowers DeltaAngle(x, 0) toward the closed
        // range tested in LateUpdate.
        if (claw_dir > 0.25f)
        {
            if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) > claw_angle_min + 1)
            {
                if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) < claw_angle_max + 1)
                {
                    claw1.localEulerAngles = new Vector3(claw1.localEulerAngles.x + (0.1f + Mathf.Abs(claw_dir) * 0.75f), 0f, 0f);
                    // claw2 takes the negated angle so both claws move together.
                    claw2.localEulerAngles = new Vector3(-claw1.localEulerAngles.x, 0f, 0f);
                }
            }
            if (!sound_loop4.isPlaying) { sound_loop4.Play(); }
        }
        else if (claw_dir < -0.25f)
        {
            if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) < claw_angle_max - 1)
            {
                if (Mathf.DeltaAngle(claw1.localEulerAngles.x, 0) > claw_angle_min - 1)
                {
                    claw1.localEulerAngles = new Vector3(claw1.localEulerAngles.x - (0.1f + Mathf.Abs(claw_dir) * 0.75f), 0f, 0f);
                    claw2.localEulerAngles = new Vector3(-claw1.localEulerAngles.x, 0f, 0f);
                }
            }
            if (!sound_loop4.isPlaying) { sound_loop4.Play(); }
        }
        else
        {
            if (sound_loop4.isPlaying) { sound_loop4.Stop(); }
        }
    }


    public Transform logs_spawn_mp;
    GameObject logs_mp;
    public int logs_state;
    /// <summary>
    /// Replaces any earlier instance with a copy of the logs_mp prefab from Resources at
    /// logs_spawn_mp, after calling vehicle.StopMe, and sets logs_state to 1.
    /// </summary>
    public void SpawnLogsMP()
    {
        if (logs_mp != null)
        {
            Destroy(logs_mp);
        }
        vehicle.StopMe();
        logs_mp = Instantiate(Resources.Load("logs_mp"), logs_spawn_mp.position, logs_spawn_mp.rotation) as GameObject;
        logs_state = 1;
    }

    /// <summary>
    /// Sets logs_state to 0 whether or not an instance existed; Destroy takes effect at the end of
    /// the frame.
    /// </summary>
    public void DespawnLogsMP()
    {
        if (logs_mp != null)
        {
            Destroy(logs_mp);
        }
        logs_state = 0;
    }
}
