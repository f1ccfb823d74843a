/*
 * Finds the MainGameplay on the object named Main and starts with all halos off. Every 10 seconds
 * it turns every halo on when main.IsNight() is true and off otherwise; if no main was found, only
 * the timer resets.
 */
using UnityEngine;

public class StreetLight : MonoBehaviour
{
	MainGameplay main;
	public GameObject[] halos;

	private void Start () 
	{
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
		for(int i=0;i<halos.Length;i++)
				{
					halos[i].SetActive(false);
				}
	}

	private float last_update= 0;
	private void LateUpdate()
	{
		if( Time.time- last_update>10 )
		{
			if(main!=null)
			{
				if(main.IsNight())
				{
					for(int i=0;i<halos.Length;i++)
					{
						halos[i].SetActive(true);
					}
				}
				else
				{
					for(int i=0;i<halos.Length;i++)
					{
						halos[i].SetActive(false);
					}
				}
			}
			last_update = Time.time;
		}
	}
}
