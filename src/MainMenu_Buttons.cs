/*
 * Turns a tap on a menu button into one menu action. Each button object carries one instance with
 * its role flag set in the inspector. When NGUI sends it OnClick, the method walks a fixed if-else
 * chain and acts on the first true flag. Most actions change the static Level state (mode, map,
 * host, gold) and then tell mainMenu which panel to show, or they forward to mainMenu's helpers
 * for settings, vehicles, scores, cloud saves and purchases. The rest call Play Game Services,
 * Facebook or the rewarded-ad SDK, or open a web page.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Heyzap;

public class MainMenu_Buttons : MonoBehaviour
{
	/// <summary>
	/// Menu controller shared by all buttons; it must be assigned on every button, since nearly
	/// every branch dereferences it.
	/// </summary>
	public MainMenu mainMenu;
	/// <summary>
	/// Role flags; normally exactly one is true per button. If several are set, only the first one
	/// tested in OnClick runs, following the chain's order rather than the order declared here.
	/// </summary>
	public bool back, rate, start_game, career, garage, vehicle_selected, level_start, free_ride, share_fb, share_google, share_twitter, more_games, multiplayer, stats, about, settings, quit, before_quit, getmoney, login_fb, invite_friend, giftbox, cloud, map_next, map_prev, map_select, close_notenough, view_scores, submit_scores, view_achievements, next_veh, prev_veh, next_cat, prev_cat, unlock_veh, share_to_unlock, purchase_vehicle;
	/// <summary>
	/// Purchase buttons; each maps to one product id string passed to the in-app wrapper near the
	/// end of OnClick.
	/// </summary>
	public bool getcoins0, getcoins1, getcoins2, getcoins3, getcoins4, remove_ads;
	/// <summary>
	/// Map buttons; mapN stores N in Level.map.
	/// </summary>
	public bool map0, map1, map2, map3, map4, map5, map6, map7, map8, map9;
	public bool cloud_save, cloud_get;
	public bool convoy_mode, free_roam_mode, next_settings, next_map, truck_prev, truck_next, join, invite, invite_players, join_players, join_random, ready;
	public bool weather_day, weather_night, weather_clear, weather_rain, weather_snow, weather_fog;
	public bool mp_weather_day, mp_weather_night, mp_weather_clear, mp_weather_rain, mp_weather_snow, mp_weather_fog;
	public bool settings_metrics_left, settings_metrics_right, settings_engine, settings_transmission_left, settings_transmission_right, settings_steeringmode_left, settings_steeringmode_right, settings_graphics_left, settings_graphics_right, settings_pedals_left, settings_pedals_right;
	public bool about_site, about_forum, about_fb, about_google, about_twitter, like_fb, subscribe_youtube, watch_rewarded, follow_google, follow_insta;
	public bool lang_eng, lang_ita, lang_french, lang_ger, lang_spa;
	/// <summary>
	/// Because the chain is else-if, at most one action runs per tap, and a button with no flag set
	/// does nothing.
	/// </summary>
	void OnClick ()
	{
		if (back) {
			mainMenu.Back ();
		} else if (start_game) {
			mainMenu.StartGame ();
		} else if (career) {
			// Resets all three mode flags so the panel opened next starts single-player career,
			// whatever mode was chosen before.
			Level.garage = 0;
			Level.multiplayer = 0;
			Level.freeride = 0;
			Level.multiplayer = 0;
			mainMenu.SetPanel (3);
		} else if (garage) {
			// Only garage is set here; freeride and multiplayer keep their earlier values.
			Level.garage = 1;
			mainMenu.SetPanel (3);
		} else if (vehicle_selected) {
			// Picks the next step from the mode flags. Multiplayer 0 with freeride 0 opens panel
			// 5, multiplayer 0 with freeride 1 opens panel 6, and any nonzero multiplayer opens
			// the Play Games player picker, or starts sign-in first if the player is signed out.
			if (Level.multiplayer == 0) {
				if (Level.freeride == 0) {
					mainMenu.SetPanel (5); 
				} else {
					mainMenu.SetPanel (6);
				}
			} else {
				if (Prime31.PlayGameServices.isSignedIn ()) {
					Prime31.GPGMultiplayer.showPlayerSelector (1, 8, 1);
				} else {
					Prime31.PlayGameServices.authenticate ();
				}
			}
			// Runs after every branch above, including when sign-in was only started.
			mainMenu.modechooser.SelectMode ();
		} else if (purchase_vehicle) {
			mainMenu.modechooser.PurchaseVehicle ();
		} else if (free_ride) {
			Level.garage = 0;
			Level.freeride = 1;
			Level.multiplayer = 0;
			mainMenu.SetPanel (3);
		} else if (level_start) {
			mainMenu.StartGame ();
		} else if (rate) {
			// Adds 5 coins and refreshes the counter before opening the store page, then marks the
			// game rated and goes back.
			Level.SetGold (Level.GetGold () + 5);
			mainMenu.RefreshCoins ();
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.truckgame");
			Level.SetGameRated (1);
			mainMenu.Back ();
		} else if (multiplayer) {
			Level.garage = 0;
			// Clears garage and opens panel 8, then sets multiplayer to 1, which next_settings and
			// vehicle_selected later test.
			mainMenu.SetPanel (8);
			Level.multiplayer = 1;
		} else if (stats) {
			mainMenu.SetPanel (10);
		} else if (settings) {
			mainMenu.SetPanel (2);
		} else if (about) {
			mainMenu.SetPanel (1);
		} else if (quit) {
			Application.Quit ();
		} else if (before_quit) {
			mainMenu.SetPanel (14);
		} else if (getmoney) {
			mainMenu.SetPanel (11);
			// Also closes the not-enough-coins container, as close_notenough does.
			mainMenu.container_notenough_coins.SetActive (false);
		} else if (giftbox) {
			mainMenu.SetPanel (15);
		} else if (cloud) {
			mainMenu.SetPanel (16);
		} else if (map0) {
			Level.map = 0;
			// Outside multiplayer, picking a map starts the game at once; in multiplayer the
			// choice is only stored in Level.map.
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map1) {
			Level.map = 1;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map2) {
			Level.map = 2;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map3) {
			Level.map = 3;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map4) {
			Level.map = 4;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map5) {
			Level.map = 5;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map6) {
			Level.map = 6;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map7) {
			Level.map = 7;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map8) {
			Level.map = 8;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map9) {
			Level.map = 9;
			if (Level.multiplayer == 0) {
				mainMenu.StartGame ();
			}
		} else if (map_next) {
		} else if (map_prev) {
		} else if (map_select) {
		} else if (close_notenough) {
			mainMenu.container_notenough_coins.SetActive (false);
		} else if (cloud_get) {
			// Opens the Play Games saved-game list; this branch only shows the list.
			Prime31.PlayGameServices.showSnapshotList (5, "Your Saved Games!", true, true);
		} else if (cloud_save) {
			mainMenu.SaveToCloud ();
		} else if (settings_metrics_left) {
			// Each setting has a left and a right button; false steps the option one way and true
			// the other.
			mainMenu.options.ChangeMetrics (false);
		} else if (settings_metrics_right) {
			mainMenu.options.ChangeMetrics (true);
		} else if (settings_steeringmode_left) {
			mainMenu.options.ChangeSteering (false);
		} else if (settings_steeringmode_right) {
			mainMenu.options.ChangeSteering (true);
		} else if (settings_transmission_left) {
			mainMenu.options.ChangeGear (false);
		} else if (settings_transmission_right) {
			mainMenu.options.ChangeGear (true);
		} else if (settings_graphics_left) {
			mainMenu.options.ChangeGraphics (false);
		} else if (settings_graphics_right) {
			mainMenu.options.ChangeGraphics (true);
		} else if (settings_pedals_left) {
			mainMenu.options.ChangePedals (false);
		} else if (settings_pedals_right) {
			mainMenu.options.ChangePedals (true);
		} else if (about_site) {
			Application.OpenURL ("http://www.truckgames.example/");
		} else if (about_forum) {
			Application.OpenURL ("https://www.instagram.com/truckgames_example/");
		} else if (about_fb) {
			Application.OpenURL ("https://www.facebook.com/pages/Truck-Games-Example/000000000000000");
		} else if (about_google) {
			Application.OpenURL ("https://plus.google.com/+TruckGamesExample/posts");
		} else if (about_twitter) {
			Application.OpenURL ("http://www.twitter.com/truckgamesexample");
		} else if (share_fb) {
			// Without a valid session this only starts login with read permissions, so the player
			// has to tap again to share.
			if (!Prime31.FacebookAndroid.isSessionValid ()) {
				Prime31.FacebookAndroid.loginWithReadPermissions (new string[]{ "email", "user_birthday", "user_friends" });
			} else {
				// invite_pressed is set true only by invite_friend; every other Facebook action
				// here clears it first.
				MainMenu.invite_pressed = false;
				Dictionary<string, object> dictionary = new Dictionary<string, object> ();
				dictionary.Add ("contentURL", "https://play.google.com/store/apps/details?id=com.example.truckgame");
				dictionary.Add ("title", "Extreme Trucks Simulator - Get it Now!");
				dictionary.Add ("imageURL", "http://www.truckgames.example/wp-content/uploads/2016/10/sharepic.jpg");
				dictionary.Add ("description", "Become the master of heavy machineries! Play Extreme Trucks Simulator!");
				Prime31.FacebookAndroid.showFacebookShareDialog (dictionary);
			}
		} else if (share_google) {
			// Signed-out players get the web share page instead of the Play Games share dialog.
			if (!Prime31.PlayGameServices.isSignedIn ()) {
				Application.OpenURL ("https://plus.google.com/share?url=https://play.google.com/store/apps/details?id=com.example.truckgame");
			} else {
				Prime31.PlayGameServices.showShareDialog ("Extreme Trucks Simulator - Get it Now!", "https://play.google.com/store/apps/details?id=com.example.truckgame");
			}
		} else if (share_twitter) {
			Application.OpenURL ("https://twitter.com/home?status=Euro%20Truck%20Driver!%20https://play.google.com/store/apps/details?id=com.example.truckgame");
		} else if (more_games) {
			Application.OpenURL ("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
		} else if (next_settings) {
			// Multiplayer 1 opens panel 9 and multiplayer 2 opens panel 11; with 0 the tap does
			// nothing.
			if (Level.multiplayer == 1) {
				mainMenu.SetPanel (9);
			} else if (Level.multiplayer == 2) {
				mainMenu.SetPanel (11);
			}
		} else if (truck_prev) {
		} else if (truck_next) {
		} else if (join) {
		} else if (invite_players) {
			// host is 1 for the player who sends invites and 0 for one who joins from the inbox or
			// a random match.
			Level.host = 1;
			mainMenu.SetPanel (3);
		} else if (join_players) {
			Level.host = 0;
			// Each online action needs a signed-in player; otherwise it only starts
			// authentication, and the player must tap again.
			if (Prime31.PlayGameServices.isSignedIn ()) {
				Prime31.GPGMultiplayer.showInvitationInbox ();
			} else {
				Prime31.PlayGameServices.authenticate ();
			}
		} else if (join_random) {
			Level.host = 0;
			if (Prime31.PlayGameServices.isSignedIn ()) {
				Prime31.GPGMultiplayer.startQuickMatch (1, 5, 0L, 1);
			} else {
				Prime31.PlayGameServices.authenticate ();
			}
		} else if (invite) {
			if (Prime31.PlayGameServices.isSignedIn ()) {
				Prime31.GPGMultiplayer.showPlayerSelector (1, 5, 1);
			} else {
				Prime31.PlayGameServices.authenticate ();
			}
		} else if (ready) {
			mainMenu.multiplayer_gpgs.IAmReady ();
		} else if (lang_eng) {
			// Setting Localization.language switches NGUI text now, and the PlayerPrefs key lang
			// stores the same name persistently.
			Localization.language = "English";
			PlayerPrefs.SetString ("lang", "English");
		} else if (lang_ita) {
			Localization.language = "Italian";
			PlayerPrefs.SetString ("lang", "Italian");
		} else if (lang_ger) {
			Localization.language = "German";
			PlayerPrefs.SetString ("lang", "German");
		} else if (lang_french) {
			Localization.language = "French";
			PlayerPrefs.SetString ("lang", "French");
		} else if (lang_spa) {
			Localization.language = "Spanish";
			PlayerPrefs.SetString ("lang", "Spanish");
		} else if (prev_veh) {
			// The vehicle arrows reuse modechooser.ChangeMode, with false for previous and true
			// for next.
			mainMenu.modechooser.ChangeMode (false);
		} else if (next_veh) {
			mainMenu.modechooser.ChangeMode (true);
		} else if (unlock_veh) {
			mainMenu.modechooser.UnlockWithCoins ();
		} else if (share_to_unlock) {
			if (!Prime31.FacebookAndroid.isSessionValid ()) {
				Prime31.FacebookAndroid.loginWithReadPermissions (new string[]{ "email", "user_birthday", "user_friends" });
			} else {
				MainMenu.invite_pressed = false;
				Dictionary<string, object> dictionary = new Dictionary<string, object> ();
				dictionary.Add ("contentURL", "https://play.google.com/store/apps/details?id=com.example.truckgame");
				dictionary.Add ("title", "Extreme Trucks Simulator - Get it Now!");
				dictionary.Add ("imageURL", "http://www.truckgames.example/wp-content/uploads/2016/10/sharepic.jpg");
				dictionary.Add ("description", "Become the master of heavy machineries! Play Extreme Trucks Simulator!");
				Prime31.FacebookAndroid.showFacebookShareDialog (dictionary);
				// The unlock is requested right after the dialog is opened, not from its result
				// callback.
				mainMenu.modechooser.FbSharedToUnlock ();
			}
		} else if (view_scores) {
			mainMenu.ach_wrapper.ShowScores ();
		} else if (submit_scores) {
			mainMenu.ach_wrapper.SubmitScores ();
		} else if (view_achievements) {
			mainMenu.ach_wrapper.ShowAchievements ();
		} else if (login_fb) {
			MainMenu.invite_pressed = false;
			Prime31.FacebookAndroid.loginWithReadPermissions (new string[]{ "email", "user_birthday", "user_friends" });
		} else if (invite_friend) {
			if (Prime31.FacebookAndroid.isSessionValid ()) {
				MainMenu.invite_pressed = true;
				Prime31.FacebookAndroid.showAppInviteDialog ("https://fb.me/YOUR_APP_LINK_ID", null);
			} else {
				Prime31.FacebookAndroid.loginWithReadPermissions (new string[]{ "email", "user_birthday", "user_friends" });
			}
		} else if (like_fb) {
			// Each follow reward goes back to panel 0, adds 5 coins, sets its one-time flag,
			// refreshes the counter and then opens the page. Nothing in this branch reads the flag
			// back.
			mainMenu.SetPanel (0);
			Level.SetGold (Level.GetGold () + 5);
			Level.SetFbLiked (1);
			mainMenu.RefreshCoins ();
			Application.OpenURL ("https://www.facebook.com/pages/Truck-Games-Example/000000000000000");
		} else if (subscribe_youtube) {
			mainMenu.SetPanel (0);
			Level.SetGold (Level.GetGold () + 5);
			Level.SetYoutubeSubscribed (1);
			mainMenu.RefreshCoins ();
			Application.OpenURL ("http://www.youtube.com/truckgamesexample");
		} else if (follow_google) {
			mainMenu.SetPanel (0);
			Level.SetGold (Level.GetGold () + 5);
			Level.SetGoogleFollowed (1);
			mainMenu.RefreshCoins ();
			Application.OpenURL ("https://plus.google.com/+TruckGamesExample/posts");
		} else if (follow_insta) {
			mainMenu.SetPanel (0);
			Level.SetGold (Level.GetGold () + 5);
			Level.SetInstaFollowed (1);
			mainMenu.RefreshCoins ();
			Application.OpenURL ("https://www.instagram.com/truckgames_example/");
		} else if (watch_rewarded) {
			// If no incentivized ad is available, the tap does nothing; otherwise the 5 coins and
			// the timestamp are stored before Show is called.
			if (HZIncentivizedAd.IsAvailable ()) {
				mainMenu.SetPanel (0);
				Level.SetGold (Level.GetGold () + 5);
				// Seconds since the Unix epoch, truncated to int: a time 90.7 seconds after
				// 1970-01-01 UTC stores 90.
				TimeSpan ts = DateTime.UtcNow - new DateTime (1970, 1, 1);
				int timestamp = (int)ts.TotalSeconds;
				Level.SetLastTimeRewardedVideo (timestamp);
				mainMenu.RefreshCoins ();
				HZIncentivizedAd.Show ();
			}
		} else if (weather_day) {
			// DayNight takes 0 for day and 1 for night; WeatherChange takes 0 for clear, 1 for
			// rain, 2 for snow and 3 for fog.
			mainMenu.DayNight (0);
		} else if (weather_night) {
			mainMenu.DayNight (1);
		} else if (weather_clear) {
			mainMenu.WeatherChange (0);
		} else if (weather_rain) {
			mainMenu.WeatherChange (1);
		} else if (weather_snow) {
			mainMenu.WeatherChange (2);
		} else if (weather_fog) {
			mainMenu.WeatherChange (3);
		} else if (getcoins0) {
			// Each getcoinsN passes the product id coinsN, and remove_ads passes removeads.
			mainMenu.in_app_wrapper.PurchaseProduct ("coins0");
		} else if (getcoins1) {
			mainMenu.in_app_wrapper.PurchaseProduct ("coins1");
		} else if (getcoins2) {
			mainMenu.in_app_wrapper.PurchaseProduct ("coins2");
		} else if (getcoins3) {
			mainMenu.in_app_wrapper.PurchaseProduct ("coins3");
		} else if (getcoins4) {
			mainMenu.in_app_wrapper.PurchaseProduct ("coins4");
		} else if (remove_ads) {
			mainMenu.in_app_wrapper.PurchaseProduct ("removeads");
		}
	}
}
