/*
 * Shows another player's vehicle from synced values. The kinematic rigidbody moves between start
 * and end positions over syncDelay, its rotation eases toward syncRotation, and speed spins nearby
 * wheels. Public calls set flags or switch VehicleLight lamps directly, and LateUpdate turns those
 * flags into blinking and horn sound each frame once main.go is set. A trailer created in Awake
 * follows every lamp change through its own lamps.
 */
using UnityEngine;

public class VehicleMultiplayer : MonoBehaviour {

    public MainGameplay main;

    public Transform CenterOfMass;

    [HideInInspector]
    public string participant_id;
    [HideInInspector]
    public string username;

    [HideInInspector]
	public Vector3 syncPosition;
    [HideInInspector]
    public Quaternion syncRotation;
    [HideInInspector]
    public Vector3 syncVelocity;
    [HideInInspector]
    public int syncSpeed;
    /// <summary>
    /// LateUpdate places the vehicle at the fraction syncTime / syncDelay of the way from
    /// syncStartPosition to syncEndPosition. syncTime only grows here, so a new segment needs it
    /// set back to zero.
    /// </summary>
    [HideInInspector]
    public Vector3 syncStartPosition = new Vector3(0,0,0);
    [HideInInspector]
    public Vector3 syncEndPosition = new Vector3(0,0,0);
    [HideInInspector]
    public float syncTime;
    [HideInInspector]
    public float syncDelay;
    [HideInInspector]
    public float lastSynchronizationTime;
    [HideInInspector]
    public Rigidbody rigidbody;
    public Transform hud_text_pos;
    public HUDText hud_text;

    public TrailerMultiplayer trailer;

    public TextMesh nameplate_text;
    /// <summary>
    /// Set by Horn and read by LateUpdate, which starts or stops sound_horn to match.
    /// </summary>
    bool hornplay = false;
    
    bool lights_state;
    
    public AudioSource sound_horn;
    public AudioSource sound_engine;

    /// <summary>
    /// Hazard and turn-signal flags are kept separate; LateUpdate blinks the hazards only while
    /// neither turn signal is set.
    /// </summary>
    private bool hazards = false;
    /// <summary>
    /// Start of the current one-second blink cycle, in Time.time seconds.
    /// </summary>
    private float last_update_blinkers = 0.0f;

    [HideInInspector]
    public bool leftBlinkers;
    [HideInInspector]
    public bool rightBlinkers;
    
    public GameObject projection_light;

    public Transform trailer_attach;
    [HideInInspector]
    public int headlight_phase = 0;
    public VehicleLight[] stops;
    public VehicleLight[] blinkers_left;
    public VehicleLight[] blinkers_right;
    public VehicleLight[] low_beam;
    public VehicleLight[] high_beam;
    public VehicleLight[] rear_lights;

    public MeshRenderer cabin_renderer;
    public Material main_material;

    public Transform[] wheel_smokes;
    public GameObject[] wheels_f;
    public GameObject[] wheels_r;

    public MP_Excavator mp_excavator;
    public MP_Dumper mp_dumper;
    public MP_CatHaul mp_cathaul;
    public MP_LogTruck mp_logtruck;
    public MP_Flatbed mp_flatbed;

    private void Awake()
    {
        main = GameObject.Find("Main").GetComponent<MainGameplay>();

        // Kinematic, so the physics engine doesn't move it and the position comes from LateUpdate.
        rigidbody = gameObject.GetComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        rigidbody.centerOfMass = transform.InverseTransformPoint(CenterOfMass.position);

        // Rotation eases toward syncRotation each frame, so seeding it with the current rotation
        // keeps the vehicle facing the same way until a synced value arrives.
        syncPosition = rigidbody.position;
        syncRotation = rigidbody.rotation;
        syncVelocity = Vector3.zero;

        sound_engine.volume = 0.5f;
        sound_engine.spatialBlend = 7.0f;

        sound_horn.spatialBlend = 1.0f;
        sound_horn.minDistance = 15.0f;

        // Game modes 3 and 4 give every remote vehicle a flatbed trailer, loaded from Resources
        // and spawned at the origin.
        if (Level.GetGameMode() == 3 || Level.GetGameMode() == 4)
        {
            GameObject t = (GameObject) Instantiate(Resources.Load("VehiclesMultiplayer/flatbed_trailer"), Vector3.zero, Quaternion.identity);
            trailer = t.GetComponent<TrailerMultiplayer>();
            mp_flatbed = t.GetComponent<MP_Flatbed>();
        }
    }

    void Start()
    {
        Blinkers(0, false);
        Headlights(0);
        RearLights(0);
        StopLights(0);
    }
    void OnEnable() {}
    void OnDisable() {}

    /// <summary>
    /// Returns a copy of bytes without its first element. An empty array throws, because the new
    /// length would be -1.
    /// </summary>
    byte[] Identify(byte[] bytes)
    {
        byte[] new_bytes = new byte[bytes.Length -1];
        for (int i = 0; i < new_bytes.Length; i++)
        {
            new_bytes[i] = bytes[1 + i];
        }
        return new_bytes;
    }
    
