/*
 * Hides each snow-tagged object the trigger touches, adding one to vehicle.main.snow_cleaned, and
 * runs the snow particles only while vehicleSpeed_Km is above 5.
 */
using UnityEngine;

public class SnowTruck : MonoBehaviour
{
    public Vehicle vehicle;
    public ParticleSystem snow_particles;


    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "snow")
        {
            // An inactive object raises no further trigger events, so it is not counted again
            // while hidden.
            col.gameObject.SetActive(false);
            vehicle.main.snow_cleaned++;
        }
    }


    void LateUpdate()
    {

        if (vehicle.vehicleController.vehicleSpeed_Km > 5)
        {
            if (!snow_particles.isPlaying)
            {
                snow_particles.Play();
            }
        }
        else
        {
            if (snow_particles.isPlaying)
            {
                snow_particles.Stop();
            }
        }

    }
}
