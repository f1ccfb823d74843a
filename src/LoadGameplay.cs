/*
 * Frees unused assets and memory and removes the ad banner, then loads Gameplay with ads off when
 * Level.loadGame is 1, or the main menu with ads on otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;


public class LoadGameplay : MonoBehaviour {
	private AsyncOperation async;
	
	void Start () {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		AdMobAndroid.destroyBanner();
		
		if(Level.loadGame == 1){
			Level.showads = 0;
			async = Application.LoadLevelAsync("Gameplay");
		}else{
			Level.showads = 1;
			async = Application.LoadLevelAsync("MainMenu");
		}
	}
	
	void Update () {
	
	}
	
	
	IEnumerator LoadALevel(string levelName) {
		async = Application.LoadLevelAsync(levelName);
        yield return async;
    }
}
