/*
 * Swings the object on its z axis while hang is set.
 */
using UnityEngine;

public class Hanging : MonoBehaviour {
	
    public bool hang;
    private float hang_angle = 50.0f;
    
    void Update () {
        if(hang){
			if(hang_angle != 0){
				hang_angle = Mathf.Lerp(hang_angle, 0, Time.deltaTime * 0.05f);
				// PingPong runs from 0 to hang_angle and is shifted down by half, so at 50 the
				// object swings from -25 to 25 degrees.
				transform.localEulerAngles = new Vector3(0, 0, Mathf.PingPong(Time.time * (hang_angle * 1.5f), hang_angle) - hang_angle / 2);
			}
        }
    }
}
