/*
 * Replaces each object under this one whose name matches a template in mainLoader.prefabs with a
 * new copy of that template, keeping its parent, position, rotation, local scale and name, then
 * destroys the placeholder; Awake must have found mainLoader before Load runs.
 */
using UnityEngine;
using System.Collections;

public class FastLoader : MonoBehaviour
{
	
	public MainLoader mainLoader;

	private bool doneOnce = false;

	void Awake()
	{
		mainLoader = GameObject.Find("MainLoader").GetComponent<MainLoader>();
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if(!doneOnce && mainLoader.done)
		{
			doneOnce = true;
			StartCoroutine(Load());
		}
	}
	
	IEnumerator Load()
	{
		Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in allChildren)
		{
			// The array is a snapshot, so a placeholder already destroyed, or one inside it, reads
			// as null and is skipped.
			if(child != null && IsAPrefab(child.gameObject.name))
			{
				GameObject tempObj = (GameObject)Instantiate(mainLoader.prefabs[GetIndexByName(child.gameObject.name)], child.position, child.rotation);
				tempObj.transform.parent = child.parent;
				tempObj.transform.localScale = child.localScale;
				tempObj.name = child.gameObject.name;
				DestroyImmediate(child.gameObject);
			}
		}

		yield return null;
	}
	
	Transform[] GetAllChildren(Transform t) {
		Transform[] childTr = new Transform[t.childCount];
		int c = 0;
		foreach (Transform child in t)
			childTr[c++] = child;
		return childTr;
	}
	
	bool IsAPrefab(string n)
	{
		bool val = false;
		
		for(int i = 0; i < mainLoader.prefabs.Count && !val; i++)
		{
			if(mainLoader.prefabs[i].name == n)
				val = true;
		}
		
		return val;
	}
	
	int GetIndexByName(string n)
	{
		int ind = 0;
		
		for(int i = 0; i < mainLoader.prefabs.Count; i++)
		{
			// There is no break, so the last match wins; with no match the index stays 0.
			if(mainLoader.prefabs[i].name == n)
				ind = i;
		}
		
		return ind;
	}
}
