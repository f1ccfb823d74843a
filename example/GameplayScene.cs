/*
 * The host's builder of the Gameplay scene and of the prefabs the game loads from Resources and
 * its pools: maps 0-5 with roads, bike lanes, footpaths and placeholders for the prefab loader; the
 * ninety career levels and the multiplayer arenas with their spawn points, destinations and
 * mission objects; the HUD; the vehicles of each mode and their multiplayer copies; traffic, bikes
 * and pedestrians. Art is blank. Destination markers are named destN, mission objects after what
 * they are (rock1, log1, pallet1, bin1, car1, checkpoint1, snow1, terrain, refill, unload_point).
 */
using System;
using System.Linq;
using PathologicalGames;
using SWS;
using UnityEngine;
using static Build;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the Gameplay scene and also supplies the factories that back the game's Resources paths
/// for its vehicles, multiplayer copies and scenery. In Build, Add fills a component's leftover
/// public fields only after its setter has run, so fields wired in a setter are kept and Fill
/// covers only what is still null.
/// </summary>
public static class GameplayScene
{
	/// <summary>
	/// Layer numbers for logs and the dumper's bed. The excavator masks with 1 &lt;&lt; 10 (1024)
	/// and the log truck with 1 &lt;&lt; 9 (512), so each mask reaches only the objects placed on
	/// its layer here.
	/// </summary>
	public const int layer_logs = 9, layer_bed = 10;

	/// <summary>
	/// The position of each text becomes its panel's index in Panels_Messages (message0, message1,
	/// ...). The message ids set on points and bins below, such as 1, 3 or 6, line up with these
	/// positions, so reordering the array changes which text each id lines up with.
	/// </summary>
	static readonly string[] messages =
	{
		"FOLLOW THE ARROW TO YOUR DESTINATION", "LOAD THE TRUCK", "THE TRUCK IS FULL! DRIVE TO THE UNLOAD POINT",
		"UNLOAD HERE", "PICK UP THE LOAD", "DELIVER THE LOAD", "COLLECT THE GARBAGE", "CLEAR THE SNOW",
		"REFILL THE CEMENT MIXER", "CEMENT LOADED! DRIVE TO THE CONSTRUCTION SITE", "HOOK THE CAR",
		"CAR HOOKED! TOW IT TO THE CHECKPOINT",
	};

