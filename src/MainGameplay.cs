/*
 * The gameplay scene's start and referee. Start makes the chosen map and level active, spawns the
 * mode's vehicles at the level's spawn points (in a match: at this player's spawn point; in free
 * ride: at the map's), shows the first destination on the minimap, starts the traffic, bikes,
 * pedestrians and prefab loader, hands the match's players to Gameplay_GPGS, and sets the engine on
 * (in real mode once the player starts it) and the clock running. Each frame the machine sliders
 * spring back to centre unless held and drive the current machine, and the mission counter that the
 * machines write is checked against the level's target. WinFail ends a mission: a win stores the
 * level as done with stars from its times, opens the next level and adds time, distance and XP to
 * the totals.
 */
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;

public class MainGameplay : MonoBehaviour
{
	public static bool paused;

	/// <summary>Vehicles of each mode in single player; the first is vehicles[0].</summary>
	static readonly string[][] mode_vehicles = {
		new[] { "dumper", "excavator" }, new[] { "cathaul", "bulldozer" }, new[] { "logtruck" },
		new[] { "flatbed", "crane" }, new[] { "flatbed", "forklift" }, new[] { "garbage" },
		new[] { "cement" }, new[] { "tow" }, new[] { "snow" } };

	public Map[] maps;
	/// <summary>The career levels: level l of mode m at m * 10 + l.</summary>
	public MapLevel[] levels;
	/// <summary>The arena of each mode for multiplayer matches.</summary>
	public MapLevel[] multiplayer_levels;
	public MainLoader mainLoader;
	public Minimap minimap;
	public CamFixed main_camera;
	public Gameplay_GPGS multiplayer_gpgs;
	public Popup popup;
	public FlyPanel[] Panels_Messages;
	public FlyPanel panel_win, panel_fail;
	public GameObject[] win_stars;
	public UILabel val_speed, val_time, val_win_xp, val_win_time;
	public UIProgressBar progressbar_load_percent;
	public UILabel val_load_progress;
	/// <summary>Sliders of the machine's moving parts, at rest in the middle (0.5).</summary>
	public UISlider[] machine_sliders;

	[HideInInspector]
	public Vehicle[] vehicles;
	[HideInInspector]
	public int currVehicle;
	[HideInInspector]
	public bool go, engine_on, win_or_fail;
	[HideInInspector]
	public bool canreturn_slider = true;
	[HideInInspector]
	public Map map;
	[HideInInspector]
	public MapLevel maplevel;
	[HideInInspector]
	public int curr_destination;
	[HideInInspector]
	public int transported_rocks, loaded_logs, loaded_pallets, collected_garbages, cements_transported, cars_transported, snow_cleaned;

	readonly List<AI_Traffic> traffics = new List<AI_Traffic>();
	readonly List<AI_BikeTraffic> bikes = new List<AI_BikeTraffic>();
	float start_time;
	float distance_km;

