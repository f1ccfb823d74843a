/*
 * Picks a quality tier and language settings at startup, then loads the main menu in the
 * background and holds its activation until FinishedAllTrans has been called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class Intro : MonoBehaviour {
	private bool done_transition;
	private bool check_finished = true;
	void Start() {
		Screen.sleepTimeout = -1;
		
		// Runs only while GetDeviceRangeManual returns 0; for example 2048 MB gives tier 1 and 900
		// MB gives tier 0.
		if(Level.GetDeviceRangeManual() == 0){
			if(SystemInfo.systemMemorySize >= 2500){
				Level.SetDeviceRange(2);
			}else if(SystemInfo.systemMemorySize >= 1100 && SystemInfo.systemMemorySize < 2500){
				Level.SetDeviceRange(1);
			}else{
				Level.SetDeviceRange(0);
			}
		}
		
		Debug.Log("DEVICE RAM: " + SystemInfo.systemMemorySize);

		// Runs only when no language is stored; the four listed languages give speed 0 and all
		// others 1, unless GetMetricsManual is nonzero.
		if(PlayerPrefs.GetString("lang", string.Empty) == string.Empty){
			if (Application.systemLanguage == SystemLanguage.Italian) {
				Localization.language = "Italian";
				if(Level.GetMetricsManual() == 0) Level.SetSpeed(0);
			} else if (Application.systemLanguage == SystemLanguage.French) {
				Localization.language = "French";
				if(Level.GetMetricsManual() == 0) Level.SetSpeed(0);
			} else if (Application.systemLanguage == SystemLanguage.German) {
				Localization.language = "German";
				if(Level.GetMetricsManual() == 0) Level.SetSpeed(0);
			} else if (Application.systemLanguage == SystemLanguage.Spanish) {
				Localization.language = "Spanish";
				if(Level.GetMetricsManual() == 0) Level.SetSpeed(0);
			} else {
				if(Level.GetMetricsManual() == 0) Level.SetSpeed(1);
			}
		}
	
	}
	
	public void FinishedAllTrans(){
		done_transition = true;
	}
	
	public void LoadMainMenu(){
		StartCoroutine(Load());
	}
	
	IEnumerator Load() {
		AsyncOperation async = Application.LoadLevelAsync("MainMenu");
		// Holding activation keeps the loaded scene from replacing this one before the transitions
		// end.
		async.allowSceneActivation = false;
		yield return async.isDone;
		
		// Polled every 0.1 s, so FinishedAllTrans may be called before or after LoadMainMenu.
		while(check_finished){
			yield return new WaitForSeconds(0.1f);
			if(done_transition){
				check_finished = false;
				async.allowSceneActivation = true;
			}
		}
	}
}
