/*
 * Per-level Inspector settings: spawn and destination points, time of day, weather, multiplayer
 * spawns, star thresholds by time and XP, and mission target counts.
 */
using UnityEngine;

public class MapLevel : MonoBehaviour {
	public Transform SpawnPoint0;
	public Transform SpawnPoint1;
	public Transform[] DestinationPoints;
	public float hour = 12;
	public enum WeatherType
	{
		Sunny,
		Foggy,
		Rainy,
		Snowy
	}
	public WeatherType weather;
	public Transform[] multiplayer_spawnpoints;
	/// <summary>
	/// Time thresholds rise and XP thresholds fall going from 3 stars to 1.
	/// </summary>
	public int time_3_stars = 600;
	public int time_2_stars = 900;
	public int time_1_stars = 1200;
	public int xp_3_stars = 2500;
	public int xp_2_stars = 1500;
	public int xp_1_stars = 750;
	//rocks mission
	public int rocks_to_transport = 3;
	//logs mission
	public int logs_to_load = 5;
	//garbage mission
	public int garbages_to_collect = 3;
	//cement mission
	public int cements_to_transport = 1;
	//car transport mission
	public int cars_to_transport = 1;
}
