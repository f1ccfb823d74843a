/*
 * Mirrors a pedal slider's press state into InputController. A press sets the flag for the pedal
 * this instance is marked as; a release clears it and snaps the slider back to 1. Checks run gas,
 * brake, clutch, so only the first true one acts.
 */
using UnityEngine;

public class SliderPedal : MonoBehaviour
{
	public bool gas;
	public bool brake;
	public bool clutch;
	public UISlider slider;
	
	private void OnPress (bool isDown)
	{
		if (!isDown)
		{
			slider.value = 1;
			
			if(gas)
				InputController.slider_gas_Pressed = false;
			else
				if(brake)
					InputController.slider_brake_Pressed=false;
			else
				if(clutch)
					InputController.slider_clutch_Pressed=false;
		}
		else
		{
			if(gas)
				InputController.slider_gas_Pressed = true;
			else
				if(brake)
					InputController.slider_brake_Pressed=true;
			else
				if(clutch)
					InputController.slider_clutch_Pressed=true;
		}
	}
}
