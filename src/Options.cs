/*
 * Settings panel: each Change* steps one setting left or right, wrapping round, stores it in Level
 * (a unit or graphics tier picked here is marked as chosen by hand) and shows it on its label.
 */
using UnityEngine;

public class Options : MonoBehaviour
{
	public UILabel val_metrics, val_steering, val_gear, val_graphics, val_pedals;

	static readonly string[] metrics_names = { "KM/H", "MPH" };
	static readonly string[] steering_names = { "TILT", "BUTTONS", "WHEEL", "REAL" };
	static readonly string[] gear_names = { "AUTOMATIC", "MANUAL" };
	static readonly string[] graphics_names = { "LOW", "MEDIUM", "HIGH" };
	static readonly string[] pedals_names = { "BUTTONS", "SLIDERS" };

	void Start()
	{
		Refresh();
	}

	static int Step(int value, bool right, int count)
	{
		return ((value + (right ? 1 : -1)) % count + count) % count;
	}

	public void ChangeMetrics(bool right)
	{
		Level.SetSpeed(Step(Level.GetSpeed(), right, metrics_names.Length));
		Level.SetMetricsManual(1);
		Refresh();
	}

	public void ChangeSteering(bool right)
	{
		Level.SetDrivingMode(Step(Level.GetDrivingMode(), right, steering_names.Length));
		Refresh();
	}

	public void ChangeGear(bool right)
	{
		Level.SetGear(Step(Level.GetGear(), right, gear_names.Length));
		Refresh();
	}

	public void ChangeGraphics(bool right)
	{
		Level.SetDeviceRange(Step(Level.GetDeviceRange(), right, graphics_names.Length));
		Level.SetDeviceRangeManual(1);
		Refresh();
	}

	public void ChangePedals(bool right)
	{
		Level.SetSliderPedals(Step(Level.GetSliderPedals(), right, pedals_names.Length));
		Refresh();
	}

	void Refresh()
	{
		val_metrics.text = metrics_names[Level.GetSpeed()];
		val_steering.text = steering_names[Level.GetDrivingMode()];
		val_gear.text = gear_names[Level.GetGear()];
		val_graphics.text = graphics_names[Level.GetDeviceRange()];
		val_pedals.text = pedals_names[Level.GetSliderPedals()];
	}
}