	public static void Build()
	{
		// The Resources factories are registered before any object of the scene is created; the
		// rest of Build only creates and wires objects.
		RegisterPrefabs();
		GameObject main_go = Obj("Main");
		MainGameplay main = main_go.AddComponent<MainGameplay>();
		main.mainLoader = Add<MainLoader>(Obj("MainLoader"));
		Obj("deformer_sphere").AddComponent<Deformer>();

		// Map is passed as a method group, so maps[i] is the map built with index i, from 0 to 5.
		main.maps = Enumerable.Range(0, 6).Select(Map).ToArray();
		main.levels = new MapLevel[90];
		for (int m = 0; m < 9; m++)
			for (int l = 0; l < 10; l++)
				main.levels[m * 10 + l] = Level(m, "level_m" + m + "_l" + l, main.maps[MapsLevels.GetMap(m, l)].gameObject, false);
		// The nine arenas, one per mode, are all parented under map 0.
		main.multiplayer_levels = Enumerable.Range(0, 9).Select(m => Level(m, "arena_m" + m, main.maps[0].gameObject, true)).ToArray();

		GameObject hud = Obj("HUD");
		main.val_speed = Label("val_speed", hud);
		main.val_time = Label("val_time", hud);
		main.val_load_progress = Label("val_load_progress", hud);
		main.progressbar_load_percent = Add<UIProgressBar>(Obj("load_bar", hud));
		// Each of the four sliders holds a ReturningSlider and a UISlider on the same object. The
		// UISlider starts at 0.5, the middle of its range.
		main.machine_sliders = Enumerable.Range(0, 4).Select(i =>
		{
			GameObject s = Obj("machine_slider" + i, hud);
			Add<ReturningSlider>(s, r => r.main = main);
			// ReturningSlider is added and filled before the UISlider exists on this object.
			return Add<UISlider>(s, u => u.value = 0.5f);
		}).ToArray();
		Add<InputController>(Obj("input", hud), c =>
		{
			c.main = main;
			c.slider_gas = Pedal("gas", hud, p => p.gas = true);
			c.slider_brake = Pedal("brake", hud, p => p.brake = true);
			c.slider_clutch = Pedal("clutch", hud, p => p.clutch = true);
		});
		Add<SteerButton>(Obj("steer_left", hud), b => b.left = true);
		// No flag is set here, so this button keeps left at its default of false and acts as the
		// right-hand button.
		Add<SteerButton>(Obj("steer_right", hud));
		Add<TouchSteeringWheel>(Obj("steering_wheel", hud), w => w.main = main);
		main.popup = Add<Popup>(Obj("popup", hud), p =>
		{
			p.color_red = Color.red;
			p.color_green = Color.green;
			p.color_blue = Color.blue;
		});
		main.Panels_Messages = messages.Select((text, i) => Panel("message" + i, hud, text)).ToArray();
		main.panel_win = Panel("panel_win", hud, "MISSION COMPLETE");
		// Three stars, named star1 to star3, go under the win panel's body rather than under the
		// panel root.
		main.win_stars = Enumerable.Range(1, 3).Select(i => Obj("star" + i, main.panel_win.main_obj)).ToArray();
		main.val_win_xp = Label("val_win_xp", main.panel_win.main_obj);
		main.val_win_time = Label("val_win_time", main.panel_win.main_obj);
		main.panel_fail = Panel("panel_fail", hud, "MISSION FAILED");

		// The Camera is added after Add has already run Fill on CamFixed.
		main.main_camera = Add<CamFixed>(Obj("main_camera"));
		main.main_camera.gameObject.AddComponent<Camera>();
		main.minimap = Add<Minimap>(Obj("minimap"), m =>
		{
			m.main = main;
			// icons at their small sizes; the zoom points ride the player's icon, 300 and 600 above it
			m.gps_player = Obj("gps_player", m.gameObject).transform;
			m.gps_player.localScale = new Vector3(5, 5, 5);
			m.finish_point_icon = Obj("finish_point_icon", m.gameObject);
			m.finish_point_icon.transform.localScale = new Vector3(10, 10, 10);
			// The local heights of 60 and 120 are multiplied by the player icon's scale of 5,
			// which gives 300 and 600.
			m.cam_zoom_point_0 = Obj("cam_zoom_point_0", m.gps_player.gameObject, 0, 60).transform;
			m.cam_zoom_point_1 = Obj("cam_zoom_point_1", m.gps_player.gameObject, 0, 120).transform;
			// The minimap camera's target starts at the lower zoom point.
			m.minimap_camera = Add<CamFixed>(Obj("minimap_camera", m.gameObject), c => c.target = m.cam_zoom_point_0);
		});
		main.multiplayer_gpgs = Add<Gameplay_GPGS>(Obj("multiplayer"), g =>
		{
			g.main_gameplay = main;
			g.popup = main.popup;
			g.hud_parent = Obj("name_labels", hud);
			// Engine.Prefab receives a factory rather than a finished object, so the label is
			// built only when that factory runs.
			g.hud_prefab = Engine.Prefab(() =>
			{
				GameObject label = Obj("name_label");
				Obj("text", label).AddComponent<HUDText>();
				return label;
			});
			g.textList = Add<UITextList>(Obj("chat", hud));
			g.mInput = Add<UIInput>(Obj("chat_input", hud));
		});

		Pool("pool_traffic", "Traffic", p =>
		{
			for (int i = 0; i < 15; i++)
			{
				// A C# for loop shares one variable across all its iterations. Copying i into n
				// gives each factory its own index, so a factory run after the loop still builds
				// the right traffic car instead of one numbered 15.
				int n = i;
				// Each traffic car gets a single headlights object as its child.
				p.prefabs["traffic" + n] = Engine.Prefab(() => Agent<AI_Car>("traffic" + n, "Traffic", c => c.headlights = new[] { Obj("headlights", c.gameObject) }));
			}
			p.prefabs["traffic_bike"] = Engine.Prefab(() => Agent<BikeRider>("traffic_bike", "Traffic"));
		});
		Pool("pool_humans", "Humans", p =>
		{
			for (int i = 0; i < 16; i++)
			{
				int n = i;
				p.prefabs["human" + n] = Engine.Prefab(() => Agent<AI_Human>("human" + n, "human"));
			}
		});
		// This runs last because Fill skips non-null fields. Only the fields of MainGameplay still
		// empty after all the wiring above receive placeholders.
		Fill(main);
	}

