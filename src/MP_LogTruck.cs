/*
 * Shows or hides the logs_mp object on request; it starts hidden.
 */
using UnityEngine;

public class MP_LogTruck : MonoBehaviour
{

    public GameObject logs_mp;

    void Start()
    {
        logs_mp.SetActive(false);
    }

    public void SpawnLogs()
    {
        logs_mp.SetActive(true);
    }

    public void DespawnLogs()
    {
        logs_mp.SetActive(false);
    }
}
