/*
 * Hands the pedal sliders to the current vehicle. While a pedal is held its input reaches the
 * vehicle's controller: the slider's travel (its value falls from 1 at rest) when the pedals are
 * sliders, full input when they are buttons; a pedal let go gives nothing. In steering mode 1 the
 * steering buttons held steer full left or right, and none held steers straight.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
	public static bool slider_gas_Pressed, slider_brake_Pressed, slider_clutch_Pressed, sWheelPressed, steer_left_Pressed, steer_right_Pressed;

	public MainGameplay main;
	public UISlider slider_gas, slider_brake, slider_clutch;

	void Update()
	{
		if (!main.go)
		{
			return;
		}
		VehicleController controller = main.vehicles[main.currVehicle].vehicleController;
		if (controller == null)
		{
			return;
		}
		controller.gas = Pedal(slider_gas_Pressed, slider_gas);
		controller.brakeValue = Pedal(slider_brake_Pressed, slider_brake);
		controller.clutch = Pedal(slider_clutch_Pressed, slider_clutch);
		if (Level.GetDrivingMode() == 1)
		{
			controller.steer = (steer_right_Pressed ? 1f : 0f) - (steer_left_Pressed ? 1f : 0f);
		}
	}

	static float Pedal(bool held, UISlider slider)
	{
		if (!held)
		{
			return 0f;
		}
		return Level.GetSliderPedals() == 1 ? 1f - slider.value : 1f;
	}
}