	static UISlider Pedal(string name, GameObject parent, Action<SliderPedal> role)
	{
		GameObject g = Obj(name, parent);
		// Pedals start at 1, the top of the slider's range.
		UISlider slider = Add<UISlider>(g, s => s.value = 1);
		// The slider is set before role, and both happen inside the setter. Fill therefore finds
		// the field already set and keeps it, and role switches on exactly one of gas, brake or
		// clutch.
		Add<SliderPedal>(g, p => { p.slider = slider; role(p); });
		return slider;
	}

	static FlyPanel Panel(string name, GameObject parent, string text)
	{
		GameObject g = Obj(name, parent);
		// The text and the Animation sit on the _body child, which the FlyPanel holds as main_obj.
		// The outer object carries only the FlyPanel.
		GameObject body = Obj(name + "_body", g);
		Label(name + "_text", body, text);
		return Add<FlyPanel>(g, p =>
		{
			p.main_obj = body;
			p.anim = body.AddComponent<Animation>();
			p.start_hidden = true;
		});
	}

	static void Pool(string name, string pool_name, Action<SpawnPool> fill)
	{
		SpawnPool pool = Obj(name).AddComponent<SpawnPool>();
		pool.poolName = pool_name;
		fill(pool);
	}

	static GameObject Agent<T>(string name, string tag, Action<T> set = null) where T : Component
	{
		// Agents are root objects with a solid 2 × 2 × 2 box centred 1 above the origin and a
		// Rigidbody.
		GameObject g = Thing(name, null, tag, 0, 0, true, 2);
		Add(g, set);
		return g;
	}

	/// <summary>A square loop of eight waypoints, half wide from the map's centre.</summary>
	static GameObject Route(string name, GameObject parent, float half)
	{
		GameObject g = Obj(name, parent);
		// The eight corners and edge midpoints are listed in order around the square. With half =
		// 250, the waypoints run from (-250, -250) through (0, -250) and on to (-250, 0).
		float[,] corners = { { -1, -1 }, { 0, -1 }, { 1, -1 }, { 1, 0 }, { 1, 1 }, { 0, 1 }, { -1, 1 }, { -1, 0 } };
		for (int i = 0; i < 8; i++) Obj(name + "_wp" + i, g, corners[i, 0] * half, 0, corners[i, 1] * half);
		return g;
	}

	static Map Map(int i)
	{
		GameObject g = Obj("map" + i);
		g.AddComponent<FastLoader>();
		Map map = Add<Map>(g, m =>
		{
			m.waypoints = new[] { Route("road", g, 250).AddComponent<Waypoints>() };
			// Trucks are allowed on the road route of every map except map 5.
			m.waypoints[0].AllowTrucks = i != 5;
			m.bike_waypoints = new[] { Route("bike_lane", g, 150).AddComponent<Waypoints>() };
			GameObject path = Route("footpath", g, 60);
			// The route's direct children, wp0 to wp7, are enumerated in creation order. This line
			// must follow Route, which has already created them.
			path.AddComponent<PathManager>().waypoints = path.transform.Cast<Transform>().ToArray();
			m.humans_waypoints = new[] { path.AddComponent<Waypoints>() };
			// Only map 4 is marked as a highway.
			m.isHighway = i == 4;
			m.free_ride_spawn = Obj("free_ride_spawn", g, 0, 0, -20).transform;
			m.free_ride_spawn2 = Obj("free_ride_spawn2", g, 8, 0, -20).transform;
		});
		// Empty entries, such as one left by a trailing comma, are dropped. Each remaining name
		// becomes a placeholder object under the map.
		string[] names = ((TextAsset)Resources.Load("MapsTXT/map" + i)).text.Split(',').Where(n => n != "").ToArray();
		// Placeholders are spaced 40 apart along x, starting at -60, on the line z = 80. For
		// example, the third name (k = 2) sits at (20, 0, 80).
		for (int k = 0; k < names.Length; k++) Obj(names[k], g, 40 * k - 60, 0, 80);
		// Every map starts inactive, and with it all the levels built beneath it.
		g.SetActive(false);
		return map;
	}

