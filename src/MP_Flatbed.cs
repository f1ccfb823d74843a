/*
 * Shows or hides the load_mp object on request; it starts hidden.
 */
using UnityEngine;

public class MP_Flatbed : MonoBehaviour
{

    public GameObject load_mp;

    void Start()
    {
        load_mp.SetActive(false);
    }

    public void SpawnLoad()
    {
        load_mp.SetActive(true);
    }

    public void DespawnLoad()
    {
        load_mp.SetActive(false);
    }
}
