/*
 * Shows one level tile in the level picker as locked, open, or completed with stars, based on the
 * stored state of its mode and level. Clicking an open tile writes the chosen map, level and mode
 * into Level and asks MainMenu to show the start button. MainMenu calls Refresh after progress
 * changes and Unselect when another tile is picked.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public UISprite bg;
	public GameObject locked, check;
	public GameObject star_off_0, star_off_1, star_off_2;
	public GameObject star_on_0, star_on_1, star_on_2;
	public int mode_id, map_id, level_id;
	/// <summary>
	/// Only Refresh sets this, so a tile that was never refreshed keeps false and plays the locked
	/// sound when clicked.
	/// </summary>
	private bool can_play;
	public MainMenu mainMenu;
	public AudioSource sound_canplay, sound_locked;

	void Start(){
		Refresh();
	}
	
	/// <summary>
	/// State 0 hides everything but the lock, 1 shows three empty stars, and 2 shows the check and
	/// lights as many stars as were earned. A star count outside 1–3 leaves the stars as they were.
	/// </summary>
	public void Refresh(){
		if(Level.GetLevelInfo(mode_id,level_id)==0){
			locked.SetActive(true);
			check.SetActive(false);
			can_play = false;
			star_off_0.SetActive(false);
			star_off_1.SetActive(false);
			star_off_2.SetActive(false);
			star_on_0.SetActive(false);
			star_on_1.SetActive(false);
			star_on_2.SetActive(false);
		}else if(Level.GetLevelInfo(mode_id,level_id)==1){
			locked.SetActive(false);
			check.SetActive(false);
			can_play = true;
			star_off_0.SetActive(true);
			star_off_1.SetActive(true);
			star_off_2.SetActive(true);
			star_on_0.SetActive(false);
			star_on_1.SetActive(false);
			star_on_2.SetActive(false);
		}else if(Level.GetLevelInfo(mode_id,level_id)==2){
			locked.SetActive(false);
			check.SetActive(true);
			can_play = true;
			if(Level.GetLevelStars( mode_id,level_id)==1) {
				star_off_0.SetActive(false);
				star_off_1.SetActive(true);
				star_off_2.SetActive(true);
				star_on_0.SetActive(true);
				star_on_1.SetActive(false);
				star_on_2.SetActive(false);
			}
			if(Level.GetLevelStars( mode_id,level_id)==2) {
				star_off_0.SetActive(false);
				star_off_1.SetActive(false);
				star_off_2.SetActive(true);
				star_on_0.SetActive(true);
				star_on_1.SetActive(true);
				star_on_2.SetActive(false);
			}
			if(Level.GetLevelStars( mode_id,level_id)==3) {
				star_off_0.SetActive(false);
				star_off_1.SetActive(false);
				star_off_2.SetActive(false);
				star_on_0.SetActive(true);
				star_on_1.SetActive(true);
				star_on_2.SetActive(true);
			}
		}
	}
	
	void OnClick(){
		if(can_play){
			Level.map = map_id;
			Level.map_level = level_id;
			Level.SetGameMode(mode_id);
			sound_canplay.Play();
			mainMenu.btn_startgame.SetActive(true);
			// The label counts from one, so level_id 0 shows "LEVEL 1".
			mainMenu.val_selected_level.text = "LEVEL "+(level_id+1);
			// Every tile, this one included, is reset to white first, so the tint set next stays
			// only on this tile.
			mainMenu.UnselectLevelButtons();
			bg.color = new Color(146/255f,113/255f,91/255f);
		}else{
			sound_locked.Play();
		}
	}

	public void Unselect(){
		bg.color = Color.white;
	}
}
