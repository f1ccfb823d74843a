/*
 * Trigger that counts each entering collider tagged rock in main.transported_rocks, then untags it
 * so it is counted only once.
 */
using UnityEngine;

public class UnloadRocksPoint : MonoBehaviour {
	public MainGameplay main;
	
	private void Awake()
	{
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
	}
	
	private void OnTriggerEnter(Collider col)
	{
		if(col.tag=="rock")
		{
			main.transported_rocks++;
			col.tag = "Untagged";
		}
	}
}
