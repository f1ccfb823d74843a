/*
 * Stand-in for the car-physics package that VehicleController builds on (CarController,
 * Drivetrain, SoundController): each physics step it reads the driver's input through GetInput,
 * eases throttle, brake and steering toward it over the set times, and moves the car along its
 * heading at a speed that the engine raises up to the gear's top speed and the brakes and rolling
 * drag lower. No wheels, grip or collisions are simulated. Not the package.
 */
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	/// <summary>Gear 0 is reverse, 1 neutral, 2 and up the forward gears.</summary>
	public float[] gearRatios = { -3f, 0f, 1.5f, 1.25f, 1f };
	public int gear = 1;
	/// <summary>Forward speed in metres per second; negative when reversing.</summary>
	public float velo;
	public float top_speed = 25;
	public float acceleration = 4;
	public float brake_deceleration = 8;
	public float drag = 0.5f;

	internal void Step(float power, float braking, float dt)
	{
		float ratio = gearRatios[gear];
		if (ratio != 0 && power > 0)
		{
			float top = top_speed * gearRatios[gearRatios.Length - 1] / Mathf.Abs(ratio) * Mathf.Sign(ratio);
			velo = Mathf.MoveTowards(velo, top, power * acceleration * dt);
		}
		else velo = Mathf.MoveTowards(velo, 0, drag * dt);
		velo = Mathf.MoveTowards(velo, 0, braking * brake_deceleration * dt);
	}
}

public class SoundController : MonoBehaviour
{
	public bool playsounds = true;
}

public class CarController : MonoBehaviour
{
	public Drivetrain drivetrain;
	public float steerTime = 1.2f, steerReleaseTime = 0.6f;
	public float throttleTime = 1f, throttleReleaseTime = 0.5f;
	public float brakesTime = 0.5f, brakesReleaseTime = 0.5f;
	/// <summary>Degrees the car turns per second, per metre per second of speed, at full lock.</summary>
	public float turn_rate = 6;
	public float steering, throttle, brake, handbrake, clutch;

	protected virtual void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		throttleInput = brakeInput = steerInput = handbrakeInput = clutchInput = 0;
		startEngineInput = false;
		targetGear = drivetrain.gear;
	}

	void Start()
	{
		if (drivetrain == null) drivetrain = GetComponent<Drivetrain>();
	}

	static float Ease(float current, float target, float pressTime, float releaseTime, float dt)
	{
		float t = Mathf.Abs(target) > Mathf.Abs(current) ? pressTime : releaseTime;
		return t <= 0 ? target : Mathf.MoveTowards(current, target, dt / t);
	}

	void FixedUpdate()
	{
		GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);
		float dt = Time.deltaTime;
		steering = Ease(steering, Mathf.Clamp(steerInput, -1, 1), steerTime, steerReleaseTime, dt);
		throttle = Ease(throttle, throttleInput, throttleTime, throttleReleaseTime, dt);
		brake = Ease(brake, brakeInput, brakesTime, brakesReleaseTime, dt);
		handbrake = handbrakeInput;
		clutch = clutchInput;
		drivetrain.gear = Mathf.Clamp(targetGear, 0, drivetrain.gearRatios.Length - 1);
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null && body.isKinematic)
		{
			drivetrain.velo = 0;
			return;
		}
		drivetrain.Step(throttle * (1 - clutch), Mathf.Max(brake, handbrake), dt);
		transform.Rotate(0, steering * drivetrain.velo * turn_rate * dt, 0);
		transform.position += transform.forward * drivetrain.velo * dt;
		if (body != null) body.velocity = transform.forward * drivetrain.velo;
	}
}
