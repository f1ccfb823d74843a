/*
 * Turns player controls into driving input for the inherited car physics, which reads them through
 * GetInput. Level settings read in Awake and RefreshSteeringMode pick the steering source, pedal
 * ramp times and manual or automatic gears. Other scripts write the public gas, brake, steer and
 * clutch fields, and the gear buttons queue a request that GetInput hands over once.
 */
using UnityEngine;

public class VehicleController : CarController {
	
	public Vehicle vehicle;

	bool controller_connected = false;

	public float vehicleSpeed;
	public float vehicleSpeed_Km;

	public float gas;
	public float brakeValue;
	public float handbrakeValue;
	public float steer;
	public float clutch;

	float steerSensitivity;
	int drivingMode;
	int mph;

	[HideInInspector]
	public bool manual = false;
	[HideInInspector]
	public bool realmode = false;

	public bool start_engine = false;

	bool changed_gear = true;
	public int gear_to_change = 1;

	private void Awake()
	{
		RefreshSteeringMode ();
		steerSensitivity = Level.GetSensitivity ();
		mph = Level.GetSpeed ();
		if (Input.GetJoystickNames ().Length > 0) {
			controller_connected = true;
		}
	}

	public void RefreshSteeringMode()
	{
		drivingMode = Level.GetDrivingMode ();
		if (drivingMode == 1) {
			steerTime = 2.0f;
		} else {
			steerTime = 0.0f;
			steerReleaseTime = 0.0f;
		}

		if (Level.GetSliderPedals () == 1) {
			throttleTime = 0.0f;
			throttleReleaseTime = 0.0f;
			brakesTime = 0.0f;
			brakesReleaseTime = 0.0f;
		}

		if (Level.GetGear () == 1) {
			manual = true;
		} else {
			manual = false;
		}

		// Mode 3 forces manual gears whatever the gear setting says.
		if (Level.GetDrivingMode () == 3) {
			manual = true;
			realmode = true;
		} else {
			realmode = false;
		}
	}

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		if (Level.GetDrivingMode () == 3) {
			clutchInput = clutch;
		} else {
			clutchInput = 0.0f;
		}

		if (realmode) {
			startEngineInput = start_engine;
		} else {
			startEngineInput = false;
		}

		// Damps tilt steering using the speed stored by the previous call: at 100 the factor is 1
		// - 100/400 = 0.75.
		float multiply_steer = 1.0f - vehicleSpeed / 400.0f;
		if (controller_connected) {
			steerInput = Input.GetAxis ("Horizontal") * 0.5f;
		} else {
			if (drivingMode == 0 || drivingMode == 3) {
				// Tilt steering applies only to the vehicle that main currently selects; any other
				// vehicle uses the steer field.
				if (vehicle.main.vehicles [vehicle.main.currVehicle].id == vehicle.id) {
					steerInput = Input.acceleration.x * steerSensitivity * multiply_steer;
				} else {
					steerInput = steer;
				}
			} else {
				steerInput = steer;
			}
		}

		if (vehicle.main.engine_on) {
			if (vehicle.cruiseControl) {
				throttleInput = 0.2f;
			} else {
				throttleInput = gas;
			}
		} else {
			throttleInput = 0.0f;
		}
		brakeInput = brakeValue;
		handbrakeInput = handbrakeValue;

		// A queued request is delivered once. After that, normal mode keeps the drivetrain's
		// current gear, while realmode keeps sending gear_to_change on every call.
		if (!changed_gear) {
			targetGear = gear_to_change;
			changed_gear = true;
		} else {
			if (realmode) {
				targetGear = gear_to_change;
			} else {
				targetGear = drivetrain.gear;
			}
		}

		if (!MainGameplay.paused)
		{
			vehicleSpeed = drivetrain.velo * 3.6f;
			vehicleSpeed_Km = vehicleSpeed;
		}

		// Automatic mode pulls away in gear 2 when the speed is below 5 and gas is over 0.1. It
		// doesn't when reverse is requested or cruise control is on.
		if (!manual) {
			if (vehicleSpeed < 5) {
				if (gas > 0.1f) {
					if (targetGear != 2) {
						if (gear_to_change != 0) {
							if (!vehicle.cruiseControl) {
								targetGear = 2;
							}
						}
					}
				}
			}
		}

        if(mph == 1 && !MainGameplay.paused)
        {
            // Applied after vehicleSpeed_Km is copied, so only vehicleSpeed holds miles per hour.
            vehicleSpeed *= 0.62f;
        }
	}

	public void GearForward()
	{
		changed_gear = false;
		gear_to_change = 2;
	}

	public void GearReverse()
	{
		changed_gear = false;
		gear_to_change = 0;
	}

	public void ManualUp()
	{
		// Example: in gear 5 with six ratios, 6 > 6 fails and no shift is queued.
		if (drivetrain.gearRatios.Length > drivetrain.gear + 1)
		{
			changed_gear = false;
			gear_to_change = drivetrain.gear + 1;
		}
	}

	public void ManualDown()
	{
		if (drivetrain.gear - 1 >= 0)
		{
			changed_gear = false;
			gear_to_change = drivetrain.gear - 1;
		}
	}
}
