/*
 * Runs the game's online features through stubbed Play Games, Facebook and GPG multiplayer
 * services, and checks both what the game shows and what it stores or sends. The outbox helpers
 * find packets by their first byte, which the round-trip test shows is the low byte of each
 * packet's leading id. Lobby tests click through the menu, add peers, and deliver packets as if
 * from them. A peer "receive" of an outbox index replays our own packet from that peer. Host()
 * reuses that replay so a match can start with scripted opponents.
 */
using System;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	/// <summary>Launches and waits for the menu's delayed Play Games sign-in.</summary>
	void SignedIn()
	{
		// The extra three seconds cover the menu's delayed sign-in, so the lobby buttons find a
		// signed-in player.
		Launch();
		Do("wait 3");
	}

	/// <summary>
	/// Returns the outbox index of the newest packet whose first byte is id, or -1 if there is
	/// none; tests pass it straight to "receive".
	/// </summary>
	static int Last(int id) { return GPGMultiplayer.outbox.FindLastIndex(m => m.data[0] == id); }
	/// <summary>
	/// The count is over everything sent since launch, so callers compare differences taken before
	/// and after an action.
	/// </summary>
	static int Count(int id) { return GPGMultiplayer.outbox.Count(m => m.data[0] == id); }

	/// <summary>Hosts a match of the mode with the peers; each peer readies by echoing ours.</summary>
	MainGameplay Host(int mode, params string[] peers)
	{
		SignedIn();
		Level.SetPurchasedMode(mode, 1);
		Do("click multiplayer", "click invite_players");
		// The picker starts on the mode-0 vehicle, so mode clicks land on the mode's own vehicle;
		// for example, mode 3 takes three clicks and lands on the flatbed.
		for (int i = 0; i < mode; i++) Do("click next_veh");
		Do("click vehicle_selected");
		foreach (string p in peers) Do("peer " + p);
		Do("click ready");
		// Outbox packet 0 is our own ready message, so replaying it from each peer marks that peer
		// ready.
		foreach (string p in peers) Do("receive " + p + " 0");
		Do("wait 3");
		Assert.Equal("Gameplay", Engine.scene_name);
		return Get<MainGameplay>("Main");
	}

	[Fact]
	public void Cloud_save_then_pick_restores_progress_and_redraws_tiles_and_labels()
	{
		SignedIn();
		Level.SetTotalXP(12345);
		Level.SetGold(700);
		Level.SetLevel(2);
		Level.SetLevelInfo(2, 3, 2);
		Level.SetLevelStars(2, 3, 3);
		Level.SetPurchasedMode(2, 1);
		// The save has to be taken before the values below are overwritten, or the restore would
		// be indistinguishable from no change.
		Do("click cloud", "click cloud_save");
		Level.SetTotalXP(0);
		Level.SetGold(5);
		Level.SetLevel(1);
		Level.SetLevelInfo(2, 3, 0);
		Level.SetLevelStars(2, 3, 0);
		// Picking snapshot 0 restores every value set above.
		Do("click cloud_get", "pick 0");
		Assert.Equal(new[] { 12345, 700, 2, 2, 3 }, new[] { Level.GetTotalXP(), Level.GetGold(), Level.GetLevel(), Level.GetLevelInfo(2, 3), Level.GetLevelStars(2, 3) });
		Assert.Equal(1, Level.GetLevelInfo(2, 0));
		// Two next_veh clicks reach the mode-2 vehicle, so the career screen draws mode 2's tiles
		// from the restored values.
		string shown = Do("click back_cloud", "click career", "click next_veh", "click next_veh", "click vehicle_selected", "show");
		Assert.Contains("tile_m2_l3 done ***", shown);
		Assert.Contains("val_coins: 700\n", shown);
		// The GameTest constructor sets the invariant culture, so "#,###" formats 12345 as 12,345
		// here.
		Assert.Contains("val_xp: " + 12345.ToString("#,###") + "\n", shown);
	}

	[Fact]
	public void Facebook_login_shows_the_player_and_the_fifth_launch_invite_pays_ten_coins_once()
	{
		// The login stub reports this name, and the profile screen splits it into a first and a
		// last name.
		LocalPlayer.name = "Ann Lee";
		Launch();
		// sharing while logged out logs in first and shares nothing
		Do("click share_fb", "frames 2");
		Assert.Empty(FacebookAndroid.shares);
		Assert.Equal(1, Level.GetFbLogin());
		string shown = Do("show");
		Assert.Contains("first_name: Ann\n", shown);
		Assert.Contains("last_name: Lee\n", shown);
		Assert.DoesNotContain(" login_fb ", shown);
		Assert.NotNull(Get<UITexture>("profile_pic").mainTexture);
		Do("click share_fb", "frames 1");
		Assert.Single(FacebookAndroid.shares);
		// A share outside the invite panel pays no coins.
		Assert.Equal(0, Level.GetGold());

		// the stored login is reopened on the fifth launch, which asks for an invite
		Level.SetPlayTimes(4);
		Relaunch();
		Assert.Contains("panels: panel_invite\n", Do("show"));
		Do("click invite_friend", "frames 1", "click share_fb", "frames 1");
		// The invite share pays 10 coins; a second payout would show here as 20.
		Assert.Equal(10, Level.GetGold());
		Assert.Equal(1, Level.GetFbInvited());
		Assert.Contains("val_coins: 10\n", Do("show"));
	}

	[Fact]
	public void Game_facebook_posts_a_pending_and_a_higher_score_only_and_lists_scores_with_me()
	{
		LocalPlayer.name = "Ann Lee";
		Launch();
		Do("click login_fb", "frames 1");
		// read permissions only: the post waits for the publish permission, then is replayed
		Do("call facebook.GameFacebook.SaveScore 500", "frames 1");
		// 300 is lower than the pending 500, so it is not posted.
		Do("call facebook.GameFacebook.SaveScore 300", "frames 1");
		GameFacebook fb = Get<GameFacebook>("facebook");
		Do("call facebook.GameFacebook.GetMyScore", "call facebook.GameFacebook.GetLeaderBoard", "frames 1");
		Assert.Equal(500, fb.bestScore);
		Assert.Equal(LocalPlayer.id, fb.currentId);
		Assert.Contains("facebook scores: Ann (me) 500\n", Do("show"));
		// Only one score row is listed, so exactly one avatar is loaded.
		Assert.NotNull(fb.userListAvatars.Single());
	}

	[Fact]
	public void Game_facebook_posts_a_score_saved_while_logged_out_once_the_session_has_its_permissions()
	{
		Launch();
		// logged out, the score list is left empty
		Do("call facebook.GameFacebook.GetLeaderBoard");
		// the plain login, then the publish permission request, replay the post
		Do("call facebook.GameFacebook.SaveScore 500", "frames 3");
		Do("call facebook.GameFacebook.GetLeaderBoard");
		Assert.Equal(new[] { 500.0 }, Get<GameFacebook>("facebook").userListScores);
	}

	[Fact]
	public void Play_games_signs_in_first_then_shows_its_screens_submits_totals_and_shares()
	{
		// Launch() does not wait for the menu's sign-in, so the first submit click signs in
		// instead of submitting.
		Launch();
		Level.SetTotalXP(2500);
		Level.SetTotalTime(150);
		Level.SetTotalDistance(12.9f);
		Do("click stats", "click submit_scores");
		Assert.True(PlayGameServices.isSignedIn());
		// No leaderboard receives a total on that first click.
		Assert.Empty(PlayGameServices.leaderboards);
		Do("click view_achievements");
		Assert.Equal("achievements", PlayGameServices.screen_shown);
		Do("click view_scores", "click submit_scores", "click back_stats", "click share_google");
		Assert.Equal("leaderboards", PlayGameServices.screen_shown);
		// The three totals arrive as 2500, 2 for a time of 150, and 12 for a distance of 12.9.
		Assert.Equal(new long[] { 2500, 2, 12 }, PlayGameServices.leaderboards.Values);
		Assert.Single(PlayGameServices.shares);
	}

	[Fact]
	public void Lobby_host_lists_the_room_and_starts_when_every_player_is_ready()
	{
		SignedIn();
		// With no next_veh click, the mode-0 vehicle is chosen, which the spawn check below shows
		// is the excavator.
		Do("click multiplayer", "click invite_players", "click vehicle_selected", "peer bob");
		Assert.Contains("panel_lobby", Do("show"));
		Do("click ready");
		string shown = Do("show");
		Assert.Contains("username: bob\nstatus: WAITING\n", shown);
		Assert.Contains("username: " + LocalPlayer.name + "\nstatus: READY\n", shown);
		Assert.Equal("p_bob", Session.Find("mp_players").GetComponent<UIPlayer>().p_id);
		// Ready sends a single 4-byte reliable packet with id 10 to all players.
		Assert.Equal("0: to all reliable id 10, 4 bytes\n", Do("outbox"));
		Do("wait 2");
		// Two seconds with bob still waiting leave the host in the menu.
		Assert.Equal("MainMenu", Engine.scene_name);

		Do("receive bob 0", "wait 3");
		// Once bob is ready, the host sends bob spawn point 1 and takes spawn point 0 for itself,
		// as checked below.
		OutboxMessage spawn = GPGMultiplayer.outbox[1];
		Assert.Equal("p_bob", spawn.to);
		Assert.Equal(1, SpawnPointMessage.Deserialize(spawn.data).spawn);
		MainGameplay main = Get<MainGameplay>("Main");
		Assert.Equal("excavator(Clone)", main.vehicles.Single().name);
		Assert.Equal(main.maplevel.multiplayer_spawnpoints[0].position, main.vehicles[0].transform.position);
	}

	[Fact]
	public void Lobby_guest_signs_in_first_leaves_on_back_and_starts_at_the_spawn_point_it_gets()
	{
		Launch();
		// The first join click only signs in, so no room is joined yet.
		Do("click multiplayer", "click join_players");
		Assert.False(GPGMultiplayer.in_room);
		// Leaving with back drops the room and destroys the player list, which the checks below
		// confirm.
		Do("click join_players", "peer alice", "wait 1", "click back_lobby", "wait 1");
		Assert.False(GPGMultiplayer.in_room);
		Assert.Null(Session.Find("mp_players"));
		Assert.Contains("panels: panel_multiplayer\n", Do("show"));

		// first in the room's order, but the room has its inviter: only the host sends spawn points
		Do("click join_players", "peer alice", "peer dan", "click ready", "receive alice 0", "receive dan 0", "wait 2");
		Assert.Equal("MainMenu", Engine.scene_name);
		// No packet with id 11 leaves this guest.
		Assert.Equal(0, Count(11));
		GPGMultiplayer.Deliver("alice", new SpawnPointMessage { msg_id = 11, spawn = 2 }.Serialize());
		Do("wait 3");
		MainGameplay main = Get<MainGameplay>("Main");
		Assert.Equal("dumper(Clone)", main.vehicles.Single().name);
		Assert.Equal(main.maplevel.multiplayer_spawnpoints[2].position, main.vehicles[0].transform.position);
		// Alice's entry is an excavator and dan's is a dumper, in room order.
		Assert.Equal(new[] { "excavator(Clone)", "dumper(Clone)" }, main.multiplayer_gpgs.players.Select(p => p.name));

		// the excavator's load hand-off fills this dumper
		GPGMultiplayer.Deliver("alice", new AddPamantGPGS { msg_id = 56 }.Serialize());
		Do("wait 1");
		// One hand-off packet with id 56 fills the dumper to 25%.
		Assert.Equal("25%", main.val_load_progress.text);

		// a bed tipped below 0 reaches a remote dumper at the angle sent
		Slider(0, 1, 1);
		float sent = (float)DumperHandlerGPGS.Deserialize(GPGMultiplayer.outbox[Last(55)].data).dipper_x;
		// Replaying the packet from dan sets dan's remote dumper, at players[1].
		Do("receive dan " + Last(55), "wait 1");
		Assert.InRange(sent, 300, 350);
		// The comparison allows one decimal place of difference.
		Assert.Equal(sent, main.multiplayer_gpgs.players[1].mp_dumper.dipper.localEulerAngles.x, 1);
	}

	[Fact]
	public void Quick_match_starts_from_the_first_player_in_the_room_and_has_no_host()
	{
		SignedIn();
		Do("click multiplayer", "click join_random", "peer ann", "click ready", "receive ann 0", "wait 3");
		// Last(11) is the newest spawn-point packet; this player is first in the room and sends
		// it, though the room has no host.
		OutboxMessage spawn = GPGMultiplayer.outbox[Last(11)];
		Assert.Equal("p_ann", spawn.to);
		Assert.Equal(1, SpawnPointMessage.Deserialize(spawn.data).spawn);
		MainGameplay main = Get<MainGameplay>("Main");
		Assert.Equal(new[] { "dumper(Clone)", "dumper(Clone)" }, new[] { main.vehicles.Single().name, main.multiplayer_gpgs.players.Single().name });
	}

	[Fact]
	public void Match_streams_pose_trailer_and_load_and_a_peer_packets_move_its_vehicle()
	{
		MainGameplay main = Host(3, "bob");
		VehicleMultiplayer bob = main.multiplayer_gpgs.players.Single();
		Assert.Contains("players: bob flatbed(Clone) at (0.0, 0.0, 0.0)\n", Do("show"));
		Assert.Equal(new[] { "bob" }, bob.hud_text.entries);
		int sent = Count(52);
		// Two seconds of gas are expected to send 7 or 8 pose packets with id 52.
		Do("press gas", "set gas.UISlider.value 0", "wait 2");
		Assert.InRange(Count(52) - sent, 7, 8);
		// Trailer packets (60) and flatbed load packets (59, which is 56 + 3) are sent with each
		// pose, so all three counts match.
		Assert.Equal(new[] { Count(52), Count(52) }, new[] { Count(60), Count(59) });

		// a pose received extrapolates the one before it by its velocity
		int a = Last(52);
		VehicleHandlerGPGS pose = VehicleHandlerGPGS.Deserialize(GPGMultiplayer.outbox[a].data);
		Vector3 p = new Vector3((float)pose.positionX, (float)pose.positionY, (float)pose.positionZ);
		Vector3 v = new Vector3((float)pose.velocityX, (float)pose.velocityY, (float)pose.velocityZ);
		Assert.True(v.magnitude > 1);
		// Pose a is received first, and half a second passes before the next pose and the trailer
		// arrive.
		Do("receive bob " + a, "wait 0.5");
		int t = Last(60);
		Do("receive bob " + Last(52), "receive bob " + t, "wait 1");
		// After both poses, bob stands at pose a's position plus its velocity times syncDelay,
		// within 0.01.
		Assert.True(Vector3.Distance(p + v * bob.syncDelay, bob.transform.position) < 0.01f);
		TrailerHandlerGPGS trailer = TrailerHandlerGPGS.Deserialize(GPGMultiplayer.outbox[t].data);
		// The trailer is placed from its own packet with a looser tolerance of 0.1.
		Assert.True(Vector3.Distance(new Vector3((float)trailer.positionX, (float)trailer.positionY, (float)trailer.positionZ), bob.trailer.transform.position) < 0.1f);

		// lamps, horn and chat
		Do("call multiplayer.Gameplay_GPGS.SendVehicleStats 1 -50 1 -50 -50", "set chat_input.UIInput.value hello", "call multiplayer.Gameplay_GPGS.SendChatMsg", "wait 0.3");
		Do("receive bob " + Last(53), "receive bob " + Last(100), "wait 0.9");
		Assert.True(bob.sound_horn.isPlaying);
		Assert.Same(bob.low_beam[0].matOn, bob.low_beam[0].GetComponent<MeshRenderer>().material);
		Assert.Contains("chat: ME: hello | bob: hello\n", Do("show"));
	}

	[Fact]
	public void The_excavator_digs_in_the_arena_and_its_load_goes_to_the_nearest_remote_dumper()
	{
		MainGameplay main = Host(0, "bob", "carol");
		// Replaying our poses from carol puts carol on top of our excavator, so carol is the
		// nearest remote dumper.
		Do("receive carol " + Last(52), "wait 0.5", "receive carol " + Last(52), "wait 1");
		Assert.Equal(main.vehicles[0].transform.position, main.multiplayer_gpgs.players[1].transform.position);
		// Slider 3 is lowered, contacts the terrain, is raised, and is lowered again; the deformer
		// records one hole.
		Slider(3, 0, 1);
		Do("contact excavator terrain");
		Slider(3, 1, 1.5f);
		Slider(3, 0, 3.5f);
		Assert.Single(Get<Deformer>("deformer_sphere").holes);
		// The load hand-off (id 56) goes only to carol; bob has sent no pose and is not chosen.
		Assert.Equal(new[] { "p_carol" }, GPGMultiplayer.outbox.Where(m => m.data[0] == 56).Select(m => m.to));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void In_a_match_destination_0_puts_the_load_on_and_the_delivery_takes_it_off_for_1000_xp(int mode)
	{
		MainGameplay main = Host(mode, "bob");
		VehicleMultiplayer bob = main.multiplayer_gpgs.players.Single();
		// Selects the load object for the mode: index mode - 1 picks rocks for 1, logs for 2 and
		// the flatbed load for 3; ?. skips trucks that lack the other components.
		Func<bool> shown = () => new[] { bob.mp_cathaul?.rocks_mp, bob.mp_logtruck?.logs_mp, bob.mp_flatbed?.load_mp }[mode - 1].activeSelf;
		string truck = main.vehicles[0].name.Replace("(Clone)", "");
		// Each truck's load packet id is 56 plus its mode; for example, mode 2 uses 58.
		int packet = 56 + mode;
		Do("contact " + truck + " dest0", "wait 0.3");
		// Replaying our load packet from bob shows the load on bob's copy of the truck.
		Do("receive bob " + Last(packet), "wait 0.1");
		Assert.True(shown());
		Assert.InRange(main.curr_destination, 1, 4);
		// the load lies in the bed, is counted and rides with the truck
		Do("press gas", "set gas.UISlider.value 0", "wait 2", "release gas", "wait 3", "press brake", "wait 2", "release brake");
		Assert.True(main.vehicles[0].transform.position.z > 10);
		// Three units ride in the bed after the drive.
		Assert.Equal(3, new[] { main.transported_rocks, main.loaded_logs, main.loaded_pallets }[mode - 1]);
		Do("contact " + truck + " dest" + main.curr_destination, "wait 0.3");
		Do("receive bob " + Last(packet), "wait 0.1");
		Assert.False(shown());
		Assert.Equal(0, main.curr_destination);
		// A delivery pays 1000 XP and resets the destination to 0.
		Assert.Equal(1000, Level.GetTotalXP());
		// the delivered load is no longer counted, and a second load counts once
		Do("wait 3.5");
		// Transported rocks are not checked here; for modes 2 and 3 the log or pallet count
		// returns to 0.
		if (mode > 1) Assert.Equal(0, new[] { main.loaded_logs, main.loaded_pallets }[mode - 2]);
		Do("contact " + truck + " dest0", "wait 3.5");
		// A second load counts as 3 again rather than 6.
		Assert.Equal(3, new[] { main.transported_rocks, main.loaded_logs, main.loaded_pallets }[mode - 1]);
	}

	[Fact]
	public void Every_packet_round_trips_and_leads_with_its_first_field()
	{
		object[] packets = { new ChatGPGS(), new VehicleStatsGPGS(), new FlatbedHandlerGPGS(), new LogTruckHandlerGPGS(), new CathaulHandlerGPGS(),
			new AddPamantGPGS(), new DumperHandlerGPGS(), new ExcavatorHandlerGPGS(), new VehicleHandlerGPGS(), new TrailerHandlerGPGS(),
			new GPGMessage(), new SpawnPointMessage(), new CloudSaveMessage() };
		foreach (object packet in packets)
		{
			Type t = packet.GetType();
			MemberInfo[] members = t.GetProperties().Cast<MemberInfo>().Concat(t.GetFields()).ToArray();
			// Each member gets a distinct value: text for strings, otherwise i + 7, plus 0.25 for
			// doubles. For example, a double at index 2 gets 9.25, and whole numbers are converted
			// to the member's type.
			object[] values = members.Select((m, i) => Type(m) == typeof(string) ? "text " + i : Convert.ChangeType(i + 7 + (Type(m) == typeof(double) ? 0.25 : 0), Type(m))).ToArray();
			for (int i = 0; i < members.Length; i++) Set(members[i], packet, values[i]);
			byte[] data = (byte[])t.GetMethod("Serialize").Invoke(packet, null);
			object back = t.GetMethod("Deserialize").Invoke(null, new object[] { data });
			Assert.Equal(values, members.Select(m => Get(m, back)).ToArray());
			// receivers dispatch on the first byte, the leading Int32 (the id)
			Assert.Equal(7, data[0]);
		}
	}

	/// <summary>
	/// These helpers let one loop set and read properties and fields alike.
	/// </summary>
	static Type Type(MemberInfo m) { return m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType; }
	static void Set(MemberInfo m, object o, object v) { if (m is PropertyInfo p) p.SetValue(o, v); else ((FieldInfo)m).SetValue(o, v); }
	static object Get(MemberInfo m, object o) { return m is PropertyInfo p ? p.GetValue(o) : ((FieldInfo)m).GetValue(o); }
}
