/*
 * Opens the platform game service's achievement and leaderboard screens, unlocks achievements and
 * submits three leaderboard scores from the level totals, and starts sign-in instead whenever the
 * player is not signed in.
 */
using UnityEngine;

using Prime31;

public class AchievementsWrapper : MonoBehaviour {

	public void ShowAchievements(){

		if (PlayGameServices.isSignedIn()){

			PlayGameServices.showAchievements();

		} else {

			PlayGameServices.authenticate();
		}
	}
	
	public void ShowScores(){

		if (PlayGameServices.isSignedIn()){

			PlayGameServices.showLeaderboards();
		
		} else {

			PlayGameServices.authenticate();
		
		}

	}

	public void UnlockAchievement(string ach_id){
		PlayGameServices.unlockAchievement(ach_id, true);
	}

	public void SubmitScores(){

		if (PlayGameServices.isSignedIn()) {

			int score = Level.GetTotalXP();
			int survival = 0;
			
			if (Level.GetTotalTime() != 0) {
				
				// Integer division drops the remainder, so a total of 150 submits 2.
				survival = Level.GetTotalTime() / 60;
				
			}
			
			// The cast truncates, so 12.9 submits 12.
			int distance = (int) Level.GetTotalDistance();

			PlayGameServices.submitScore("[leaderboard_xp_id]", score, string.Empty);
			PlayGameServices.submitScore("[leaderboard_survival_id]", survival, string.Empty);
			PlayGameServices.submitScore("[leaderboard_distance_id]", distance, string.Empty);	

		
		} else {

			PlayGameServices.authenticate();		
		
		}

	}

}
