/*
 * Shows or hides a panel instantly or with slide animations; an animated hide keeps the object
 * active until the slide ends, then deactivates it and clears is_active.
 */
using UnityEngine;
using System.Collections;

public class CustomPanel : MonoBehaviour {

	[HideInInspector]
	public bool is_active;
	public bool start_active;
	public Animation anim;
	public GameObject main_obj;

	void Start() {
		// Init Anim component
		anim = main_obj.GetComponent<Animation>();
	}

	public void Show(bool animated) {
		StopAllCoroutines();
		if (animated) {
			// Custom Animation
			main_obj.SetActive(true);
			anim.Play("panel_slide_from_right");
			is_active = true;
		} else {
			main_obj.SetActive(true);
			is_active = true;
		}
	}

	public void Hide(bool animated) {
		if (animated) {
			// Custom Animation
			anim.Play("panel_slide_to_left");
			StartCoroutine(SlideOutAnimation());
		} else {
			main_obj.SetActive(false);
			is_active = false;
		}
	}

	IEnumerator SlideOutAnimation() {
		// The do-while yields at least one frame before isPlaying is first checked.
		do {
			yield return null;
		} while (anim.isPlaying);
		main_obj.SetActive(false);
		is_active = false;
	}

}
