/*
 * Queues popup messages and shows them one at a time. LateUpdate takes the oldest entry only when
 * more than 3 seconds have passed since the last one was shown, displays it, then removes it, so
 * the list works first in, first out.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup : MonoBehaviour 
{
	public Color color_red;
	public Color color_green;
	public Color color_blue;
	public UILabel txt_popup;
	public Animation anim;
	public List<PopupText> popups_stack;
	float last_update_execute =0;
	public AudioSource audio_green;
	public AudioSource audio_red;
	
	public void PopupText(string t, int c)
	{
			popups_stack.Add(new PopupText(t,c));
	}

	void ExecutePopup(string t, int c)
	{	
		txt_popup.text=t;
		
		// Code 0 gives red with a sound, 1 gives green with a sound, and 2 gives blue with no
		// sound; any other code keeps the label's last color and plays nothing.
		if(c==0)
		{
			txt_popup.color=color_red;
			audio_red.Play();
		}
		else
			if(c==1)
		{
			txt_popup.color=color_green;
			audio_green.Play();
		}
			else
			if(c==2)
		{	
			txt_popup.color=color_blue;
		}
		
		txt_popup.gameObject.SetActive(true);
		anim.Play();
		last_update_execute = Time.time;
	}
	
	private void LateUpdate()
	{
		if(popups_stack.Count>0 && Time.time- last_update_execute>3f)
		{
			ExecutePopup(popups_stack[0].text,popups_stack[0].color);
			popups_stack.Remove(popups_stack[0]);
		}
	}

	public void HideWhenPaused()
	{
		txt_popup.gameObject.SetActive(false);
	}
}

public class PopupText
{
	public string text;
	public int color;
	
	public PopupText(string t, int c)
	{
		text = t;
		color = c;
	}
}
