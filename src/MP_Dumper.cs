/*
 * Eases the dipper's local x rotation toward dipper_x and pamant's local y toward pamant_y every
 * frame, keeping pamant's x and z.
 */
using UnityEngine;

public class MP_Dumper : MonoBehaviour
{

    public Transform dipper;
    public Transform pamant;
    public float dipper_x;
    public float pamant_y;

    void LateUpdate()
    {
        dipper.localEulerAngles = new Vector3(Mathf.LerpAngle(dipper.localEulerAngles.x, dipper_x, Time.deltaTime * 10), 0, 0);
        pamant.localPosition = new Vector3(pamant.localPosition.x, Mathf.Lerp(pamant.localPosition.y, pamant_y, Time.deltaTime * 10), pamant.localPosition.z);
    }
}
