/*
 * Moves four joints toward target angles held in public fields and switches three particle effects
 * by the sync_particles state. Each frame every joint eases toward its target with LerpAngle,
 * which takes the short way around 360 degrees.
 */
using UnityEngine;

public class MP_Excavator : MonoBehaviour
{
    public Transform base_pivot;
    public Transform boom;
    public Transform stick;
    public Transform bucket;

    public ParticleSystem taking_particles;
    public ParticleSystem falling_particles;
    public ParticleSystem impact_particles;

    public float base_pivot_y;
    public float boom_x;
    public float stick_x;
    public float bucket_x;
    public int sync_particles;

    public Material mat_sinal_l;
    public Material mat_sinal_r;
    public float sina_movement;

    void LateUpdate()
    {
        // The factor deltaTime * 15 is 0.25 at 60 frames a second, so each frame covers a quarter
        // of the remaining angle; at 15 frames a second or fewer it reaches 1 and snaps.
        base_pivot.localEulerAngles = new Vector3(0, Mathf.LerpAngle(base_pivot.localEulerAngles.y, base_pivot_y, Time.deltaTime * 15), 0);
        boom.localEulerAngles = new Vector3(Mathf.LerpAngle(boom.localEulerAngles.x, boom_x, Time.deltaTime * 15), 0, 0);
        stick.localEulerAngles = new Vector3(Mathf.LerpAngle(stick.localEulerAngles.x, stick_x, Time.deltaTime * 15), 0, 0);
        bucket.localEulerAngles = new Vector3(Mathf.LerpAngle(bucket.localEulerAngles.x, bucket_x, Time.deltaTime * 15), 0, 0);

        // 0 stops all three effects, 1 runs only taking_particles, 2 runs falling and impact
        // particles; any other value leaves them as they are. The isPlaying checks limit Play and
        // Stop calls to state changes.
        if (sync_particles == 0)
        {
            if (taking_particles.isPlaying)
            {
                taking_particles.Stop();
            }
            if (falling_particles.isPlaying)
            {
                falling_particles.Stop();
            }
            if (impact_particles.isPlaying)
            {
                impact_particles.Stop();
            }
        }
        else if (sync_particles == 1)
        {
            if (!taking_particles.isPlaying)
            {
                taking_particles.Play();
            }
            if (falling_particles.isPlaying)
            {
                falling_particles.Stop();
            }
            if (impact_particles.isPlaying)
            {
                impact_particles.Stop();
            }
        }
        else if (sync_particles == 2)
        {
            if (taking_particles.isPlaying)
            {
                taking_particles.Stop();
            }
            if (!falling_particles.isPlaying)
            {
                falling_particles.Play();
            }
            if (!impact_particles.isPlaying)
            {
                impact_particles.Play();
            }
        }
    }
}
