/*
 * A steering button of the driving screen: held, it has InputController steer to its side.
 */
using UnityEngine;

public class SteerButton : MonoBehaviour
{
	public bool left;

	void OnPress(bool isDown)
	{
		if (left)
		{
			InputController.steer_left_Pressed = isDown;
		}
		else
		{
			InputController.steer_right_Pressed = isDown;
		}
	}
}
