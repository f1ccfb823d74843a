/*
 * A drivable vehicle of the gameplay scene. Awake finds MainGameplay and the vehicle's own parts:
 * controller, trailer and machine. Touching the current destination point (a Point tagged
 * "destination") hands it to MainGameplay, which moves the mission on.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
	[HideInInspector]
	public MainGameplay main;
	[HideInInspector]
	public int id;
	public bool cruiseControl;
	[HideInInspector]
	public Rigidbody rigidbody;
	[HideInInspector]
	public VehicleController vehicleController;
	[HideInInspector]
	public Trailer trailer;
	[HideInInspector]
	public Excavator excavator;
	[HideInInspector]
	public DumperTruck dumpertruck;
	[HideInInspector]
	public CatHaul cathaul;
	[HideInInspector]
	public LogTruck logtruck;
	[HideInInspector]
	public FlatBedTrailer flatbed_trailer;

	void Awake()
	{
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
		rigidbody = GetComponent<Rigidbody>();
		vehicleController = GetComponent<VehicleController>();
		trailer = GetComponentInChildren<Trailer>();
		excavator = GetComponentInChildren<Excavator>();
		dumpertruck = GetComponentInChildren<DumperTruck>();
		cathaul = GetComponentInChildren<CatHaul>();
		logtruck = GetComponentInChildren<LogTruck>();
		flatbed_trailer = GetComponentInChildren<FlatBedTrailer>();
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "destination" && col.GetComponent<Point>() != null)
		{
			main.DestinationReached(this, col.GetComponent<Point>());
		}
	}

	public void StopMe()
	{
		rigidbody.velocity = Vector3.zero;
		if (vehicleController != null)
		{
			vehicleController.gas = 0f;
			vehicleController.drivetrain.velo = 0f;
		}
	}
}