	static Transform Point(string name, GameObject parent, float x, float z, int message = -1, int vehicle = -1)
	{
		// A destination is a 6 × 6 × 6 trigger box with no Rigidbody, tagged destination. The
		// defaults of -1 mean no message and no required vehicle.
		GameObject g = Thing(name, parent, "destination", x, z, false, 6);
		Add<Point>(g, p => { p.message_id = message; p.required_vehicle_id = vehicle; });
		return g.transform;
	}

	/// <summary>One level of mode m: spawn points, destinations and the mission's objects.</summary>
	static MapLevel Level(int m, string name, GameObject map, bool arena)
	{
		GameObject g = Obj(name, map);
		MapLevel level = g.AddComponent<MapLevel>();
		// In mode 0, spawn0 sits at (8, 0, 9), the same place as that mode's dig_site.
		level.SpawnPoint0 = Obj("spawn0", g, m == 0 ? 8 : 0, 0, m == 0 ? 9 : 0).transform;
		level.SpawnPoint1 = Obj("spawn1", g, 8, 0, 0).transform;
		// The four multiplayer spawns sit at x = 0, 12, 24 and 36 on the line z = -10.
		level.multiplayer_spawnpoints = Enumerable.Range(0, 4).Select(i => Obj("mp_spawn" + i, g, 12 * i, 0, -10).transform).ToArray();
		// Only mode 8 is set at hour 21 with snowy weather. Mode 5 is rainy, and every other mode
		// is sunny at hour 12.
		level.hour = m == 8 ? 21 : 12;
		level.weather = m == 8 ? MapLevel.WeatherType.Snowy : m == 5 ? MapLevel.WeatherType.Rainy : MapLevel.WeatherType.Sunny;
		if (arena)
		{
			// Each arena gets five plain destinations at x = 0 to 160 on z = 100, with no message
			// or vehicle requirement. The early return skips the mission objects of the switch.
			level.DestinationPoints = Enumerable.Range(0, 5).Select(i => Point("dest" + i, g, 40 * i, 100)).ToArray();
			if (m == 0) Thing("terrain", g, "TerenExcavabil", 0, -2, false, 4);
			g.SetActive(false);
			return level;
		}
		switch (m)
		{
			case 0:
				Thing("terrain", g, "TerenExcavabil", 8, 8, false, 4);
				// Mode 0's destinations are bare objects without a Point component.
				level.DestinationPoints = new[] { Obj("dig_site", g, 8, 0, 9).transform, Obj("dump_site", g, 0, 0, 120).transform };
				break;
			case 1:
				for (int i = 1; i <= 3; i++) Thing("rock" + i, g, "rock", 3 * i, 12);
				// The rock unload point is a trigger of size 8 at z = 150, near dest1 at (6, 150).
				Add<UnloadRocksPoint>(Thing("unload_point", g, "rock_unload", 0, 150, false, 8));
				level.DestinationPoints = new[] { Point("dest0", g, 0, 100, 1), Point("dest1", g, 6, 150, 3, 0) };
				break;
			case 2:
				// The layer is assigned after Thing returns and applies only to the log's own
				// object. Thing adds no children, so that object is the whole log.
				for (int i = 1; i <= 5; i++) Thing("log" + i, g, "log", 2 * i, 100).layer = layer_logs;
				level.DestinationPoints = new[] { Point("dest0", g, 0, 100, 1) };
				break;
			case 3:
			case 4:
				for (int i = 1; i <= 3; i++) Thing("pallet" + i, g, "pallet", 3 * i, 20);
				// Modes 3 and 4 share the same pallets and destinations.
				level.DestinationPoints = new[] { Point("dest0", g, 0, 100, 4), Point("dest1", g, 0, 200, 5, 0) };
				break;
			case 5:
				// Here the bins themselves are the destinations: solid size-1 boxes with
				// Rigidbodies.
				level.DestinationPoints = Enumerable.Range(1, 3).Select(i =>
				{
					GameObject bin = Thing("bin" + i, g, "garbage", 0, 50 * i, true);
					// The lid's box is 1 × 0.2 × 1, centred at y = 1, which is the top face of the
					// bin's box (centre 0.5, height 1).
					Box(Obj("lid", bin), 1, 0.2f, 1, 1);
					Add<Garbage>(bin, p => p.message_id = 6);
					return bin.transform;
				}).ToArray();
				break;
			case 6:
				Thing("refill", g, "ciment_refill", 0, 40, false, 6);
				Add<Point>(Thing("unload_point", g, "ciment_unload", 0, 160, false, 6));
				// Find looks up the direct children just named by Thing. Renaming either object
				// there breaks this lookup.
				level.DestinationPoints = new[] { g.transform.Find("refill"), g.transform.Find("unload_point") };
				break;
			case 7:
				GameObject car = Thing("car1", g, "towable_car", 0, 40, true, 3);
				Add<Point>(car);
				Add<TowableCar>(car);
				// The first destination is the car itself and the second is the checkpoint
				// trigger, 120 farther along z.
				level.DestinationPoints = new[] { car.transform, Thing("checkpoint1", g, "checkpoint", 0, 160, false, 6).transform };
				break;
			default:
				// Only mode 8 reaches this case, since modes run from 0 to 8. Its five snow
				// triggers sit at z = 20 to 100, 20 apart.
				for (int i = 1; i <= 5; i++) Thing("snow" + i, g, "snow", 0, 20 * i, false, 3);
				level.DestinationPoints = new[] { Point("dest0", g, 0, 100, 7), Point("dest1", g, 0, 200) };
				break;
		}
		g.SetActive(false);
		return level;
	}

