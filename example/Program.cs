using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// The start: does Unity's part for the game's scripts. It builds the scene, runs frames of a fixed
/// 0.02 s, and carries out the commands typed on standard input, one a line.
/// </summary>
public static class Program {
	public const float frame = 0.02f;
	const string usage = "commands: click OBJECT METHOD [ARG] | down SECONDS | up SECONDS | escape | offline | online | account NAME | peer ID NAME | connect | fail | message ID INT... | show";

	public static void Main () {
		SceneBuilder.build ();
		PlayerLoop.runFrame (frame);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			run (line.Split (' ', StringSplitOptions.RemoveEmptyEntries));
		}
	}

	static void run (string[] w) {
		float seconds;
		int[] ints = null;
		if (w.Length == 0) {
			return;
		}
		RealTimeClient room = PlayGamesPlatform.Instance.RealTime;
		if (w [0] == "click" && (w.Length == 3 || w.Length == 4)) {
			click (w [1], w [2], w.Skip (3).ToArray ());
		} else if ((w [0] == "down" || w [0] == "up") && w.Length == 2 && float.TryParse (w [1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Input.touchCount = w [0] == "down" ? 1 : 0;
			frames (seconds);
		} else if (w [0] == "escape" && w.Length == 1) {
			Input.pressKey (KeyCode.Escape);
			PlayerLoop.runFrame (frame);
		} else if ((w [0] == "offline" || w [0] == "online") && w.Length == 1) {
			Application.internetReachability = w [0] == "offline" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		} else if (w [0] == "account" && w.Length == 2) {
			PlayGamesPlatform.account = w [1];
		} else if (w [0] == "peer" && w.Length >= 3) {
			room.peerJoins (w [1], string.Join (" ", w.Skip (2)));
		} else if (w [0] == "connect" && w.Length == 1) {
			room.connect ();
		} else if (w [0] == "fail" && w.Length == 1) {
			room.fail ();
		} else if (w [0] == "message" && w.Length >= 3 && (ints = numbers (w.Skip (2))) != null) {
			room.receive (w [1], ints.SelectMany (BitConverter.GetBytes).ToArray ());
		} else if (w [0] == "show" && w.Length == 1) {
			show ();
		} else {
			Console.WriteLine (usage);
		}
	}

	/// <summary>
	/// Runs that many seconds of frames.
	/// </summary>
	public static void frames (float seconds) {
		for (int i = 0; i < Math.Round (seconds / frame); i++) {
			PlayerLoop.runFrame (frame);
		}
	}

	static int[] numbers (IEnumerable<string> words) {
		int n;
		return words.All (s => int.TryParse (s, out n)) ? words.Select (int.Parse).ToArray () : null;
	}

	/// <summary>
	/// What a Button's On Click does: calls the public method on a component of the named object,
	/// with the argument as the bool, int or string it takes, then runs one frame.
	/// </summary>
	static void click (string objectName, string methodName, string[] args) {
		GameObject g = GameObject.Find (objectName);
		foreach (Component c in g == null ? new Component[0] : g.GetComponents<Component> ()) {
			MethodInfo m = c.GetType ().GetMethods ().FirstOrDefault (k => k.Name == methodName && k.GetParameters ().Length == args.Length);
			if (m != null) {
				m.Invoke (c, args.Select ((a, i) => Convert.ChangeType (a, m.GetParameters () [i].ParameterType, CultureInfo.InvariantCulture)).ToArray ());
				PlayerLoop.runFrame (frame);
				return;
			}
		}
		Console.WriteLine ("no public method " + methodName + " with " + args.Length + " arguments on an active " + objectName);
	}

	/// <summary>
	/// Prints each canvas that is shown and, under it, each active object's enabled text, its
	/// image's sprite, a button that can't be pressed and an animation or effect that has been
	/// played; then the sound volume.
	/// </summary>
	static void show () {
		foreach (Canvas c in UnityEngine.Object.FindObjectsOfType<Canvas> ().Where (c => c.enabled)) {
			Console.WriteLine (c.gameObject.name);
			showChildren (c.transform, "  ");
		}
		Console.WriteLine ("volume " + AudioListener.volume);
	}

	static void showChildren (Transform t, string indent) {
		for (int i = 0; i < t.childCount; i++) {
			GameObject g = t.GetChild (i).gameObject;
			if (!g.activeSelf) {
				continue;
			}
			Text text = g.GetComponent<Text> ();
			Image image = g.GetComponent<Image> ();
			Button button = g.GetComponent<Button> ();
			Animation animation = g.GetComponent<Animation> ();
			ParticleSystem effect = g.GetComponent<ParticleSystem> ();
			string line = (text != null && text.enabled && text.text != string.Empty ? " \"" + text.text.Replace ("\n", " ") + "\"" : "")
				+ (image != null && image.enabled && image.sprite != null ? " [" + image.sprite.name + "]" : "")
				+ (button != null && !button.interactable ? " (not interactable)" : "")
				+ ((animation != null && animation.isPlaying) || (effect != null && effect.isPlaying) ? " (playing)" : "");
			Console.WriteLine (indent + g.name + line);
			showChildren (g.transform, indent + "  ");
		}
	}
}
