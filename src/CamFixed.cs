/*
 * A camera that keeps to its target's position and heading.
 */
using UnityEngine;

public class CamFixed : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
	}
}