	/// <summary>A drivable vehicle: body, controller, drivetrain and wipers, then its machine.</summary>
	static GameObject Vehicle(string name, Action<GameObject, Vehicle> machine = null)
	{
		GameObject g = Obj(name);
		g.tag = "Player";
		Box(g, 3, 3, 8, 1.5f);
		g.AddComponent<Rigidbody>();
		// Drivetrain is added without Add, so Fill does not run on it.
		Drivetrain drivetrain = g.AddComponent<Drivetrain>();
		Vehicle v = Add<Vehicle>(g);
		// The controller receives the same Vehicle and Drivetrain that sit on this object.
		Add<VehicleController>(g, c => { c.vehicle = v; c.drivetrain = drivetrain; });
		Add<Wipers>(g, w => w.wipers = new[] { Obj("wiper_l", g).transform, Obj("wiper_r", g).transform });
		// The machine callback runs last, so it sees a Vehicle that has already been filled and
		// wired.
		machine?.Invoke(g, v);
		return g;
	}

	static GameObject Trailer(GameObject truck, Vehicle v)
	{
		GameObject t = Obj("trailer", truck, 0, 0, -10);
		// The trailer is a child 10 behind the truck, with a kinematic Rigidbody.
		t.AddComponent<Rigidbody>().isKinematic = true;
		t.AddComponent<SoundController>();
		Add<Trailer>(t, x =>
		{
			x.vehicle = v;
			x.stops = Lamp("stops", t); x.blinkers_left = Lamp("blinkers_left", t); x.blinkers_right = Lamp("blinkers_right", t);
			x.pozitii_spate = Lamp("position_lights", t); x.rear_lights = Lamp("rear_lights", t);
		});
		return t;
	}

