/*
 * Drives a forklift's brat tilt and furca height from axis inputs with a 0.25 dead zone. brat
 * turns 0.025 + |dir| × 0.75 degrees per physics step, and a positive brat_dir lowers its x angle,
 * within brat_angle_min and brat_angle_max. furca moves in local y by 0.01 × furca_dir per step
 * between furca_in_pos and furca_out_pos. Each motion loops its own sound.
 */
using UnityEngine;

public class Forklift : MonoBehaviour
{
	public Vehicle vehicle;

	public Transform brat;

	public Transform furca;

	[HideInInspector]
	public float brat_dir;

	[HideInInspector]
	public float furca_dir;

	public float furca_in_pos = 292f;

	public float furca_out_pos = 790f;

	public float brat_angle_max;

	public float brat_angle_min;

	public AudioSource sound_loop1;

	public AudioSource sound_loop2;

	private void FixedUpdate()
	{
		if (brat_dir > 0.25f)
		{
			if (Mathf.DeltaAngle(brat.localEulerAngles.x, 0f) > brat_angle_min - 1f && Mathf.DeltaAngle(brat.localEulerAngles.x, 0f) < brat_angle_max - 1f)
			{
				brat.localEulerAngles = new Vector3(brat.localEulerAngles.x - (0.025f + Mathf.Abs(brat_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop1.isPlaying)
			{
				sound_loop1.Play();
			}
		}
		else if (brat_dir < -0.25f)
		{
			if (Mathf.DeltaAngle(brat.localEulerAngles.x, 0f) < brat_angle_max + 1f && Mathf.DeltaAngle(brat.localEulerAngles.x, 0f) > brat_angle_min + 1f)
			{
				brat.localEulerAngles = new Vector3(brat.localEulerAngles.x + (0.025f + Mathf.Abs(brat_dir) * 0.75f), 0f, 0f);
			}
			if (!sound_loop1.isPlaying)
			{
				sound_loop1.Play();
			}
		}
		else if (sound_loop1.isPlaying)
		{
			sound_loop1.Stop();
		}
		if (furca_dir > 0.25f)
		{
			// The bound is checked before the move, so y can end up to one step past furca_out_pos
			// or furca_in_pos.
			if (furca.localPosition.y < furca_out_pos)
			{
				furca.localPosition = new Vector3(furca.localPosition.x, furca.localPosition.y + 0.01f * furca_dir, furca.localPosition.z);
			}
			if (!sound_loop2.isPlaying)
			{
				sound_loop2.Play();
			}
		}
		else if (furca_dir < -0.25f)
		{
			if (furca.localPosition.y > furca_in_pos)
			{
				furca.localPosition = new Vector3(furca.localPosition.x, furca.localPosition.y + 0.01f * furca_dir, furca.localPosition.z);
			}
			if (!sound_loop2.isPlaying)
			{
				sound_loop2.Play();
			}
		}
		else if (sound_loop2.isPlaying)
		{
			sound_loop2.Stop();
		}
	}
}