	void LateUpdate()
	{
		if (main.go)
		{
            // Measured to the first entry of main.vehicles; this distance gates the name label and
            // the wheel spinning.
            float distance_to_player = Vector3.Distance(transform.position, main.vehicles[0].transform.position);
            syncTime += Time.deltaTime;
			// Vector3.Lerp clamps the fraction to 0..1. With syncDelay 0.1, the vehicle is halfway
			// after 0.05 s and holds the end position from 0.1 s on.
			rigidbody.position = Vector3.Lerp (syncStartPosition, syncEndPosition, (syncTime / syncDelay));
			// Each frame covers a deltaTime share of the remaining angle, about 1.7% at 60 frames
			// per second, so turns ease in rather than snap.
			transform.rotation = Quaternion.Lerp (transform.rotation, syncRotation, Time.deltaTime * 1);

            if (hud_text != null)
            {
                // SetActive is called only when the state must change. The label hides beyond 200
                // units or while paused.
                if (distance_to_player < 200 && !MainGameplay.paused)
                {
                    if (!hud_text.gameObject.activeSelf)
                    {
                        hud_text.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (hud_text.gameObject.activeSelf)
                    {
                        hud_text.gameObject.SetActive(false);
                    }
                }
                
            }

            // Wheels turn syncSpeed * 5 degrees per frame, so the spin rate depends on frame rate.
            // Nothing turns when syncSpeed is 0 or below.
            if (distance_to_player < 50)
            {
                if (syncSpeed > 0)
                {
                    for (int i = 0; i < wheels_f.Length; i++)
                    {
                        wheels_f[i].transform.Rotate(new Vector3(syncSpeed * 5, 0, 0));
                    }
                    for (int i = 0; i < wheels_r.Length; i++)
                    {
                        wheels_r[i].transform.Rotate(new Vector3(syncSpeed * 5, 0, 0));
                    }

                    if (trailer != null)
                    {
                        // Trailer axles are optional. Each pair is checked by its left wheel, and
                        // left wheels take the opposite sign to right ones.
                        if (trailer.Wheel_FL != null)
                        {
                            trailer.Wheel_FL.Rotate(new Vector3(syncSpeed * -5, 0, 0));
                            trailer.Wheel_FR.Rotate(new Vector3(syncSpeed * 5, 0, 0));
                        }
                        if (trailer.Wheel_ML != null)
                        {
                            trailer.Wheel_ML.Rotate(new Vector3(syncSpeed * -5, 0, 0));
                            trailer.Wheel_MR.Rotate(new Vector3(syncSpeed * 5, 0, 0));
                        }
                        if (trailer.Wheel_RL != null)
                        {
                            trailer.Wheel_RL.Rotate(new Vector3(syncSpeed * -5, 0, 0));
                            trailer.Wheel_RR.Rotate(new Vector3(syncSpeed * 5, 0, 0));
                        }
                    }

                }
            }


            // Each one-second cycle keeps the lamps off for the first 0.65 s and on for the rest.
            // At 0.3 s into the cycle they are off; at 0.8 s they are on.
            if (!hazards && (leftBlinkers || rightBlinkers))
            {
                if (leftBlinkers)
                {
                    if (Time.time - last_update_blinkers >= 0.65f)
                    {
                        Blinkers(-1, true);
                    }
                    else
                    {
                        Blinkers(-1, false);
                    }
                }
                else if (rightBlinkers)
                {
                    if (Time.time - last_update_blinkers >= 0.65f)
                    {
                        Blinkers(1, true);
                    }
                    else
                    {
                        Blinkers(1, false);
                    }
                }
            }
            else if (hazards && !leftBlinkers && !rightBlinkers)
            {
                // Hazards blink only while both turn flags are clear. If a turn signal is set
                // while hazards stay on, the else branch below holds every blinker off.
                if (Time.time - last_update_blinkers >= 0.65f)
                {
                    HazardLights(true);
                }
                else
                {
                    HazardLights(false);
                }
            }
            else
            {
                HazardLights(false);
            }

            // Reset after the lamps are updated, so the frame that ends a cycle still shows them
            // lit.
            if (Time.time - last_update_blinkers >= 1.0f)
            {
                last_update_blinkers = Time.time;
            }

            if (hornplay)
            {
                // Play is called only when the clip isn't playing, so a finished clip restarts
                // while the horn is held.
                if (!sound_horn.isPlaying)
                {
                    sound_horn.Play();
                }
            }
            else
            {
                if (sound_horn.isPlaying)
                {
                    sound_horn.Stop();
                }
            }
		}
	}

    private void HazardLights(bool on)
    {
        for (int i = 0; i < blinkers_left.Length; i++)
        {
            blinkers_left[i].TurnLight(on);
        }
        for (int i = 0; i < blinkers_right.Length; i++)
        {
            blinkers_right[i].TurnLight(on);
        }
        if(trailer != null)
        {
            trailer.blinkers_left.TurnLight(on);
            trailer.blinkers_right.TurnLight(on);
        }
    }

    public void Horn(bool on)
    {
        if (on)
        {
            hornplay = true;
        }
        else
        {
            hornplay = false;
        }
    }

    public void Hazards(bool on)
    {
        // Turn signals are cleared first so the hazard branch in LateUpdate can run.
        if (leftBlinkers || rightBlinkers)
        {
            TurnSignals(0);
        }
        if (on)
        {
            hazards = true;
        }
        else
        {
            hazards = false;
        }
    }

    public void TurnSignals(int dir)
    {
        // Switches the opposite side's lamps off at once, so changing direction mid-blink leaves
        // nothing lit. Values other than -1, 0 and 1 are ignored.
        if (dir == -1)
        {
            Blinkers(1, false);
            leftBlinkers = true;
            rightBlinkers = false;
        }
        else if (dir == 0)
        {
            Blinkers(0, false);
            leftBlinkers = false;
            rightBlinkers = false;
        }
        else if (dir == 1)
        {
            Blinkers(-1, false);
            rightBlinkers = true;
            leftBlinkers = false;
        }
    }

    /// <summary>
    /// dir -1 sets the left lamps to b and dir 1 the right lamps. dir 0 switches both sides off and
    /// also clears both turn flags.
    /// </summary>
    public void Blinkers(int dir, bool b)
    {
        if (dir == -1)
        {
            for (int i = 0; i < blinkers_left.Length; i++)
            {
                blinkers_left[i].TurnLight(b);
            }
            if (trailer != null)
            {
                trailer.blinkers_left.TurnLight(b);
            }
        }
        else if (dir == 1)
        {
            for (int i = 0; i < blinkers_right.Length; i++)
            {
                blinkers_right[i].TurnLight(b);
            }
            if (trailer != null)
            {
                trailer.blinkers_right.TurnLight(b);
            }
        }
        else if (dir == 0)
        {
            for (int i = 0; i < blinkers_right.Length; i++)
            {
                blinkers_right[i].TurnLight(false);
            }
            for (int i = 0; i < blinkers_left.Length; i++)
            {
                blinkers_left[i].TurnLight(false);
            }
            if (trailer != null)
            {
                trailer.blinkers_right.TurnLight(false);
                trailer.blinkers_left.TurnLight(false);
            }
            leftBlinkers = false;
            rightBlinkers = false;
        }
    }

    public void Headlights(int phase)
    {
        // Each phase switches on only its own lamps, and only phase 0 switches lamps off. The
        // order of calls therefore decides which beams end up lit.
        if (phase == 0)
        {
            lights_state = false;
            projection_light.SetActive(false);
            for (int i = 0; i < low_beam.Length; i++)
            {
                low_beam[i].TurnLight(false);
            }
            for (int i = 0; i < high_beam.Length; i++)
            {
                high_beam[i].TurnLight(false);
            }
            if (trailer != null)
            {
                trailer.pozitii_spate.TurnLight(false);
            }
        }
        else if (phase == 1)
        {
            lights_state = true;
            projection_light.SetActive(true);
            // Phase 1 pitches the projector to 10 degrees and cuts it off at 15 units; phase 2
            // uses 5 degrees and 50 units.
            projection_light.transform.eulerAngles = new Vector3(10.0f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
            projection_light.gameObject.GetComponent<Projector>().farClipPlane = 15;
            for (int i = 0; i < low_beam.Length; i++)
            {
                low_beam[i].TurnLight(true);
            }
            if (trailer != null)
            {
                trailer.pozitii_spate.TurnLight(true);
            }
        }
        else if (phase == 2)
        {
            lights_state = true;
            projection_light.SetActive(true);
            projection_light.transform.eulerAngles = new Vector3(5.0f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
            projection_light.gameObject.GetComponent<Projector>().farClipPlane = 50;
            for (int i = 0; i < high_beam.Length; i++)
            {
                high_beam[i].TurnLight(true);
            }
        }
        headlight_phase = phase;
    }

    /// <summary>
    /// Only 1 switches the lamps on; any other value, such as 2 or -1, switches them off.
    /// </summary>
    public void RearLights(int s)
    {
        bool b = false;
        if(s == 1)
        {
            b = true;
        }

        for(int i =0; i < rear_lights.Length; i++)
        {
            rear_lights[i].TurnLight(b);
        }

        if (trailer != null)
        {
            trailer.rear_lights.TurnLight(b);
        }
    }

    public void StopLights(int s)
    {
        bool b = false;
        if (s == 1)
        {
            b = true;
        }

        for (int i = 0; i < stops.Length; i++)
        {
            stops[i].TurnLight(b);
        }

        if (trailer != null)
        {
            trailer.stops.TurnLight(b);
        }
    }

    public void SpawnTrailer(int t_id)
    {

    }

    public void DestroyTrailer()
    {
     
    }
}
