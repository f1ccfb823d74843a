/*
 * Clears main.canreturn_slider while this widget is pressed and sets it again on release.
 */
using UnityEngine;

public class ReturningSlider : MonoBehaviour {
	public MainGameplay main;

	private void OnPress (bool isDown)
	{
		if (isDown)
		{
			main.canreturn_slider =false;
		}
		else
		{
			main.canreturn_slider =true;
		}
	}
}
