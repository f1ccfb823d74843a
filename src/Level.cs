/*
 * The player's progress and settings, one PlayerPrefs key a value, read and written by every
 * scene. Level state per mode and level is 0 locked, 1 open, 2 done; stars run 0-3. The public
 * static fields hold the choices of this run (mode flags, map, level) and are not stored.
 */
using UnityEngine;

public static class Level
{
	public static int multiplayer, map, map_level, freeride, garage, host, loadGame, showads;

	public static int GetFirstTime() { return PlayerPrefs.GetInt("first_time"); }
	public static void SetFirstTime(int v) { PlayerPrefs.SetInt("first_time", v); }
	public static int GetPlayTimes() { return PlayerPrefs.GetInt("play_times"); }
	public static void SetPlayTimes(int v) { PlayerPrefs.SetInt("play_times", v); }
	public static int GetGold() { return PlayerPrefs.GetInt("gold"); }
	public static void SetGold(int v) { PlayerPrefs.SetInt("gold", v); }
	public static int GetTotalXP() { return PlayerPrefs.GetInt("total_xp"); }
	public static void SetTotalXP(int v) { PlayerPrefs.SetInt("total_xp", v); }
	/// <summary>Player level, from 1.</summary>
	public static int GetLevel() { return PlayerPrefs.GetInt("player_level", 1); }
	public static void SetLevel(int v) { PlayerPrefs.SetInt("player_level", v); }
	/// <summary>Seconds played in all.</summary>
	public static int GetTotalTime() { return PlayerPrefs.GetInt("total_time"); }
	public static void SetTotalTime(int v) { PlayerPrefs.SetInt("total_time", v); }
	public static float GetTotalDistance() { return PlayerPrefs.GetFloat("total_distance"); }
	public static void SetTotalDistance(float v) { PlayerPrefs.SetFloat("total_distance", v); }

	public static int GetGameMode() { return PlayerPrefs.GetInt("game_mode"); }
	public static void SetGameMode(int v) { PlayerPrefs.SetInt("game_mode", v); }
	public static int GetPurchasedMode(int mode) { return PlayerPrefs.GetInt("purchased_mode_" + mode); }
	public static void SetPurchasedMode(int mode, int v) { PlayerPrefs.SetInt("purchased_mode_" + mode, v); }
	public static int GetLevelInfo(int mode, int level) { return PlayerPrefs.GetInt("level_info_" + mode + "_" + level); }
	public static void SetLevelInfo(int mode, int level, int v) { PlayerPrefs.SetInt("level_info_" + mode + "_" + level, v); }
	public static int GetLevelStars(int mode, int level) { return PlayerPrefs.GetInt("level_stars_" + mode + "_" + level); }
	public static void SetLevelStars(int mode, int level, int v) { PlayerPrefs.SetInt("level_stars_" + mode + "_" + level, v); }

	/// <summary>Graphics tier: 0 low, 1 medium, 2 high.</summary>
	public static int GetDeviceRange() { return PlayerPrefs.GetInt("device_range", 2); }
	public static void SetDeviceRange(int v) { PlayerPrefs.SetInt("device_range", v); }
	/// <summary>1 once the graphics tier was chosen by hand.</summary>
	public static int GetDeviceRangeManual() { return PlayerPrefs.GetInt("device_range_manual"); }
	public static void SetDeviceRangeManual(int v) { PlayerPrefs.SetInt("device_range_manual", v); }
	/// <summary>Speed unit: 0 km/h, 1 mph.</summary>
	public static int GetSpeed() { return PlayerPrefs.GetInt("speed"); }
	public static void SetSpeed(int v) { PlayerPrefs.SetInt("speed", v); }
	/// <summary>1 once the speed unit was chosen by hand.</summary>
	public static int GetMetricsManual() { return PlayerPrefs.GetInt("metrics_manual"); }
	public static void SetMetricsManual(int v) { PlayerPrefs.SetInt("metrics_manual", v); }
	/// <summary>Steering: 0 tilt, 1 buttons, 2 wheel, 3 real (tilt, clutch and engine start).</summary>
	public static int GetDrivingMode() { return PlayerPrefs.GetInt("driving_mode"); }
	public static void SetDrivingMode(int v) { PlayerPrefs.SetInt("driving_mode", v); }
	/// <summary>Transmission: 0 automatic, 1 manual.</summary>
	public static int GetGear() { return PlayerPrefs.GetInt("gear"); }
	public static void SetGear(int v) { PlayerPrefs.SetInt("gear", v); }
	/// <summary>1 when the pedals are sliders whose travel sets the input.</summary>
	public static int GetSliderPedals() { return PlayerPrefs.GetInt("slider_pedals"); }
	public static void SetSliderPedals(int v) { PlayerPrefs.SetInt("slider_pedals", v); }
	public static float GetSensitivity() { return PlayerPrefs.GetFloat("sensitivity", 0.75f); }
	public static void SetSensitivity(float v) { PlayerPrefs.SetFloat("sensitivity", v); }

	public static int GetRemoveAds() { return PlayerPrefs.GetInt("remove_ads"); }
	public static void SetRemoveAds(int v) { PlayerPrefs.SetInt("remove_ads", v); }
	public static int GetGameRated() { return PlayerPrefs.GetInt("game_rated"); }
	public static void SetGameRated(int v) { PlayerPrefs.SetInt("game_rated", v); }
	public static int GetFbLogin() { return PlayerPrefs.GetInt("fb_login"); }
	public static void SetFbLogin(int v) { PlayerPrefs.SetInt("fb_login", v); }
	public static int GetFbInvited() { return PlayerPrefs.GetInt("fb_invited"); }
	public static void SetFbInvited(int v) { PlayerPrefs.SetInt("fb_invited", v); }
	public static int GetFbLiked() { return PlayerPrefs.GetInt("fb_liked"); }
	public static void SetFbLiked(int v) { PlayerPrefs.SetInt("fb_liked", v); }
	public static int GetYoutubeSubscribed() { return PlayerPrefs.GetInt("youtube_subscribed"); }
	public static void SetYoutubeSubscribed(int v) { PlayerPrefs.SetInt("youtube_subscribed", v); }
	public static int GetGoogleFollowed() { return PlayerPrefs.GetInt("google_followed"); }
	public static void SetGoogleFollowed(int v) { PlayerPrefs.SetInt("google_followed", v); }
	public static int GetInstaFollowed() { return PlayerPrefs.GetInt("insta_followed"); }
	public static void SetInstaFollowed(int v) { PlayerPrefs.SetInt("insta_followed", v); }
	/// <summary>Seconds since 1970 of the last rewarded video.</summary>
	public static int GetLastTimeRewardedVideo() { return PlayerPrefs.GetInt("last_rewarded_video"); }
	public static void SetLastTimeRewardedVideo(int v) { PlayerPrefs.SetInt("last_rewarded_video", v); }
	public static void SetFBUserID(string v) { PlayerPrefs.SetString("fb_user_id", v); }
	public static void SetFBName(string v) { PlayerPrefs.SetString("fb_name", v); }
	public static void SetFBEmail(string v) { PlayerPrefs.SetString("fb_email", v); }
}