	void Start()
	{
		paused = false;
		Time.timeScale = 1;
		int mode = Level.GetGameMode();
		map = maps[Level.map];
		for (int i = 0; i < maps.Length; i++)
		{
			maps[i].gameObject.SetActive(i == Level.map);
		}
		maplevel = Level.multiplayer == 1 ? multiplayer_levels[mode] : levels[mode * 10 + Level.map_level];
		Transform spawn0 = maplevel.SpawnPoint0, spawn1 = maplevel.SpawnPoint1;
		if (Level.freeride == 1)
		{
			spawn0 = map.free_ride_spawn;
			spawn1 = map.free_ride_spawn2;
		}
		else
		{
			maplevel.gameObject.SetActive(true);
			// Each destination point shows in its turn (ShowDestination).
			foreach (Transform point in maplevel.DestinationPoints)
			{
				point.gameObject.SetActive(false);
			}
			if (Level.multiplayer == 1)
			{
				spawn0 = maplevel.multiplayer_spawnpoints[MainMenu_GPGS.spawn_point];
			}
		}

		string[] names = Level.multiplayer == 1 ? new[] { MainMenu_GPGS.GetVehNameByMode(mode, Level.host) } : mode_vehicles[mode];
		vehicles = new Vehicle[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			Transform at = i == 0 ? spawn0 : spawn1;
			GameObject v = (GameObject)Instantiate(Resources.Load("Vehicles/" + names[i]), at.position, at.rotation);
			vehicles[i] = v.GetComponent<Vehicle>();
			vehicles[i].id = i;
			if (maplevel.weather == MapLevel.WeatherType.Rainy && v.GetComponentInChildren<Wipers>() != null)
			{
				v.GetComponentInChildren<Wipers>().wipering = 1;
			}
		}
		currVehicle = 0;
		main_camera.target = vehicles[0].transform;

		minimap.Initiate();
		if (Level.freeride == 0)
		{
			curr_destination = 0;
			ShowDestination();
		}

		GameObject player = vehicles[0].gameObject;
		foreach (Waypoints road in map.waypoints)
		{
			AI_Traffic t = gameObject.AddComponent<AI_Traffic>();
			t.Go(this, road.gameObject, player, 200f, 350f, true, map.isHighway, 2, false, IsNight());
			traffics.Add(t);
		}
		foreach (Waypoints lane in map.bike_waypoints)
		{
			AI_BikeTraffic b = gameObject.AddComponent<AI_BikeTraffic>();
			b.Go(this, lane.gameObject, player, 100f, 250f, true, 2);
			bikes.Add(b);
		}
		gameObject.AddComponent<AI_Pedestrians>().Go(this,
			map.humans_waypoints.Select(w => w.GetComponent<PathManager>()).ToList(),
			map.humans_waypoints.Select(w => w.gameObject).ToList(),
			player, 30f, 120f, map.humans_waypoints.Select(w => false).ToList(), 6);

		mainLoader.Reload();
		if (Level.multiplayer == 1)
		{
			multiplayer_gpgs.SetupPlayers(GameObject.Find("mp_players"));
		}

		engine_on = Level.GetDrivingMode() != 3;
		go = true;
		start_time = Time.time;
	}

	void Update()
	{
		if (!go)
		{
			return;
		}
		Vehicle v = vehicles[currVehicle];
		float[] dirs = new float[machine_sliders.Length];
		for (int i = 0; i < machine_sliders.Length; i++)
		{
			if (canreturn_slider)
			{
				machine_sliders[i].value = Mathf.MoveTowards(machine_sliders[i].value, 0.5f, Time.deltaTime * 2f);
			}
			dirs[i] = (machine_sliders[i].value - 0.5f) * 2f;
		}
		DriveMachine(v, dirs);

		VehicleController vc = v.vehicleController;
		if (!engine_on && !win_or_fail && vc.start_engine)
		{
			engine_on = true;
		}
		val_speed.text = Mathf.RoundToInt(Mathf.Abs(vc.vehicleSpeed)) + (Level.GetSpeed() == 1 ? " MPH" : " KM/H");
		if (!win_or_fail)
		{
			distance_km += Mathf.Abs(vc.vehicleSpeed_Km) * Time.deltaTime / 3600f;
			int seconds = (int)(Time.time - start_time);
			val_time.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
		}
		minimap.gps_player.position = v.transform.position;
		minimap.gps_player.eulerAngles = new Vector3(0f, v.transform.eulerAngles.y, 0f);

		if (Level.freeride == 0 && Level.multiplayer == 0 && !win_or_fail && TargetReached())
		{
			WinFail(true);
		}
	}

	static int Step(float dir)
	{
		return dir > 0.25f ? 1 : dir < -0.25f ? -1 : 0;
	}

