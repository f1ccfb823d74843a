/*
 * Stand-in for the UI library (NGUI) and its HUD text add-on: widgets keep their text, colour and
 * alpha, sliders and bars their value, a tween fades its widget's alpha over time, a text list and
 * an input field keep their lines and value, and the language is kept in the player's settings.
 * Nothing is drawn: the host reads these values. Not the library.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIProgressBar : MonoBehaviour
{
	float current = 1;
	public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

/// <summary>Fades the alpha of the widget on its object from `from` to `to` over duration
/// seconds, after delay seconds.</summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1, to = 1, delay, duration = 1;
	float start_time = -1;

	public void Play()
	{
		enabled = true;
		start_time = Time.time + delay;
	}

	void Update()
	{
		if (start_time < 0 || Time.time < start_time) return;
		float t = duration <= 0 ? 1 : (Time.time - start_time) / duration;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, t);
		if (t >= 1) start_time = -1;
	}
}

public static class UICamera
{
	public static GameObject selectedObject;
}

/// <summary>The language of the texts, kept in the player's settings so that it outlives the
/// launch.</summary>
public static class Localization
{
	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}
}

public class UITextList : MonoBehaviour
{
	public readonly List<string> lines = new List<string>();
	public void Add(string text) { lines.Add(text); }
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
	public bool isSelected;
}

public static class NGUIText
{
	/// <summary>Drops colour and style codes such as [ff0000], [-], [b] and [/b].</summary>
	public static string StripSymbols(string text)
	{
		return text == null ? null : Regex.Replace(text, @"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]", string.Empty);
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab, made a child of parent.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject g = (GameObject)Object.Instantiate(prefab);
		g.transform.SetParent(parent.transform, false);
		g.layer = parent.layer;
		return g;
	}
}

/// <summary>Keeps its object over a target in the world.</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null) transform.position = target.position;
	}
}

public class HUDText : MonoBehaviour
{
	public int fontSize = 20;
	public readonly List<string> entries = new List<string>();
	public void Add(object obj, Color c, float stayDuration) { entries.Add(obj.ToString()); }
}
