/*
 * Keeps a list of prefabs loaded from Resources by names from comma-separated text assets, and
 * sets done when each pass ends. Awake fills the list from one name list. Reload switches to the
 * current map's list: it drops prefabs not named there, unloads unused assets, then loads only
 * names not yet present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainLoader : MonoBehaviour
{
	public 	List<GameObject>	prefabs;
	public 	List<GameObject>	vegPrefabs;
	public 	bool done;

	private string[] pf;

	private void Awake()
	{
		string getText = "prefabs_levels";
		
		TextAsset ta = (TextAsset)Resources.Load( getText );
		pf = ta.text.Split(','); 
		
		// The last split entry is skipped, so a list written as "a,b," loads only a and b.
		for(int i =0;i<pf.Length-1;i++)
		{
			prefabs.Add((GameObject)Resources.Load("PrefabsLevels/"+pf[i]));
		}

		done = true;
	}

	public void Reload()
	{
		done = false;
		
		string level_n = "map"+Level.map;
		string getText = "MapsTXT/"+level_n;
		
		TextAsset ta = (TextAsset)Resources.Load( getText );
		pf = ta.text.Split(','); 

		for(int i=0;i<prefabs.Count;i++)
		{
			// Decrementing i after RemoveAt re-checks the slot the next item shifted into.
			if(!IsInList(prefabs[i].name))
			{
				prefabs.RemoveAt(i);
				i--;
			}
		}

		Resources.UnloadUnusedAssets();
		GC.Collect();

		
		for(int i =0;i<pf.Length-1;i++)
		{
			if(!IsAPrefab(pf[i]))
			{
				prefabs.Add((GameObject)Resources.Load("Prefabs/"+pf[i]));
			}
		}

		done = true;
	}


	private void LoadVegetation()
	{
		string getText = "forest";
		
		TextAsset ta = (TextAsset)Resources.Load( getText );
		
		string[] vg = ta.text.Split(','); 
		
		for(int i =0;i<vg.Length-1;i++)
		{
			vegPrefabs.Add((GameObject)Resources.Load("Vegetation/"+vg[i]));
		}
	}



	bool IsAPrefab(string n)
	{
		bool return_val=false;
		for(int i=0;i<prefabs.Count && !return_val;i++)
		{
			if(prefabs[i].name==n)
			{
				return_val=true;
			}
		}	

		return return_val;
	}

	bool IsInList(string n)
	{
		bool return_val=false;
		for(int i=0;i<pf.Length && !return_val;i++)
		{
			if(pf[i]==n)
			{
				return_val=true;
			}
		}	
		
		return return_val;
	}
}