	static GameObject Remote(string name, Action<GameObject, VehicleMultiplayer> machine = null)
	{
		GameObject g = Obj(name);
		g.AddComponent<Rigidbody>();
		// VehicleMultiplayer is added directly and filled only at the end of this method. The
		// callback's mp_ fields and the lamp arrays are then already set, and Fill leaves them as
		// they are.
		VehicleMultiplayer vm = g.AddComponent<VehicleMultiplayer>();
		vm.projection_light = Obj("projection_light", g);
		vm.projection_light.AddComponent<Projector>();
		vm.stops = new[] { Lamp("stops", g) };
		vm.blinkers_left = new[] { Lamp("blinkers_left", g) };
		vm.blinkers_right = new[] { Lamp("blinkers_right", g) };
		vm.low_beam = new[] { Lamp("low_beam", g) };
		vm.high_beam = new[] { Lamp("high_beam", g) };
		vm.rear_lights = new[] { Lamp("rear_lights", g) };
		machine?.Invoke(g, vm);
		Fill(vm);
		return g;
	}

	static TrailerMultiplayer RemoteTrailer(string name, GameObject parent)
	{
		// With a null parent, Obj makes the trailer a root object.
		GameObject t = Obj(name, parent);
		t.AddComponent<Rigidbody>();
		return Add<TrailerMultiplayer>(t, x =>
		{
			x.stops = Lamp("stops", t); x.blinkers_left = Lamp("blinkers_left", t); x.blinkers_right = Lamp("blinkers_right", t);
			x.pozitii_spate = Lamp("position_lights", t); x.rear_lights = Lamp("rear_lights", t);
		});
	}

	static void Art(string path)
	{
		// The object is named after the last path segment; for example, Prefabs/street_lamp gives
		// street_lamp, the only name that gets a StreetLight with a halo.
		string name = path.Split('/').Last();
		Resources.Register(path, () =>
		{
			GameObject g = Obj(name);
			if (name == "street_lamp") Add<StreetLight>(g, s => s.halos = new[] { Obj("halo", g) });
			return g;
		});
	}

