/*
 * Each physics step turns two linked parts, brat and bucket, about their local X axis from the
 * signed inputs brat_dir and bucket_dir, which other code writes. One looping sound per part plays
 * while that part's input is outside the ±0.25 dead zone.
 */
using UnityEngine;

public class Bulldozer : MonoBehaviour 
{
	public Vehicle vehicle;
	
	public Transform brat;
	public Transform bucket;
	
	[HideInInspector]
	public float brat_dir=0f;
	[HideInInspector]
	public float bucket_dir=0f;
	
	public float brat_up_angle;
	public float brat_down_angle;
	public float bucket_up_angle;
	public float bucket_down_angle;
	
	public AudioSource sound_loop1;
	public AudioSource sound_loop2;
	
	private void Start()
	{
	
	}
	
	
	private void FixedUpdate()
	{
		// Negative brat_dir raises brat's local X angle, but for the bucket it is positive
		// bucket_dir that raises it; each move also sets local Y and Z to zero.
		if(brat_dir <-0.25f)
		{
			// A move needs both nested checks to pass; DeltaAngle(x,0) is the wrapped signed angle
			// from x back to zero, and the ±1 offsets shift the allowed window. Each fixed step
			// moves 0.1 + |dir|·0.75 degrees, so dir −1 moves 0.85.
			if( Mathf.DeltaAngle(brat.localEulerAngles.x,0f) <brat_up_angle + 1f)
			if( Mathf.DeltaAngle(brat.localEulerAngles.x,0f) >brat_down_angle + 1f)
				brat.localEulerAngles = new Vector3(brat.localEulerAngles.x + (0.1f+Mathf.Abs(brat_dir)*0.75f),0f,0f);
			
			if(!sound_loop1.isPlaying)
				sound_loop1.Play();
		}
		else
		if(brat_dir > 0.25f)
		{
			if( Mathf.DeltaAngle(brat.localEulerAngles.x,0f) <brat_up_angle - 1f)
			if( Mathf.DeltaAngle(brat.localEulerAngles.x,0f) >brat_down_angle - 1f)
				brat.localEulerAngles = new Vector3(brat.localEulerAngles.x - (0.1f+Mathf.Abs(brat_dir)*0.75f),0f,0f);

			if(!sound_loop1.isPlaying)
				sound_loop1.Play();
		}
		else
			if(sound_loop1.isPlaying)
			sound_loop1.Stop();

		if(bucket_dir >0.25f)
		{
			if( Mathf.DeltaAngle(bucket.localEulerAngles.x,0f) <bucket_up_angle + 1f)
			if( Mathf.DeltaAngle(bucket.localEulerAngles.x,0f) >bucket_down_angle + 1f)
				bucket.localEulerAngles = new Vector3(bucket.localEulerAngles.x + (0.1f+Mathf.Abs(bucket_dir)*0.75f),0f,0f);
			
			if(!sound_loop2.isPlaying)
				sound_loop2.Play();
		}
		else
		if(bucket_dir <-0.25f)
		{
			if( Mathf.DeltaAngle(bucket.localEulerAngles.x,0f) <bucket_up_angle - 1f)
			if( Mathf.DeltaAngle(bucket.localEulerAngles.x,0f) >bucket_down_angle - 1f)
				bucket.localEulerAngles = new Vector3(bucket.localEulerAngles.x - (0.1f+Mathf.Abs(bucket_dir)*0.75f),0f,0f);
			
			if(!sound_loop2.isPlaying)
				sound_loop2.Play();
		}
		else
			if(sound_loop2.isPlaying)
			sound_loop2.Stop();
	}
}
