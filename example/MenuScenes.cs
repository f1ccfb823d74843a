/*
 * The host's builders of the scenes Intro, MainMenu and LoadGameplay: the game's real components,
 * wired as the editor would, with blank placeholders for art. Buttons are named after the role flag
 * of their MainMenu_Buttons (back buttons "back_" and their panel), level tiles "tile_mM_lL".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>Plays the events of the intro animation: each message is sent to the object at its
/// time, as the engine does for animation events.</summary>
public class AnimationEvents : MonoBehaviour
{
	/// <summary>
	/// Each pair holds a time in seconds and a message name.
	/// </summary>
	public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

	void Update()
	{
		// Time.time counts from the start of the game, not from when this component was added.
		// ToArray takes a snapshot of the due events so they can be removed during the loop. Each
		// event fires once, in the frame it becomes due.
		foreach (KeyValuePair<float, string> e in events.Where(e => Time.time >= e.Key).ToArray())
		{
			events.Remove(e);
			// SendMessage reaches every MonoBehaviour on this object, which is how the Intro
			// component beside it receives the messages.
			SendMessage(e.Value);
		}
	}
}

public static class MenuScenes
{
	/// <summary>
	/// The index of each name is the mode number used by the levels and tiles. ModeChooser's prices
	/// list one price per name, in the same order.
	/// </summary>
	public static readonly string[] mode_names = { "EXCAVATOR", "ROCK HAULER", "LOG TRUCK", "CRANE TRUCK", "FORKLIFT", "GARBAGE TRUCK", "CEMENT MIXER", "TOW TRUCK", "SNOW PLOW" };

	/// <summary>The buttons of each panel by role flag; every panel but the main one also has a
	/// back button.</summary>
	static readonly Dictionary<string, string> panel_buttons = new Dictionary<string, string>
	{
		["main"] = "career free_ride garage multiplayer settings about stats getmoney giftbox cloud login_fb share_fb share_google share_twitter more_games before_quit",
		["about"] = "about_site about_forum about_fb about_google about_twitter",
		["settings"] = "settings_metrics_left settings_metrics_right settings_steeringmode_left settings_steeringmode_right settings_transmission_left settings_transmission_right settings_graphics_left settings_graphics_right settings_pedals_left settings_pedals_right lang_eng lang_ita lang_french lang_ger lang_spa",
		["mode"] = "prev_veh next_veh",
		["level"] = "",
		["freeride"] = "map0 map1 map2 map3 map4 map5",
		["rate"] = "rate",
		["multiplayer"] = "invite_players join_players join_random",
		["stats"] = "view_scores submit_scores view_achievements",
		["getmoney"] = "getcoins0 getcoins1 getcoins2 getcoins3 getcoins4 remove_ads",
		["lobby"] = "ready",
		["invite"] = "invite_friend",
		["quit"] = "quit",
		["giftbox"] = "like_fb subscribe_youtube follow_google follow_insta watch_rewarded",
		["cloud"] = "cloud_save cloud_get",
	};

	public static void Register()
	{
		Engine.scenes["Intro"] = Intro;
		Engine.scenes["MainMenu"] = MainMenu;
		// LoadGameplay needs only one object carrying its component.
		Engine.scenes["LoadGameplay"] = () => Obj("Loading").AddComponent<LoadGameplay>();
		Engine.scenes["Gameplay"] = GameplayScene.Build;
	}

	static void Intro()
	{
		GameObject g = Obj("Intro");
		g.AddComponent<Intro>();
		g.AddComponent<AnimationEvents>().events = new List<KeyValuePair<float, string>>
		{
			new KeyValuePair<float, string>(1f, "LoadMainMenu"),
			new KeyValuePair<float, string>(3f, "FinishedAllTrans"),
		};
	}

	static GameObject Button(string name, GameObject parent, string flag, MainMenu menu)
	{
		GameObject g = Obj(name, parent);
		MainMenu_Buttons b = g.AddComponent<MainMenu_Buttons>();
		b.mainMenu = menu;
		// Only the field named by flag is set to true; every other role flag on the button keeps
		// its default.
		typeof(MainMenu_Buttons).GetField(flag).SetValue(b, true);
		return g;
	}

	static void MainMenu()
	{
		GameObject root = Obj("UI Root");
		GameObject go = Obj("MainMenu", root);
		MainMenu menu = go.AddComponent<MainMenu>();
		Dictionary<string, GameObject> body = new Dictionary<string, GameObject>();
		Dictionary<string, GameObject> button = new Dictionary<string, GameObject>();
		foreach (KeyValuePair<string, string> p in panel_buttons)
		{
			GameObject panel = Obj("panel_" + p.Key, root);
			GameObject b = Obj("panel_" + p.Key + "_body", panel);
			// Only the main panel's body starts active.
			b.SetActive(p.Key == "main");
			CustomPanel cp = panel.AddComponent<CustomPanel>();
			cp.main_obj = b;
			cp.anim = b.AddComponent<Animation>();
			body[p.Key] = b;
			foreach (string flag in p.Value.Split(' ').Where(f => f != ""))
			{
				// Buttons are keyed by flag so that later code can look them up; each flag is also
				// the button's name.
				button[flag] = Button(flag, b, flag, menu);
			}
			if (p.Key != "main") Button("back_" + p.Key, b, "back", menu);
		}
		// Walks from a body up to its panel, which holds the CustomPanel.
		CustomPanel Panel(string key) { return body[key].transform.parent.GetComponent<CustomPanel>(); }
		menu.Panel_Main = Panel("main"); menu.Panel_About = Panel("about"); menu.Panel_Settings = Panel("settings");
		menu.Panel_Mode = Panel("mode"); menu.Panel_Level = Panel("level"); menu.Panel_FreeRide = Panel("freeride");
		menu.Panel_Rate = Panel("rate"); menu.Panel_Multiplayer = Panel("multiplayer"); menu.Panel_Stats = Panel("stats");
		menu.Panel_GetMoney = Panel("getmoney"); menu.Panel_Multiplayer_Lobby = Panel("lobby"); menu.Panel_Invite_Friend = Panel("invite");
		menu.Panel_BeforeQuit = Panel("quit"); menu.Panel_GiftBox = Panel("giftbox"); menu.Panel_Cloud = Panel("cloud");

		// main panel: Facebook profile, gift box and its gifts
		menu.btn_loginfb = button["login_fb"];
		menu.fb_container = Obj("fb_profile", body["main"]);
		menu.fb_container.SetActive(false);
		menu.first_name = Label("first_name", menu.fb_container);
		menu.last_name = Label("last_name", menu.fb_container);
		menu.profile_pic = Add<UITexture>(Obj("profile_pic", menu.fb_container));
		menu.btn_giftbox = button["giftbox"];
		menu.anim_giftbox = menu.btn_giftbox.AddComponent<Animation>();
		menu.gift_like = button["like_fb"];
		menu.gift_subscribe = button["subscribe_youtube"];
		menu.gift_followgoogle = button["follow_google"];
		menu.gift_instagram = button["follow_insta"];
		menu.gift_rewarded = button["watch_rewarded"];
		menu.hanging = Add<Hanging>(Obj("hanging_sign", body["main"]), h => h.hang = true);

		// settings
		menu.options = Add<Options>(Obj("options", body["settings"]));

		// vehicle picker
		ModeChooser chooser = go.AddComponent<ModeChooser>();
		chooser.mainMenu = menu;
		chooser.mode_names = mode_names;
		chooser.prices = new[] { 0, 500, 800, 1000, 1200, 1500, 1800, 2000, 2500 };
		// Each showroom vehicle's id and cat_id both equal its position in mode_names.
		chooser.vehicles = mode_names.Select((n, i) => Add<ShowroomVehicle>(Obj("showroom_" + i, body["mode"]), v => { v.id = i; v.cat_id = i; })).ToArray();
		chooser.val_name = Label("val_vehicle", body["mode"]);
		chooser.btn_select = Button("vehicle_selected", body["mode"], "vehicle_selected", menu);
		chooser.locked_container = Obj("locked", body["mode"]);
		chooser.val_price = Label("val_price", chooser.locked_container);
		// These three buttons are not kept in the dictionary.
		foreach (string flag in new[] { "unlock_veh", "share_to_unlock", "purchase_vehicle" }) Button(flag, chooser.locked_container, flag, menu);
		menu.modechooser = chooser;
		menu.container_notenough_coins = Obj("not_enough_coins", body["mode"]);
		Label("val_not_enough", menu.container_notenough_coins, "NOT ENOUGH COINS");
		Button("close_notenough", menu.container_notenough_coins, "close_notenough", menu);
		// This button reuses the getmoney flag of the main panel's button.
		Button("getmoney_more", menu.container_notenough_coins, "getmoney", menu);
		menu.container_notenough_coins.SetActive(false);

		// level tiles of each mode
		Transform anchor = Obj("level_anchor", body["level"], -400).transform;
		menu.modes = new GameObject[9];
		for (int m = 0; m < 9; m++)
		{
			menu.modes[m] = Obj("mode_" + m, body["level"]);
			Add<InitPosLevels>(menu.modes[m], p => p.anchor_left_point = anchor);
			LevelButton[] tiles = new LevelButton[10];
			for (int l = 0; l < 10; l++)
			{
				int mode = m, level = l;
				tiles[l] = Add<LevelButton>(Obj("tile_m" + m + "_l" + l, menu.modes[m]), t =>
				{
					t.mode_id = mode;
					t.level_id = level;
					// GetMap is the same call GameplayScene uses to parent each level, so each
					// tile and its level agree on the map.
					t.map_id = MapsLevels.GetMap(mode, level);
					t.mainMenu = menu;
				});
			}
			// The field is found by name, from mode0_level_buttons to mode8_level_buttons, so
			// MainMenu needs one such field for each of the nine modes.
			typeof(MainMenu).GetField("mode" + m + "_level_buttons").SetValue(menu, tiles);
			menu.modes[m].SetActive(false);
		}
		menu.btn_startgame = Button("level_start", body["level"], "level_start", menu);
		menu.val_selected_level = Label("val_selected_level", body["level"]);

		// stats, store, lobby
		menu.progress_curr_level = Label("progress_curr_level", body["stats"]);
		menu.progress_minsplayed = Label("progress_minsplayed", body["stats"]);
		menu.progress_distance = Label("progress_distance", body["stats"]);
		menu.progress_slider = Add<UIProgressBar>(Obj("progress_slider", body["stats"]));
		menu.multiplayer_gpgs = Add<MainMenu_GPGS>(Obj("lobby", go), l =>
		{
			l.mainMenu = menu;
			l.players_grid = Obj("players", body["lobby"]);
			l.player_row_prefab = Engine.Prefab(() =>
			{
				GameObject row = Obj("player_row");
				Add<MpPlayerStats>(row, s => { s.username = Label("username", row); s.money = Label("status", row); });
				return row;
			});
		});
		menu.in_app_wrapper = Add<InAppWrapper>(Obj("store", go), s => s.mainMenu = menu);
		menu.ach_wrapper = Add<AchievementsWrapper>(Obj("achievements", go));
		menu.game_facebook = Add<GameFacebook>(Obj("facebook", go));

		menu.Gamepad_Connected = Obj("gamepad_connected", root);
		menu.Gamepad_Connected.SetActive(false);
		menu.transition = Add<UISprite>(Obj("transition", root));
		menu.transition_tween = Add<TweenAlpha>(menu.transition.gameObject);
		// 146, 113 and 91 out of 255 give roughly 0.573, 0.443 and 0.357 on the 0–1 scale of
		// Color.
		menu.selected_color = new Color(146 / 255f, 113 / 255f, 91 / 255f);
		// This comes last so that only the fields of MainMenu still null after all the wiring get
		// placeholders.
		Fill(menu);
	}
}
