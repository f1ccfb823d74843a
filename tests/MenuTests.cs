/*
 * Menu tests on the GameTest base: stored progress and settings are written through Level before
 * Launch, the menu is driven by clicks, keys and waits through Do, and checks read labels, the
 * text a show line returns (open panels, ads, language, level tiles) and the values Level stores.
 * Relaunch keeps stored values, and the ad, social, game-service and billing classes are read
 * through their static state.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static bool Shown(string name) { return Session.Find(name).activeInHierarchy; }

	[Fact]
	public void Menu_opens_with_stored_progress_and_counts_launches()
	{
		Level.SetGold(1500);
		Level.SetTotalXP(25000);
		Level.SetLevel(3);
		Level.SetTotalTime(150);
		Level.SetTotalDistance(12.4f);
		Level.SetLevelInfo(2, 0, 2);
		Level.SetLevelInfo(2, 9, 2);
		Level.SetFbLogin(1);
		Level.SetPlayTimes(2);
		Launch();
		string shown = Do("show");
		Assert.Contains("val_coins: 1,500", shown);
		Assert.Contains("val_xp: 25,000", shown);
		// 150 stored seconds read as 2.5 MIN, and 12.4 as 12 KM.
		Assert.Equal("2.5 MIN", Get<UILabel>("progress_minsplayed").text);
		Assert.Equal("12 KM", Get<UILabel>("progress_distance").text);
		Assert.Equal("3", Get<UILabel>("progress_curr_level").text);
		Assert.Equal(0.5f, Get<UIProgressBar>("progress_slider").value, 3);
		Assert.Equal(1, Level.GetFirstTime());
		Assert.Equal(1, Level.GetLevelInfo(0, 0));
		Assert.Equal(2, Level.GetLevelInfo(2, 0));
		Assert.Contains("ads: banner shown,", shown);
		Assert.True(FacebookAndroid.isSessionValid());
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_MODE2" }, PlayGameServices.achievements);
		Assert.Contains("panels: panel_main\n", shown);

		Relaunch();
		// Two stored launches plus Launch and Relaunch make 4, and this launch brings up
		// panel_rate; rating adds 5 coins to the 1500.
		Assert.Equal(4, Level.GetPlayTimes());
		Assert.Contains("panels: panel_rate\n", Do("show"));
		Do("click rate", "wait 1");
		Assert.Equal(1505, Level.GetGold());
		Assert.Equal(1, Level.GetGameRated());
	}

	[Fact]
	public void No_banner_when_ads_are_removed_or_a_gamepad_is_connected()
	{
		Level.SetRemoveAds(1);
		Launch();
		Assert.False(AdMobAndroid.banner_shown);
		Level.SetRemoveAds(0);
		Reopen();
		Do("gamepad on");
		Launch();
		Assert.False(AdMobAndroid.banner_shown);
		Assert.True(MainMenu.controller_connected);
		Assert.True(Shown("gamepad_connected"));
	}

	[Fact]
	public void Panels_switch_go_back_to_their_parent_and_escape_twice_asks_to_quit()
	{
		Launch();
		Do("click settings", "wait 1");
		Assert.Contains("panels: panel_settings\n", Do("show"));
		Assert.False(Shown("panel_main_body"));
		// shown again while it slides out, the panel stays
		Do("click back_settings", "frames 5", "click settings", "wait 1");
		Assert.Contains("panels: panel_settings\n", Do("show"));
		Do("click back_settings", "wait 1", "click career", "wait 1", "click vehicle_selected", "wait 1", "key Escape", "wait 1");
		Assert.Contains("panels: panel_mode\n", Do("show"));
		Do("key Escape", "wait 1", "key Escape", "wait 3", "key Escape", "wait 1");
		Assert.Contains("panels: panel_main\n", Do("show"));
		Do("key Escape", "wait 1");
		Assert.Contains("panels: panel_quit\n", Do("show"));
		Do("click quit");
		Assert.True(Application.quit_requested);
	}

	[Fact]
	public void Career_picks_a_vehicle_and_an_open_level_then_loads_gameplay()
	{
		Level.SetPurchasedMode(1, 1);
		Level.SetLevelInfo(1, 1, 2);
		Level.SetLevelStars(1, 1, 2);
		Level.SetLevelInfo(1, 2, 1);
		Launch();
		Do("click career", "wait 1", "click next_veh");
		Assert.Equal("ROCK HAULER", Get<UILabel>("val_vehicle").text);
		Do("click vehicle_selected", "wait 1");
		string tiles = Do("show");
		Assert.Contains("tile_m1_l0 open, tile_m1_l1 done **, tile_m1_l2 open, tile_m1_l3 locked", tiles);
		Assert.DoesNotContain("tile_m0", tiles);
		Do("click tile_m1_l3");
		Assert.Equal(1, Get<LevelButton>("tile_m1_l3").sound_locked.play_count);
		Assert.False(Shown("level_start"));
		Do("click tile_m1_l2");
		// The label counts from one, so tile l2 reads LEVEL 3.
		Assert.Equal("LEVEL 3", Get<UILabel>("val_selected_level").text);
		Assert.Equal(new[] { 1, 2, 2 }, new[] { Level.GetGameMode(), Level.map_level, Level.map });
		Do("click level_start", "wait 0.9");
		Assert.Equal(0f, AudioListener.volume);
		var scenes = new System.Collections.Generic.List<string>();
		// Over 20 checks with a frame between them, a scene name is added only when it differs
		// from the last one added, so the list holds the order of scene changes.
		for (int i = 0; i < 20; i++, Do("frames 1")) if (scenes.LastOrDefault() != Engine.scene_name) scenes.Add(Engine.scene_name);
		Assert.Equal(new[] { "MainMenu", "LoadGameplay", "Gameplay" }, scenes);
	}

	[Fact]
	public void Free_ride_starts_at_once_on_the_map_picked()
	{
		Launch();
		Do("click free_ride", "wait 1", "click vehicle_selected", "wait 1", "click map3", "wait 2");
		MainGameplay main = Get<MainGameplay>("Main");
		Assert.Equal(3, Level.map);
		Assert.True(main.map.gameObject.activeSelf);
		Assert.Equal(main.map.free_ride_spawn.position, main.vehicles[0].transform.position);
	}

	[Fact]
	public void A_vehicle_unlocks_with_enough_coins_or_a_share_but_not_an_unpaid_purchase()
	{
		Level.SetGold(600);
		Launch();
		Do("click career", "wait 1", "click next_veh", "click next_veh");
		Assert.True(Shown("locked"));
		Assert.False(Shown("vehicle_selected"));
		Do("click unlock_veh");
		Assert.True(Shown("not_enough_coins"));
		Assert.Equal(600, Level.GetGold());
		Do("click close_notenough", "click purchase_vehicle");
		Assert.False(Shown("not_enough_coins"));
		Assert.Equal(0, Level.GetPurchasedMode(2));
		Do("click prev_veh", "click unlock_veh");
		Assert.Equal(100, Level.GetGold());
		Assert.Equal(1, Level.GetPurchasedMode(1));
		Assert.True(Shown("vehicle_selected"));
		Do("click next_veh", "click share_to_unlock");
		Assert.Equal(0, Level.GetPurchasedMode(2));
		Do("click share_to_unlock");
		Assert.Equal(1, Level.GetPurchasedMode(2));
	}

	[Fact]
	public void Settings_step_round_persist_and_reach_the_game()
	{
		SystemInfo.systemMemorySize = 4096;
		Application.systemLanguage = SystemLanguage.English;
		Launch();
		Do("click settings", "wait 1", "click settings_metrics_left", "click settings_graphics_left", "click settings_graphics_left",
			"click settings_steeringmode_left", "click settings_steeringmode_left",
			"click settings_transmission_right", "click settings_pedals_left");
		string shown = Do("show");
		Assert.Contains("val_metrics: KM/H", shown);
		Assert.Contains("val_graphics: LOW", shown);
		Assert.Contains("val_steering: WHEEL", shown);
		Assert.Contains("val_gear: MANUAL", shown);
		Assert.Contains("val_pedals: SLIDERS", shown);
		Relaunch();
		// Stored values match the labels in order: speed 0 is KM/H, graphics 0 LOW, driving mode 2
		// WHEEL, gear 1 MANUAL and pedals 1 SLIDERS.
		Assert.Equal(new[] { 0, 0, 2, 1, 1 }, new[] { Level.GetSpeed(), Level.GetDeviceRange(), Level.GetDrivingMode(), Level.GetGear(), Level.GetSliderPedals() });
		MainGameplay main = Play(0);
		VehicleController vc = main.vehicles[0].vehicleController;
		Assert.True(vc.manual);
		Assert.Equal(0f, vc.throttleTime);
		Assert.True(Get<TouchSteeringWheel>("steering_wheel").swheel_mode);
		Assert.Equal("0 KM/H", Get<UILabel>("val_speed").text);
		Do("wait 3");
		// Comparing GetType() with typeof(AI_Car) leaves out subclasses, so exactly one plain
		// AI_Car is active three seconds in with these settings.
		Assert.Single(Engine.AllObjects(), g => g.activeInHierarchy && g.GetComponent<AI_Car>()?.GetType() == typeof(AI_Car));
	}

	[Fact]
	public void A_language_button_sets_the_language_and_keeps_it()
	{
		Application.systemLanguage = SystemLanguage.German;
		Launch();
		Do("click settings", "wait 1", "click lang_spa");
		Assert.Equal("Spanish", PlayerPrefs.GetString("lang"));
		Level.SetSpeed(1);
		Relaunch();
		Assert.Equal(1, Level.GetSpeed());
		Assert.Contains("language: Spanish\n", Do("show"));
	}

	[Fact]
	public void Gifts_give_five_coins_once_each_then_the_gift_box_goes()
	{
		Launch();
		Do("click giftbox", "wait 1", "click like_fb", "wait 1", "click giftbox", "wait 1");
		Assert.Equal(5, Level.GetGold());
		Assert.False(Shown("like_fb"));
		Assert.Equal("https://www.facebook.com/pages/Truck-Games-Example/000000000000000", Application.opened_urls.Last());
		Do("click subscribe_youtube", "wait 1", "click giftbox", "wait 1", "click follow_google", "wait 1", "click giftbox", "wait 1", "click follow_insta", "wait 1");
		Assert.True(Shown("giftbox"));
		Do("click giftbox", "wait 1", "click watch_rewarded", "wait 1");
		// 25 coins are five gifts of 5 each: four social buttons and the rewarded video, after
		// which the box is gone, also after Relaunch.
		Assert.Equal(25, Level.GetGold());
		Assert.Contains(", rewarded videos shown 1\n", Do("show"));
		Assert.False(Shown("giftbox"));
		Relaunch();
		Assert.False(Shown("giftbox"));
		// Moving the stored rewarded-video time back by 21600 brings the box back on the next
		// launch.
		Level.SetLastTimeRewardedVideo(Level.GetLastTimeRewardedVideo() - 21600);
		Relaunch();
		Assert.True(Shown("giftbox"));
	}

	[Fact]
	public void The_store_grants_nothing_for_an_unpaid_purchase()
	{
		Launch();
		Do("click getmoney", "wait 1", "click getcoins2", "click remove_ads");
		Assert.Equal(0, Level.GetGold());
		Assert.Equal(0, Level.GetRemoveAds());
		Assert.Contains("ads: banner shown,", Do("show"));
	}

	[Fact]
	public void A_paid_purchase_grants_its_product()
	{
		Launch();
		GoogleIABManager.purchaseSucceededEvent(new GooglePurchase { productId = "coins2" });
		GoogleIABManager.purchaseSucceededEvent(new GooglePurchase { productId = "removeads" });
		GoogleIABManager.purchaseSucceededEvent(new GooglePurchase { productId = "vehicle4" });
		Assert.Equal(600, Level.GetGold());
		Assert.Equal("600", Get<UILabel>("val_coins").text);
		Assert.False(AdMobAndroid.banner_shown);
		Assert.Equal(1, Level.GetPurchasedMode(4));
	}

	[Fact]
	public void Leaving_gameplay_shows_one_interstitial_back_in_the_menu()
	{
		Launch();
		Play(0);
		Assert.False(AdMobAndroid.banner_shown);
		Do("call Main.MainGameplay.BackToMenu", "wait 2");
		Assert.Equal("MainMenu", Engine.scene_name);
		Assert.Contains("ads: banner shown, interstitials shown 1,", Do("show"));
		Assert.Equal(0, Level.showads);
	}
}