	/// <summary>Hands the slider inputs (-1..1) to the vehicle's machine.</summary>
	static void DriveMachine(Vehicle v, float[] d)
	{
		if (v.excavator != null) { v.excavator.base_dir = d[0]; v.excavator.boom_dir = d[1]; v.excavator.stick_dir = d[2]; v.excavator.bucket_dir = d[3]; }
		if (v.dumpertruck != null) { v.dumpertruck.dipper_dir = Step(d[0]); }
		if (v.cathaul != null) { v.cathaul.dipper_dir = Step(d[0]); }
		if (v.logtruck != null) { v.logtruck.base_dir = d[0]; v.logtruck.brat2_dir = d[1]; v.logtruck.bratext_dir = d[2]; v.logtruck.claw_dir = d[3]; }
		Bulldozer loader = v.GetComponentInChildren<Bulldozer>();
		if (loader != null) { loader.brat_dir = d[0]; loader.bucket_dir = d[1]; }
		Macara crane = v.GetComponentInChildren<Macara>();
		if (crane != null) { crane.baza_dir = d[0]; crane.brat_dir = d[1]; crane.bratext_dir = d[2]; crane.lant_dir = d[3]; }
		Forklift forklift = v.GetComponentInChildren<Forklift>();
		if (forklift != null) { forklift.brat_dir = d[0]; forklift.furca_dir = d[1]; }
		GarbageTruck garbage = v.GetComponentInChildren<GarbageTruck>();
		if (garbage != null) { garbage.base_dir = d[0]; }
		TowTruck tow = v.GetComponentInChildren<TowTruck>();
		if (tow != null) { tow.base_dir = d[0]; tow.hook_dir = d[1]; }
	}

	bool TargetReached()
	{
		switch (Level.GetGameMode())
		{
			case 2: return loaded_logs >= maplevel.logs_to_load;
			case 5: return collected_garbages >= maplevel.garbages_to_collect;
			case 6: return cements_transported >= maplevel.cements_to_transport;
			case 7: return cars_transported >= maplevel.cars_to_transport;
			default: return false;
		}
	}

	/// <summary>A vehicle touched a destination point: the current one, reached by the vehicle it
	/// asks for, shows its message and moves the mission on. The last one ends the mission: with
	/// the rocks to transport in the hauler in mode 1, with pallets on the flatbed in modes 3 and 4,
	/// at once in mode 8. In a match the hauler, log truck and flatbed, as the dumper, take their
	/// load at destination 0 and deliver it at a random other point for 1000 XP.</summary>
	public void DestinationReached(Vehicle v, Point p)
	{
		if (win_or_fail || Level.freeride == 1 || p.transform != maplevel.DestinationPoints[curr_destination])
		{
			return;
		}
		if (Level.multiplayer == 1)
		{
			bool loading = curr_destination == 0;
			if (v.cathaul != null) { if (loading) v.cathaul.SpawnRocksMP(); else v.cathaul.UnloadedRocksMP(); }
			else if (v.logtruck != null) { if (loading) v.logtruck.SpawnLogsMP(); else v.logtruck.DespawnLogsMP(); }
			else if (v.flatbed_trailer != null) { if (loading) v.flatbed_trailer.SpawnLoadMP(); else v.flatbed_trailer.DespawnLoadMP(); }
			else return;
			if (loading)
			{
				SetMPDest(Random.Range(1, maplevel.DestinationPoints.Length));
			}
			else
			{
				PopupXP("GOOD JOB!", 1000);
				SetMPDest(0);
			}
			return;
		}
		if (p.required_vehicle_id != -1 && p.required_vehicle_id != v.id)
		{
			return;
		}
		if (p.message_id >= 0)
		{
			Panels_Messages[p.message_id].Show(true);
		}
		int mode = Level.GetGameMode();
		if (curr_destination < maplevel.DestinationPoints.Length - 1)
		{
			SetNextDestination();
		}
		else if (mode == 8 || ((mode == 3 || mode == 4) && loaded_pallets > 0) || (mode == 1 && transported_rocks >= maplevel.rocks_to_transport))
		{
			WinFail(true);
		}
	}

	void ShowDestination()
	{
		Transform point = maplevel.DestinationPoints[curr_destination];
		point.gameObject.SetActive(true);
		minimap.NewDestination(point.position);
	}

