/*
 * The host's player: starts the game at its Intro scene, as a fresh launch, and carries out typed
 * commands, one a line: the player's taps, keys, tilt and touches, trigger contacts, frames of the
 * engine, and what the outside services would do (a peer joining the room, a packet arriving, a
 * saved game picked). `show` prints the scene, the language, the ads shown, the shown panels, the
 * buttons and level tiles that can be tapped, in a match the remote players and the chat, the
 * Facebook score list, the shown progress bars and every visible label's text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Prime31;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Holds no fields of its own; every command reaches the game through Engine's object list and
/// static classes such as Input, Physics, GPGMultiplayer and PlayerPrefs, so the constructor's
/// reset is what separates one session from the next.
/// </summary>
public class Session
{
	/// <summary>
	/// Program prints this once at start, and Run returns it for any unknown command word.
	/// </summary>
	public const string help = "commands: click NAME | press NAME | release NAME | key KEY | set OBJECT.Component.member VALUE | " +
		"call OBJECT.Component.Method [ARG...] | contact OBJECT OTHER | separate OBJECT OTHER | frames N | wait SECONDS | show | prefs | tilt X | " +
		"axis NAME VALUE | touch began|moved|ended X Y | gamepad on|off | peer NAME | leave NAME | outbox | " +
		"receive NAME INDEX | pick INDEX | quit";

	/// <summary>A fresh launch: no objects, and the game's static state as a new process has it.</summary>
	public Session(string prefs_path = null)
	{
		Engine.Reset();
		// Every writable static field of the game's assembly goes back to its type's default:
		// zero, false or a zeroed struct for value types, null otherwise. A static field with a
		// non-default initializer therefore ends at the default, not at its initializer. Readonly
		// and const fields such as mode_vehicles keep their values, and fields of open generic
		// types are skipped.
		foreach (Type t in typeof(MainGameplay).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsInitOnly && !f.IsLiteral && !t.ContainsGenericParameters) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		// A fresh launch has no selected widget, full volume and unpaused audio.
		UICamera.selectedObject = null;
		AudioListener.volume = 1;
		AudioListener.pause = false;
		// Without a path, PlayerPrefs keeps the location it already has.
		if (prefs_path != null) PlayerPrefs.path = prefs_path;
		// This runs after the sweep above, so whatever the registration stores is not cleared by
		// it.
		MenuScenes.Register();
	}

	/// <summary>
	/// Kept apart from the constructor: Program prints the help line between the two.
	/// </summary>
	public void Start() { Engine.LoadScene("Intro"); }

	/// <summary>
	/// The first slash-separated part matches any object, and each later part matches any
	/// descendant of what matched before, inactive ones included. The match includes the object
	/// itself, so a part can match the same object again. A name also matches its "(Clone)" copy.
	/// Among several matches an active one wins, and otherwise the first found; returns null when
	/// none match.
	/// </summary>
	public static GameObject Find(string name)
	{
		string[] path = name.Split('/');
		IEnumerable<GameObject> found = Engine.AllObjects().Where(g => Named(g, path[0]));
		foreach (string part in path.Skip(1))
			found = found.SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).Where(g => Named(g, part));
		return found.OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
	}

	static bool Named(GameObject g, string name) { return g.name == name || g.name == name + "(Clone)"; }

	static object Parse(string text, Type type)
	{
		// A Vector3 is written "x,y,z" in invariant culture, e.g. "1.5,0,-2"; fewer than three
		// parts throws.
		if (type == typeof(Vector3))
		{
			float[] v = text.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(v[0], v[1], v[2]);
		}
		// Convert.ChangeType covers primitives and strings; other types throw, which Run reports
		// as an error line.
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>OBJECT.Component.member: the component of that type on the named object.</summary>
	static Component Target(string spec, out string member)
	{
		// Only the first three dot-separated parts count, so a name containing a dot cannot be
		// addressed, and a spec without a member throws. The component is matched by its type's
		// short name; the first one on the object wins.
		string[] p = spec.Split('.');
		GameObject g = Find(p[0]) ?? throw new ArgumentException("no object " + p[0]);
		member = p[2];
		return g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == p[1]) ?? throw new ArgumentException("no " + p[1] + " on " + p[0]);
	}

	/// <summary>Carries out one command and returns what it prints.</summary>
	public string Run(string line)
	{
		// Blank lines and lines starting with # print nothing, so a command script can hold notes.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return "";
		try
		{
			GameObject g;
			switch (w[0])
			{
				case "click":
				case "press":
				case "release":
					g = Find(w[1]);
					// A missing or hidden object is reported instead of receiving the message;
					// press and release send OnPress with true or false.
					if (g == null || !g.activeInHierarchy) return w[1] + " is not shown\n";
					if (w[0] == "click") g.SendMessage("OnClick");
					else g.SendMessage("OnPress", w[0] == "press");
					return "";
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); return "";
				case "set":
				{
					Component c = Target(w[1], out string member);
					// The rest of the line is the value, joined by single spaces, so runs of
					// spaces collapse to one.
					string value = string.Join(" ", w.Skip(2));
					// Public fields are tried before public properties.
					FieldInfo f = c.GetType().GetField(member);
					if (f != null) f.SetValue(c, Parse(value, f.FieldType));
					else
					{
						PropertyInfo p = c.GetType().GetProperty(member) ?? throw new ArgumentException("no member " + member);
						p.SetValue(c, Parse(value, p.PropertyType));
					}
					return "";
				}
				case "call":
				{
					Component c = Target(w[1], out string member);
					// Takes the first public method with that name and argument count; each
					// argument is one word, parsed to its parameter's type. A non-null result
					// prints through its ToString.
					MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == member && x.GetParameters().Length == w.Length - 2)
						?? throw new ArgumentException("no method " + member);
					object r = m.Invoke(c, m.GetParameters().Select((p, i) => Parse(w[i + 2], p.ParameterType)).ToArray());
					return r == null ? "" : r + "\n";
				}
				case "contact":
				case "separate":
				{
					GameObject a = Find(w[1]), b = Find(w[2]);
					// Both objects must be found and active; contact sends a touch, and separate
					// sends its end.
					if (a == null || b == null || !a.activeInHierarchy || !b.activeInHierarchy) return "both must be shown\n";
					Physics.Contact(a, b, w[0] == "contact");
					return "";
				}
				case "frames": Engine.Frames(int.Parse(w[1])); return "";
				// Seconds become whole frames, rounded up. For example, 0.05 s at a frame time of
				// 0.02 s gives ceil(2.5) = 3 frames, so a wait never falls short.
				case "wait": Engine.Frames((int)Math.Ceiling(float.Parse(w[1], CultureInfo.InvariantCulture) / Engine.frame_time)); return "";
				case "show": return Show();
				// Sorted by key, so the listing is the same from run to run.
				case "prefs": return string.Join("", PlayerPrefs.entries.OrderBy(e => e.Key).Select(e => e.Key + " = " + e.Value + "\n"));
				// Only the x tilt is set; y and z are zero.
				case "tilt": Input.acceleration = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), 0, 0); return "";
				case "axis": Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); return "";
				case "touch":
					Input.SetTouch((TouchPhase)Enum.Parse(typeof(TouchPhase), w[1], true), new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)));
					return "";
				// "on" gives one joystick named "Gamepad", and "off" gives none.
				case "gamepad": Input.joysticks = w[1] == "on" ? new[] { "Gamepad" } : new string[0]; return "";
				case "peer": return GPGMultiplayer.AddPeer(w[1]) == null ? "no room is open\n" : "";
				case "leave": GPGMultiplayer.RemovePeer(w[1]); return "";
				case "outbox":
					// The index printed here is the one receive takes; the id is the packet's
					// first byte.
					return string.Join("", GPGMultiplayer.outbox.Select((m, i) => i + ": to " + m.to + (m.reliable ? " reliable" : "") + " id " + m.data[0] + ", " + m.data.Length + " bytes\n"));
				// Hands the bytes of outbox message INDEX to the game as if NAME had sent them; an
				// index out of range prints an error.
				case "receive": GPGMultiplayer.Deliver(w[1], GPGMultiplayer.outbox[int.Parse(w[2])].data); return "";
				case "pick": PlayGameServices.PickSnapshot(int.Parse(w[1])); return "";
				case "quit": Application.Quit(); return "";
				default: return help + "\n";
			}
		}
		catch (Exception e)
		{
			// Reflection wraps what a called method or property setter throws, so the inner
			// exception carries the game's own message.
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			return "error: " + e.Message + "\n";
		}
	}

	static IEnumerable<T> Shown<T>() where T : Component
	{
		// Only objects active in the hierarchy count; whether a component is enabled is not
		// checked.
		return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
	}

	static string TileState(LevelButton t)
	{
		// The lock is checked first; without a check mark the tile is open, and otherwise each lit
		// star adds one asterisk, e.g. two lit gives "done **".
		if (t.locked.activeSelf) return "locked";
		if (!t.check.activeSelf) return "open";
		return "done " + new string('*', new[] { t.star_on_0, t.star_on_1, t.star_on_2 }.Count(s => s.activeSelf));
	}

	public string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene: " + Engine.scene_name);
		s.AppendLine("language: " + Localization.language);
		s.AppendLine("ads: banner " + (AdMobAndroid.banner_shown ? "shown" : "hidden") + ", interstitials shown " + Heyzap.HZInterstitialAd.shown + ", rewarded videos shown " + Heyzap.HZIncentivizedAd.shown);
		s.AppendLine("panels: " + string.Join(" ", Shown<CustomPanel>().Where(p => p.is_active).Select(p => p.name)
			.Concat(Shown<FlyPanel>().Where(p => p.active).Select(p => p.name))));
		List<string> buttons = Shown<MainMenu_Buttons>().Select(b => b.name).ToList();
		// The buttons and tiles lines appear only when something is listed, so menus and gameplay
		// print different sections.
		if (buttons.Count > 0) s.AppendLine("buttons: " + string.Join(" ", buttons));
		List<string> tiles = Shown<LevelButton>().Select(t => t.name + " " + TileState(t)).ToList();
		if (tiles.Count > 0) s.AppendLine("tiles: " + string.Join(", ", tiles));
		MainGameplay main = Shown<MainGameplay>().FirstOrDefault();
		// The vehicle and mission lines need MainGameplay.Start to have filled vehicles.
		if (main != null && main.vehicles != null)
		{
			Vehicle v = main.vehicles[main.currVehicle];
			s.AppendLine("vehicle: " + v.name + " at " + v.transform.position + ", " + v.vehicleController.vehicleSpeed_Km.ToString("0.0", CultureInfo.InvariantCulture) +
				" km/h, gear " + v.vehicleController.drivetrain.gear + (main.engine_on ? "" : ", engine off"));
			s.AppendLine("mission: destination " + main.curr_destination + " of " + main.maplevel.DestinationPoints.Length + (Level.freeride == 1 ? " (free ride)" : "") +
				", rocks " + main.transported_rocks + ", logs " + main.loaded_logs + ", pallets " + main.loaded_pallets + ", garbage " + main.collected_garbages +
				", cement " + main.cements_transported + ", cars " + main.cars_transported + ", snow " + main.snow_cleaned + (main.win_or_fail ? ", ended" : ""));
		}
		// Players and chat print in a match whether or not vehicles exist yet.
		if (main != null && Level.multiplayer == 1)
		{
			s.AppendLine("players: " + string.Join(", ", main.multiplayer_gpgs.players.Select(p => p.username + " " + p.name + " at " + p.transform.position)));
			s.AppendLine("chat: " + string.Join(" | ", main.multiplayer_gpgs.textList.lines));
		}
		GameFacebook fb = Shown<GameFacebook>().FirstOrDefault();
		// Names and scores are paired by position in their two lists.
		if (fb != null && fb.userListNames.Count > 0) s.AppendLine("facebook scores: " + string.Join(", ", fb.userListNames.Select((n, i) => n + " " + fb.userListScores[i])));
		// Sliders are left out of the progress bars.
		foreach (UIProgressBar b in Shown<UIProgressBar>().Where(b => !(b is UISlider))) s.AppendLine(b.name + ": " + b.value.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (UILabel l in Shown<UILabel>().Where(l => !string.IsNullOrEmpty(l.text))) s.AppendLine(l.name + ": " + l.text);
		return s.ToString();
	}
}
