/*
 * Moves the object horizontally to the anchor's x on Start or on demand, keeping its y and setting
 * z to zero.
 */
using UnityEngine;

public class InitPosLevels : MonoBehaviour {
	public Transform anchor_left_point;
	public bool need_local = true;

	void Start() {
		MoveToInitPos();
	}

	public void MoveToInitPos() {
		if(need_local){
			transform.localPosition = new Vector3(anchor_left_point.localPosition.x, transform.localPosition.y, 0f);
		}else{
			transform.position = new Vector3(anchor_left_point.position.x, transform.position.y, 0f);
		}
	}
}