	public void SetNextDestination()
	{
		if (curr_destination + 1 < maplevel.DestinationPoints.Length)
		{
			curr_destination++;
			ShowDestination();
		}
	}

	public void SetMPDest(int dest)
	{
		curr_destination = dest;
		ShowDestination();
	}

	public void PopupXP(string text, int xp)
	{
		Level.SetTotalXP(Level.GetTotalXP() + xp);
		popup.PopupText(text + " +" + xp + " XP", 1);
	}

	public bool IsNight()
	{
		return maplevel.hour < 6f || maplevel.hour >= 20f;
	}

	/// <summary>Takes over the mode's other vehicle; the one left stops and its machine rests.</summary>
	public void ChangeVehicle()
	{
		if (vehicles.Length < 2)
		{
			return;
		}
		DriveMachine(vehicles[currVehicle], new float[4]);
		vehicles[currVehicle].StopMe();
		vehicles[currVehicle].vehicleController.brakeValue = 0f;
		currVehicle = (currVehicle + 1) % vehicles.Length;
		main_camera.target = vehicles[currVehicle].transform;
		foreach (AI_Traffic t in traffics)
		{
			t.ChangeTarget(vehicles[currVehicle].transform);
		}
		foreach (AI_BikeTraffic b in bikes)
		{
			b.ChangeTarget(vehicles[currVehicle].transform);
		}
	}

	/// <summary>Pauses or resumes: time stops and the minimap opens as a map of the whole area.</summary>
	public void Pause()
	{
		paused = !paused;
		Time.timeScale = paused ? 0f : 1f;
		minimap.top_isometric_camera.enabled = paused;
		minimap.ZoomIcons(paused);
		if (paused)
		{
			popup.HideWhenPaused();
		}
	}

	/// <summary>Ends the mission. Only a win is stored: the level done with its best stars, the next
	/// level open, and the time, distance and XP added to the totals and the player level.</summary>
	public void WinFail(bool win)
	{
		if (win_or_fail)
		{
			return;
		}
		win_or_fail = true;
		engine_on = false;
		minimap.DisableFinishPoint();
		minimap.DestroyLine();
		foreach (AI_Traffic t in traffics)
		{
			t.KillAllCars();
		}
		if (!win)
		{
			panel_fail.Show(true);
			return;
		}
		int mode = Level.GetGameMode(), level = Level.map_level;
		float seconds = Time.time - start_time;
		int stars = seconds <= maplevel.time_3_stars ? 3 : seconds <= maplevel.time_2_stars ? 2 : seconds <= maplevel.time_1_stars ? 1 : 0;
		int xp = stars == 3 ? maplevel.xp_3_stars : stars == 2 ? maplevel.xp_2_stars : stars == 1 ? maplevel.xp_1_stars : 0;

		Level.SetLevelInfo(mode, level, 2);
		if (stars > Level.GetLevelStars(mode, level))
		{
			Level.SetLevelStars(mode, level, stars);
		}
		if (level + 1 < 10 && Level.GetLevelInfo(mode, level + 1) == 0)
		{
			Level.SetLevelInfo(mode, level + 1, 1);
		}
		Level.SetTotalTime(Level.GetTotalTime() + (int)seconds);
		Level.SetTotalDistance(Level.GetTotalDistance() + distance_km);
		Level.SetTotalXP(Level.GetTotalXP() + xp);
		Level.SetLevel(1 + Level.GetTotalXP() / 10000);

		for (int i = 0; i < win_stars.Length; i++)
		{
			win_stars[i].SetActive(i < stars);
		}
		val_win_xp.text = "+" + xp + " XP";
		val_win_time.text = val_time.text;
		panel_win.Show(true);
	}

	/// <summary>Back to the main menu through the loading scene, which asks for an ad there.</summary>
	public void BackToMenu()
	{
		paused = false;
		Time.timeScale = 1f;
		if (Level.multiplayer == 1)
		{
			Prime31.GPGMultiplayer.leaveRoom();
		}
		Level.loadGame = 0;
		Application.LoadLevel("LoadGameplay");
	}
}