	static void RegisterPrefabs()
	{
		// Names from prefabs_levels are registered under PrefabsLevels/, and those from each map's
		// list under Prefabs/.
		foreach (string n in ((TextAsset)Resources.Load("prefabs_levels")).text.Split(',').Where(n => n != "")) Art("PrefabsLevels/" + n);
		for (int i = 0; i < 6; i++)
			foreach (string n in ((TextAsset)Resources.Load("MapsTXT/map" + i)).text.Split(',').Where(n => n != "")) Art("Prefabs/" + n);

		Resources.Register("Vehicles/dumper", () => Vehicle("dumper", (g, v) =>
		{
			Add<DumperTruck>(g, d => d.vehicle = v);
			GameObject bed = Obj("bed", g, 0, 2, -1);
			bed.layer = layer_bed;
			Box(bed, 3, 2, 5);
		}));
		Resources.Register("Vehicles/excavator", () => Vehicle("excavator", (g, v) =>
		{
			GameObject pivot = Obj("base_pivot", g);
			Add<Excavator>(g, e =>
			{
				e.vehicle = v;
				e.base_pivot = pivot.transform;
				e.falling_particles = Obj("falling_particles", pivot, 0, 6, 9).AddComponent<ParticleSystem>();
				e.boom_up_angle = 40; e.boom_down_angle = -40;
				e.stick_up_angle = 60; e.stick_down_angle = -60;
				e.bucket_up_angle = 60; e.bucket_down_angle = -40;
				// 1 << layer_bed is 1024, which matches the layer of the dumper's bed. A mask of 1
				// covers layer 0 only.
				e.bena_layermask = 1 << layer_bed;
				e.myLayerMask = 1;
			});
		}));
		Resources.Register("Vehicles/cathaul", () => Vehicle("cathaul", (g, v) =>
		{
			Add<CatHaul>(g, c =>
			{
				c.vehicle = v;
				c.max_angle = 45;
				// The trigger is returned by Box, and rocks_spawn_mp is placed 1 to the left
				// inside it.
				c.trigger_incarcatura = Box(Obj("bed", g, 0, 2, -2), 4, 3, 6, 0, true);
				c.rocks_spawn_mp = Obj("rocks_spawn_mp", c.trigger_incarcatura.gameObject, -1).transform;
			});
		}));
		Resources.Register("Vehicles/bulldozer", () => Vehicle("bulldozer", (g, v) =>
			Add<Bulldozer>(g, b => { b.vehicle = v; b.brat_up_angle = 40; b.brat_down_angle = -30; b.bucket_up_angle = 60; b.bucket_down_angle = -40; })));
		Resources.Register("Vehicles/logtruck", () => Vehicle("logtruck", (g, v) =>
		{
			Add<LogTruck>(g, l =>
			{
				l.vehicle = v;
				l.baza_angle_max = 170; l.baza_angle_min = -170;
				l.brat_2_angle_max = 60; l.brat_2_angle_min = -30;
				l.claw_angle_max = 70; l.claw_angle_min = -10;
				// the arm behind the cab: the base turns, brat_2 lifts the boom that points back over
				// the trailer, the boom's telescope runs in the model's centimetres and the grapple
				// hangs from its end, the log held 1.5 below it
				l.brat_baza = Obj("brat_baza", g, 0, 3, -5).transform;
				l.brat_2 = Obj("brat_2", l.brat_baza.gameObject, 0, 1).transform;
				Transform boom = Obj("boom", l.brat_2.gameObject).transform;
				boom.localEulerAngles = new Vector3(-90, 0, 0);
				boom.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				// The boom is scaled to 0.01, so 292 here is 2.92 in brat_2's units. The scale of
				// 100 on brat_extensibil undoes the 0.01, so its children use unscaled units.
				l.brat_extensibil = Obj("brat_extensibil", boom.gameObject, 0, 292).transform;
				l.brat_extensibil.localScale = new Vector3(100, 100, 100);
				l.clamp_hook = Obj("clamp_hook", l.brat_extensibil.gameObject).transform;
				l.claw1 = Obj("claw1", l.clamp_hook.gameObject, 0, 0, 1).transform;
				l.claw1.localEulerAngles = new Vector3(-65, 0, 0);
				l.claw2 = Obj("claw2", l.clamp_hook.gameObject, 0, 0, 1).transform;
				l.log_pos_in_claws = Obj("log_pos_in_claws", l.clamp_hook.gameObject, 0, 0, 1.5f).transform;
				l.inside_trailer_trigger = Box(Obj("trailer_bed", g, 0, 2, -10), 3, 2, 8, 0, true);
				l.logs_spawn_mp = Obj("logs_spawn_mp", l.inside_trailer_trigger.gameObject, -1).transform;
				l.layermask = 1 << layer_logs;
			});
			Trailer(g, v);
		}));
		Resources.Register("Vehicles/flatbed", () => Vehicle("flatbed", (g, v) =>
		{
			GameObject trailer = Trailer(g, v);
			Add<FlatBedTrailer>(trailer, f =>
			{
				f.vehicle = v;
				f.inside_trigger_col = Box(Obj("flatbed_bed", trailer, 0, 1.5f), 3, 3, 8, 0, true);
				f.load_spawn_mp = Obj("load_spawn_mp", f.inside_trigger_col.gameObject, -1).transform;
			});
		}));
		Resources.Register("Vehicles/crane", () => Vehicle("crane", (g, v) =>
			Add<Macara>(g, c =>
			{
				c.vehicle = v;
				c.brat_angle_max = 70; c.brat_angle_min = -5;
				// the boom on its turning base lifts and runs out forward; the chain hangs from its
				// end and stretches down, the hook at its foot and the load under the hook
				c.baza = Obj("baza", g, 0, 3, -2).transform;
				c.brat_rotibil = Obj("brat_rotibil", c.baza.gameObject, 0, 1).transform;
				c.brat_extensibil = Obj("brat_extensibil", c.brat_rotibil.gameObject, 0, 0, 3.666f).transform;
				c.lant_extensibil = Obj("lant_extensibil", c.brat_extensibil.gameObject).transform;
				c.hook_pos = Obj("hook_pos", c.lant_extensibil.gameObject, 0, -1).transform;
				// The hook is a direct child of the vehicle, not of the chain, while hook_pos sits
				// at the chain's foot.
				c.hook = Obj("hook", g).transform;
				c.container_pos = Obj("container_pos", c.hook.gameObject, 0, -0.5f).transform;
			})));
		Resources.Register("Vehicles/forklift", () => Vehicle("forklift", (g, v) =>
			Add<Forklift>(g, f => { f.vehicle = v; f.brat_angle_max = 10; f.brat_angle_min = -10; f.furca_in_pos = 0; f.furca_out_pos = 3; })));
		Resources.Register("Vehicles/garbage", () => Vehicle("garbage", (g, v) =>
			Add<GarbageTruck>(g, t => { t.vehicle = v; t.baza_angle_max = 150; t.baza_angle_min = -5; t.brat_2_angle_max = 60; t.brat_2_angle_min = -60; })));
		Resources.Register("Vehicles/cement", () => Vehicle("cement", (g, v) => Add<CementTruck>(g, c => c.vehicle = v)));
		Resources.Register("Vehicles/tow", () => Vehicle("tow", (g, v) =>
			Add<TowTruck>(g, t =>
			{
				t.vehicle = v;
				t.baza_angle_max = 60; t.baza_angle_min = -60;
				// the lift at the back: its arm reaches 2.5 behind the pivot, the chain hangs from
				// the arm's end and the hook 1 below
				t.base_pivot = Obj("base_pivot", g, 0, 1.5f, -4).transform;
				t.base_pivot.localEulerAngles = new Vector3(0, -90, 0);
				t.extending_chain = Obj("extending_chain", t.base_pivot.gameObject, -2.5f).transform;
				t.hook_pos = Obj("hook_pos", t.extending_chain.gameObject, 0, -1).transform;
				// As on the crane, the hook is a child of the vehicle, not of the chain that
				// carries hook_pos.
				t.hook = Obj("hook", g).transform;
			})));
		Resources.Register("Vehicles/snow", () => Vehicle("snow", (g, v) => Add<SnowTruck>(g, s => s.vehicle = v)));

		Resources.Register("VehiclesMultiplayer/excavator", () => Remote("excavator", (g, vm) => vm.mp_excavator = Add<MP_Excavator>(g)));
		Resources.Register("VehiclesMultiplayer/dumper", () => Remote("dumper", (g, vm) => vm.mp_dumper = Add<MP_Dumper>(g)));
		Resources.Register("VehiclesMultiplayer/cathaul", () => Remote("cathaul", (g, vm) => vm.mp_cathaul = Add<MP_CatHaul>(g)));
		Resources.Register("VehiclesMultiplayer/logtruck", () => Remote("logtruck", (g, vm) =>
		{
			vm.mp_logtruck = Add<MP_LogTruck>(g);
			vm.trailer = RemoteTrailer("trailer", g);
		}));
		// A foreach variable is new on each iteration, so each factory keeps its own name. These
		// remotes get no machine callback.
		foreach (string n in new[] { "flatbed", "garbage", "cement", "tow", "snow" }) Resources.Register("VehiclesMultiplayer/" + n, () => Remote(n));
		Resources.Register("VehiclesMultiplayer/flatbed_trailer", () =>
		{
			// The flatbed's multiplayer trailer is registered under its own path as a root object
			// with MP_Flatbed.
			TrailerMultiplayer t = RemoteTrailer("flatbed_trailer", null);
			Add<MP_Flatbed>(t.gameObject);
			return t.gameObject;
		});
		Resources.Register("rocks_mp", () => Load("rocks_mp", "rock"));
		Resources.Register("logs_mp", () => Load("logs_mp", "log", layer_logs));
		Resources.Register("load_mp", () => Load("load_mp", "pallet"));
	}

	static GameObject Load(string name, string tag, int layer = 0)
	{
		GameObject g = Obj(name);
		// Three solid size-1 pieces sit at x = 0, 1 and 2, each tagged and placed on the given
		// layer, which defaults to 0.
		for (int i = 0; i < 3; i++) Thing(tag + "_mp" + i, g, tag, i, 0).layer = layer;
		return g;
	}
}
