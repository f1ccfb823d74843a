/*
 * Gameplay tests on the GameTest base: each starts the game with Launch, opens a map and optional
 * level with Play, drives it with Do script lines (pedals, waits in seconds or frames, contacts
 * between named objects, calls and sets on named objects) and asserts on the returned
 * MainGameplay, its vehicles and the progress stored through Level. Positions go into script lines
 * as text from Bed, and Relaunch starts the game again within a test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	/// <summary>
	/// Writes the world position of c's direct child named bed as "x,y,z" for a set
	/// ...Transform.position line, to drop a rock or log onto a vehicle; a missing child makes Find
	/// return null, so reading position throws.
	/// </summary>
	static string Bed(Component c, string bed) { return string.Join(",", new[] { c.transform.Find(bed).position }.Select(p => p.x + "," + p.y + "," + p.z)); }

	/// <summary>
	/// True only if the object and all its parents are active.
	/// </summary>
	static bool Shown(string name) { return Session.Find(name).activeInHierarchy; }

	[Fact]
	public void A_level_starts_on_its_map_with_its_vehicle_destination_traffic_and_clock()
	{
		Launch();
		MainGameplay main = Play(2, 4);
		Assert.Equal(new[] { false, true, false, false, false, false }, main.maps.Select(m => m.gameObject.activeSelf));
		Assert.True(main.maplevel.gameObject.activeInHierarchy);
		Assert.Equal("level_m2_l4", main.maplevel.name);
		Assert.Equal(main.maplevel.SpawnPoint0.position, main.vehicles[0].transform.position);
		Assert.NotNull(main.vehicles[0].logtruck);
		Minimap minimap = Get<Minimap>("minimap");
		Assert.True(minimap.pointing_arrow.gameObject.activeSelf);
		Assert.Equal(main.maplevel.DestinationPoints[0].position.z, minimap.finish_point_icon.transform.position.z);
		Assert.Equal(new[] { "road_straight", "road_curve", "street_lamp", "warehouse" }, main.mainLoader.prefabs.Select(p => p.name));
		Assert.NotNull(Get<StreetLight>("map1/street_lamp"));
		Assert.Single(main.GetComponents<AI_Traffic>());
		Assert.Single(main.GetComponents<AI_BikeTraffic>());
		Assert.Single(main.GetComponents<AI_Pedestrians>());
		Assert.True(main.engine_on && main.go);
		Do("wait 2");
		Assert.Equal("00:02", Get<UILabel>("val_time").text);
	}

	[Fact]
	public void The_pedals_drive_forward_brake_and_reverse_and_the_vehicles_switch()
	{
		Do("gamepad on");
		Launch();
		MainGameplay main = Play(0);
		VehicleController dumper = main.vehicles[0].vehicleController;
		Do("press gas", "set gas.UISlider.value 0", "wait 3");
		Assert.Equal(2, dumper.drivetrain.gear);
		Assert.True(dumper.vehicleSpeed_Km > 30);
		Assert.True(main.vehicles[0].transform.position.z > 15);
		Do("release gas", "press brake", "wait 3", "release brake");
		Assert.Equal(0f, dumper.vehicleSpeed_Km);
		Do("call dumper.VehicleController.GearReverse", "press gas", "wait 2");
		Assert.True(dumper.vehicleSpeed_Km < -10);
		Do("release gas", "wait 0.5", "call Main.MainGameplay.ChangeVehicle", "press gas", "axis Horizontal -1", "wait 1");
		// Precision 2 rounds both sides to two decimals, so any steering that rounds to -0.50
		// passes for the full left axis.
		Assert.Equal(-0.5f, main.vehicles[1].vehicleController.steering, 2);
		Assert.Equal(1, main.currVehicle);
		Assert.Equal(0f, dumper.vehicleSpeed_Km);
		Assert.True(main.vehicles[1].vehicleController.vehicleSpeed_Km > 5);
		Assert.Equal(main.vehicles[1].transform, Get<CamFixed>("main_camera").target);
	}

	[Fact]
	public void Manual_and_real_driving_cruise_control_steering_wheel_and_tilt()
	{
		Level.SetGear(1);
		Level.SetDrivingMode(3);
		Level.SetSliderPedals(1);
		Launch();
		MainGameplay main = Play(0);
		VehicleController vc = main.vehicles[0].vehicleController;
		Do("call dumper.VehicleController.ManualUp", "press gas", "set gas.UISlider.value 0.5", "wait 1");
		Assert.Equal(2, vc.drivetrain.gear);
		// With the engine off, the upshift and gas leave the speed at 0 until start_engine is set.
		Assert.Equal(0f, vc.vehicleSpeed_Km);
		Do("set dumper.VehicleController.start_engine true", "wait 1");
		Assert.True(main.engine_on);
		Assert.Equal(0.5f, vc.throttle, 2);
		// The speed after a second of running is the baseline: a second of clutch drops below it,
		// and releasing with a 0.4 tilt climbs above it while steering right.
		float rolling = vc.vehicleSpeed_Km;
		Do("press clutch", "set clutch.UISlider.value 0", "wait 1");
		Assert.True(vc.vehicleSpeed_Km < rolling);
		Do("release clutch", "tilt 0.4", "wait 1");
		Assert.True(vc.vehicleSpeed_Km > rolling);
		Assert.True(vc.steering > 0.2f);
		for (int i = 0; i < 6; i++) Do("call dumper.VehicleController.ManualUp", "frames 1");
		Assert.Equal(4, vc.gear_to_change);
		Do("release gas", "tilt 0", "set dumper.Vehicle.cruiseControl true", "wait 0.5");
		Assert.Equal(0.2f, vc.throttle, 2);

		Level.SetDrivingMode(2);
		Do("call dumper.VehicleController.RefreshSteeringMode");
		Assert.False(vc.realmode);
		Relaunch();
		main = Play(0);
		// A touch dragged from (152, 280) to (280, 152) steers past 0.15, and two seconds after it
		// ends steer is back at 0.
		Do("touch began 152 280", "frames 1", "touch moved 280 152", "wait 0.5");
		Assert.True(main.vehicles[0].vehicleController.steer > 0.15f);
		Do("touch ended 280 152", "wait 2");
		Assert.Equal(0f, main.vehicles[0].vehicleController.steer);

		Level.SetDrivingMode(1);
		Relaunch();
		main = Play(0);
		vc = main.vehicles[0].vehicleController;
		Do("press steer_left", "wait 1");
		Assert.Equal(-0.5f, vc.steering, 1);
		Do("release steer_left", "frames 1");
		Assert.Equal(0f, vc.steer);
	}

	[Fact]
	public void Excavator_fills_the_dumper_in_four_loads_and_tipping_at_the_last_destination_wins()
	{
		Launch();
		MainGameplay main = Play(0);
		void Load() { Slider(3, 0, 1); Do("contact excavator terrain"); Slider(3, 1, 1.5f); Slider(3, 0, 3.5f); }
		Do("call Main.MainGameplay.ChangeVehicle");
		// a part load tips out to nothing
		Load();
		Do("call Main.MainGameplay.ChangeVehicle");
		Slider(0, 1, 8);
		Assert.Equal(0, main.vehicles[0].dumpertruck.load_percent);
		Slider(0, 0, 3);
		Do("call Main.MainGameplay.ChangeVehicle");
		for (int i = 0; i < 4; i++)
		{
			Load();
			// Each full Load adds 25 percent: 25, 50, 75, then 100 after the fourth.
			Assert.Equal(25 * (i + 1), main.vehicles[0].dumpertruck.load_percent);
		}
		// Five holes match the five Load calls, the tipped part load included.
		Assert.Equal(5, Get<Deformer>("deformer_sphere").holes.Count);
		Assert.Equal("100%", Get<UILabel>("val_load_progress").text);
		Assert.True(main.Panels_Messages[2].active);
		// shown again while it slides out, the message stays
		Do("call message2.FlyPanel.Hide true", "frames 5", "call message2.FlyPanel.Show true", "wait 1");
		Assert.True(main.Panels_Messages[2].active);
		Assert.Equal(1, main.curr_destination);
		Do("call Main.MainGameplay.ChangeVehicle");
		// Slider(0, 1, 25) on the dumper empties the bed and wins, storing 2 (a done level) for
		// map 0 level 0.
		Slider(0, 1, 25);
		Assert.Equal(0, main.vehicles[0].dumpertruck.load_percent);
		Assert.True(main.win_or_fail);
		Assert.Equal(2, Level.GetLevelInfo(0, 0));
	}

	[Fact]
	public void Rocks_in_the_hauler_bed_count_and_the_hauler_wins_with_them_at_the_unload_point()
	{
		Launch();
		MainGameplay main = Play(1);
		Do("contact rock1 unload_point");
		Assert.Equal(1, main.transported_rocks);
		Assert.Equal("Untagged", Session.Find("rock1").tag);
		Do("call Main.MainGameplay.ChangeVehicle");
		Bulldozer loader = main.vehicles[1].GetComponent<Bulldozer>();
		Slider(1, 1, 1);
		// DeltaAngle(x, 0) is minus x wrapped to ±180, so below -5 means the bucket turned over 5
		// degrees; an x of 20 gives -20.
		Assert.True(Mathf.DeltaAngle(loader.bucket.localEulerAngles.x, 0) < -5);
		string bed = Bed(main.vehicles[0], "bed");
		// rocks in the bed ride with the hauler
		Do("set rock1.Transform.position " + bed, "set rock2.Transform.position " + bed, "call Main.MainGameplay.ChangeVehicle", "press gas", "set gas.UISlider.value 0", "wait 2.5");
		Assert.Equal(2, main.transported_rocks);
		Assert.False(main.win_or_fail);
		Do("contact cathaul dest0", "contact cathaul dest1");
		Assert.False(main.win_or_fail);
		Do("set rock3.Transform.position " + Bed(main.vehicles[0], "bed"), "wait 1");
		Assert.False(main.win_or_fail);
		// Staying on dest1 with rock3 aboard does not win; leaving dest1 and touching it again
		// does.
		Do("separate cathaul dest1", "contact cathaul dest1");
		Assert.True(main.win_or_fail);
	}

	[Fact]
	public void The_log_crane_takes_a_log_drops_it_and_logs_on_the_trailer_win()
	{
		Launch();
		MainGameplay main = Play(2);
		LogTruck crane = main.vehicles[0].logtruck;
		Do("contact logtruck log1");
		Slider(3, 1, 1.5f);
		Assert.Equal(crane.log_pos_in_claws, Session.Find("log1").transform.parent);
		Assert.True(Session.Find("log1").GetComponent<Rigidbody>().isKinematic);
		// the boom runs out over the middle of the trailer, where the open claws lay the log
		Slider(2, 0.75f, 0.5f);
		Slider(3, 0, 1.5f);
		Assert.Null(Session.Find("log1").transform.parent);
		Do("wait 3");
		Assert.Equal(1, main.loaded_logs);
		Do("separate logtruck log1", "contact logtruck log2");
		Slider(3, 1, 1.5f);
		Assert.Equal(crane.log_pos_in_claws, Session.Find("log2").transform.parent);
		string bed = Bed(main.vehicles[0], "trailer_bed");
		for (int i = 3; i <= 5; i++) Do("set log" + i + ".Transform.position " + bed);
		Do("wait 3.5");
		Assert.Equal(5, main.loaded_logs);
		Assert.True(main.win_or_fail);
	}

	[Fact]
	public void Crane_and_forklift_load_the_flatbed_and_its_delivery_wins()
	{
		Launch();
		MainGameplay main = Play(3);
		FlatBedTrailer flatbed = main.vehicles[0].flatbed_trailer;
		Do("contact flatbed dest0", "contact flatbed dest1");
		Assert.True(main.Panels_Messages[4].active);
		Assert.False(main.win_or_fail);
		Do("call Main.MainGameplay.ChangeVehicle", "contact crane pallet1", "wait 0.5");
		Macara crane = main.vehicles[1].GetComponent<Macara>();
		Assert.Equal(crane.container_pos.position, Session.Find("pallet1").transform.position);
		// from behind the flatbed the crane runs its boom out over the bed and lets the pallet go
		Do("set crane.Transform.position 0,0,-18");
		Slider(2, 1, 1);
		Do("call crane.Macara.Unhook", "call trailer.FlatBedTrailer.OpenClose", "wait 3");
		// Within 30 degrees of -179 after wrapping counts as open: a z of 170 differs by 11 and
		// passes.
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(flatbed.wall_back.localEulerAngles.z, -179)) < 30);
		Do("contact crane dest1");
		Assert.False(main.win_or_fail);
		// the pallet rides the flatbed to the last point
		Do("call Main.MainGameplay.ChangeVehicle", "press gas", "set gas.UISlider.value 0", "wait 3.5", "contact flatbed dest1");
		Assert.Equal(1, main.loaded_pallets);
		Assert.True(main.win_or_fail);

		Relaunch();
		main = Play(4);
		Forklift forklift = main.vehicles[1].GetComponent<Forklift>();
		Do("call Main.MainGameplay.ChangeVehicle");
		Slider(1, 1, 1);
		Assert.True(forklift.furca.localPosition.y > 0.3f);
	}

	[Fact]
	public void The_garbage_truck_empties_each_bin_past_130_degrees_and_wins_at_the_last()
	{
		Launch();
		MainGameplay main = Play(5);
		for (int i = 1; i <= 3; i++)
		{
			Assert.Equal(i - 1, main.curr_destination);
			Assert.True(i == 3 || !Shown("bin" + (i + 1)));
			Do("contact garbage bin" + i);
			Assert.False(Shown("bin" + i + "/to_hide"));
			Slider(0, 0, 4);
			Assert.Equal(i, main.collected_garbages);
			Assert.Equal("Untagged", Session.Find("bin" + i).tag);
			Slider(0, 1, 4);
		}
		Assert.True(main.win_or_fail);
	}

	[Fact]
	public void The_cement_truck_refills_then_unloads_at_its_point_to_win()
	{
		Launch();
		MainGameplay main = Play(6);
		Assert.False(Shown("unload_point"));
		Do("contact cement refill", "wait 3");
		Assert.True(main.vehicles[0].rigidbody.isKinematic);
		Assert.Equal(0, main.curr_destination);
		Do("wait 1.5");
		Assert.True(main.Panels_Messages[9].active);
		Assert.Equal(1, main.curr_destination);
		Assert.False(main.vehicles[0].rigidbody.isKinematic);
		Do("contact cement unload_point", "frames 2");
		Assert.False(Shown("unload_point/to_hide"));
		Assert.True(main.win_or_fail);
	}

	[Fact]
	public void The_tow_truck_hooks_a_car_and_frees_it_at_the_checkpoint_to_win()
	{
		Launch();
		MainGameplay main = Play(7);
		Do("contact tow car1", "wait 2");
		TowTruck tow = main.vehicles[0].GetComponent<TowTruck>();
		Assert.NotNull(tow.GetComponent<CharacterJoint>());
		Assert.True(main.Panels_Messages[11].active);
		Assert.Equal(1, main.curr_destination);
		Assert.True(tow.Siren_L.activeSelf != tow.Siren_R.activeSelf);
		Do("press gas", "set gas.UISlider.value 0", "wait 2", "release gas");
		Assert.Equal(tow.hook.position, Session.Find("car1").transform.position);
		// In the truck's local space, z below -5 puts the hook more than 5 units behind it.
		Assert.True(tow.transform.InverseTransformPoint(tow.hook.position).z < -5);
		Do("contact tow checkpoint1", "frames 2");
		Assert.Null(tow.GetComponent<CharacterJoint>());
		Assert.Equal(1, main.cars_transported);
		Assert.False(Shown("checkpoint1"));
		Assert.True(main.win_or_fail);
	}

	[Fact]
	public void The_snow_plow_clears_piles_sprays_above_five_kmh_and_wins_at_its_last_point()
	{
		Launch();
		MainGameplay main = Play(8);
		SnowTruck plow = main.vehicles[0].GetComponent<SnowTruck>();
		Do("contact snow snow1", "contact snow snow2", "wait 0.1");
		Assert.Equal(2, main.snow_cleaned);
		Assert.False(Session.Find("snow1").activeSelf);
		Assert.False(plow.snow_particles.isPlaying);
		Do("press gas", "set gas.UISlider.value 0", "wait 2");
		Assert.True(plow.snow_particles.isPlaying);
		Do("contact snow dest1", "contact snow dest0", "contact snow dest1");
		Assert.True(main.win_or_fail);
	}

	[Fact]
	public void A_win_stores_stars_xp_and_totals_and_the_menu_shows_them()
	{
		Level.SetTotalXP(9000);
		Launch();
		MainGameplay main = Play(8, 2);
		Do("press gas", "set gas.UISlider.value 0", "wait 5", "contact snow dest0", "contact snow dest1");
		Assert.Equal(3, Level.GetLevelStars(8, 2));
		Assert.Equal(new[] { 2, 1 }, new[] { Level.GetLevelInfo(8, 2), Level.GetLevelInfo(8, 3) });
		Assert.Equal(11500, Level.GetTotalXP());
		Assert.Equal(2, Level.GetLevel());
		Assert.Equal(5, Level.GetTotalTime());
		Assert.True(Level.GetTotalDistance() > 0.02f);
		Assert.Contains("panel_win", Do("show"));
		Assert.Equal(3, main.win_stars.Count(s => s.activeSelf));
		Assert.Equal("+2500 XP", Get<UILabel>("val_win_xp").text);
		Do("wait 2");
		// Two seconds after the win the clock still reads 00:05, so it stops at the win.
		Assert.Equal("00:05", Get<UILabel>("val_time").text);
		Do("call Main.MainGameplay.BackToMenu", "wait 2", "click career", "wait 1", "click prev_veh", "click vehicle_selected", "wait 1");
		string menu = Do("show");
		Assert.Contains("val_xp: 11,500", menu);
		Assert.Contains("tile_m8_l2 done ***, tile_m8_l3 open", menu);
	}

	[Fact]
	public void Stars_follow_the_level_times_and_a_failed_mission_stores_nothing()
	{
		Launch();
		Play(8, 1);
		Do("set level_m8_l1.MapLevel.time_3_stars 1", "set level_m8_l1.MapLevel.time_2_stars 2", "wait 2.5", "contact snow dest0", "contact snow dest1");
		Assert.Equal(1, Level.GetLevelStars(8, 1));
		Assert.Equal(750, Level.GetTotalXP());
		Do("call Main.MainGameplay.BackToMenu", "wait 2");
		Play(8, 1);
		Do("contact snow dest0", "contact snow dest1");
		Assert.Equal(3, Level.GetLevelStars(8, 1));
		Do("call Main.MainGameplay.BackToMenu", "wait 2");
		MainGameplay main = Play(8, 3);
		Do("call Main.MainGameplay.WinFail false", "contact snow dest0", "contact snow dest1");
		Assert.Contains("panel_fail", Do("show"));
		Assert.Equal(new[] { 1, 0 }, new[] { Level.GetLevelInfo(8, 3), Level.GetLevelInfo(8, 4) });
		// 3250 is the 750 of the one-star win plus 2500, what a three-star win earned in the test
		// above.
		Assert.Equal(3250, Level.GetTotalXP());
	}

	[Fact]
	public void Lamps_wipers_street_lights_and_trailers()
	{
		Launch();
		Assert.NotEqual(0f, Session.Find("hanging_sign").transform.localEulerAngles.z);
		Do("click career", "wait 1", "click vehicle_selected", "wait 1");
		Assert.Equal(-400f, Session.Find("mode_0").transform.localPosition.x);
		Do("click back_level", "wait 1", "click back_mode", "wait 1");
		MainGameplay main = Play(8);
		Do("wait 10.5");
		Assert.True(Shown("map5/street_lamp/halo"));
		Do("call Main.MainGameplay.BackToMenu", "wait 2");
		main = Play(5);
		Transform wiper = main.vehicles[0].GetComponent<Wipers>().wipers[0];
		Assert.NotEqual(0f, wiper.localEulerAngles.z);
		// switched on again from rest, they start from rest
		Do("set garbage.Wipers.wipering 0", "wait 3", "set garbage.Wipers.wipering 1", "frames 1");
		Assert.InRange(wiper.localEulerAngles.z, 0.1f, 2f);
		Do("call Main.MainGameplay.BackToMenu", "wait 2");
		main = Play(2);
		Trailer trailer = main.vehicles[0].trailer;
		Assert.True(trailer.rigidbody.isKinematic);
		Assert.Equal("matOff", trailer.stops.GetComponent<MeshRenderer>().sharedMaterial.name);
		Do("wait 2.5");
		Assert.False(trailer.rigidbody.isKinematic);
		trailer.stops.TurnLight(true);
		Assert.Equal("matOn", trailer.stops.GetComponent<MeshRenderer>().sharedMaterial.name);
	}

	[Fact]
	public void The_minimap_points_to_the_destination_zooms_and_hides_the_arrow_when_near()
	{
		Launch();
		MainGameplay main = Play(8);
		Minimap minimap = Get<Minimap>("minimap");
		Do("frames 1");
		Assert.True(minimap.pointing_arrow.gameObject.activeSelf);
		Do("call minimap.Minimap.ChangeZoom", "call Main.MainGameplay.Pause");
		Assert.Equal(new Vector3(20, 20, 20), minimap.finish_point_icon.transform.localScale);
		Assert.True(minimap.top_isometric_camera.enabled);
		Do("call Main.MainGameplay.Pause", "set snow.Transform.position 0,0,50", "frames 2");
		Assert.Equal(new Vector3(0, 600, 50), minimap.minimap_camera.transform.position);
		Assert.False(minimap.pointing_arrow.gameObject.activeSelf);
		Do("contact snow dest0", "contact snow dest1");
		Assert.False(minimap.finish_point_icon.activeSelf);
	}

	[Fact]
	public void Popups_show_one_queued_text_every_three_seconds()
	{
		Launch();
		MainGameplay main = Play(0);
		Do("wait 3");
		main.PopupXP("GOOD JOB!", 1000);
		main.popup.PopupText("WATCH OUT", 0);
		Do("frames 1");
		Assert.Equal("GOOD JOB! +1000 XP", main.popup.txt_popup.text);
		Assert.Equal(Color.green, main.popup.txt_popup.color);
		Assert.Equal(1000, Level.GetTotalXP());
		Do("wait 2.5");
		Assert.Equal("GOOD JOB! +1000 XP", main.popup.txt_popup.text);
		Do("wait 0.6");
		Assert.Equal("WATCH OUT", main.popup.txt_popup.text);
		Assert.Equal(1, main.popup.audio_red.play_count);
	}
}
