/*
 * Eases the dipper's local x rotation toward dipper_x every frame and shows or hides the rocks
 * object, which starts hidden.
 */
using UnityEngine;

public class MP_CatHaul : MonoBehaviour
{

    public GameObject rocks_mp;
    public Transform dipper;
    public float dipper_x;

    void Start()
    {
        rocks_mp.SetActive(false);
    }

    void LateUpdate()
    {
        dipper.localEulerAngles = new Vector3(Mathf.LerpAngle(dipper.localEulerAngles.x, dipper_x, Time.deltaTime * 10), 0, 0);
    }

    public void SpawnRocks()
    {
        rocks_mp.SetActive(true);
    }

    public void DespawnRocks()
    {
        rocks_mp.SetActive(false);
    }
}
