using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does: the example's scene, its own save folder, and
/// frames of 0.02 s through the stand-in's player loop. What the game prints is kept in output.
/// </summary>
public class GameTest : IDisposable {
	const float frame = Program.frame;
	readonly string saves = Path.Combine (Path.GetTempPath (), "fly-game-test-" + Guid.NewGuid ());
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter ();
	protected gameCtrl game;
	protected GPGSmanager gpgs;
	protected Player player;

	public GameTest () {
		Console.SetOut (output);
		start ();
	}

	public void Dispose () {
		Console.SetOut (console);
		if (Directory.Exists (saves)) {
			Directory.Delete (saves, true);
		}
	}

	/// <summary>
	/// A new start of the app, with the same save folder.
	/// </summary>
	protected void start () {
		SceneBuilder.build ();
		Application.persistentDataPath = saves;
		game = GameObject.Find ("GameCanvas").GetComponent<gameCtrl> ();
		gpgs = GameObject.Find ("GPGSCarrier").GetComponent<GPGSmanager> ();
		player = GameObject.Find ("GPGSCarrier").GetComponent<Player> ();
		PlayerLoop.runFrame (frame);
	}

	protected RealTimeClient room {
		get { return PlayGamesPlatform.Instance.RealTime; }
	}

	protected static string text (string name) {
		return GameObject.Find (name).GetComponent<Text> ().text;
	}

	/// <summary>
	/// The text of the object's first child.
	/// </summary>
	protected static string label (string name) {
		return GameObject.Find (name).transform.GetChild (0).GetComponent<Text> ().text;
	}

	/// <summary>
	/// The score on a row of the multiplayer board.
	/// </summary>
	protected static string points (string row) {
		return GameObject.Find (row).transform.GetChild (0).GetChild (0).GetComponent<Text> ().text;
	}

	protected static string sprite (string name) {
		Sprite s = GameObject.Find (name).GetComponent<Image> ().sprite;
		return s == null ? null : s.name;
	}

	/// <summary>
	/// The canvases shown.
	/// </summary>
	protected static string shown () {
		return string.Join (" ", UnityEngine.Object.FindObjectsOfType<Canvas> ().Where (c => c.enabled).Select (c => c.gameObject.name));
	}

	/// <summary>
	/// What a button does: the call, then one frame.
	/// </summary>
	protected void click (Action onClick) {
		onClick ();
		PlayerLoop.runFrame (frame);
	}


	protected void hold (float seconds) {
		Input.touchCount = 1;
		Program.frames (seconds);
	}

	protected void lift (float seconds) {
		Input.touchCount = 0;
		Program.frames (seconds);
	}

	/// <summary>
	/// Runs frames, the finger as it is, until the next thing in the order shows.
	/// </summary>
	protected void untilNext () {
		Image holder = GameObject.Find ("spAssetHolder").GetComponent<Image> ();
		bool gone = holder.sprite == null;
		for (int i = 0; i < 500 && !(gone && holder.sprite != null); i++) {
			PlayerLoop.runFrame (frame);
			gone = gone || holder.sprite == null;
		}
	}

	/// <summary>
	/// A single-player round of these things first; the finger held from its start to the first.
	/// </summary>
	protected void round (params int[] order) {
		click (game.playbtnDown);
		game.spItems = order.ToList ();
		hold (0.6f);
		untilNext ();
	}

	/// <summary>
	/// Lifts the finger for one frame and puts it back at once.
	/// </summary>
	protected void flick () {
		lift (frame);
		hold (frame);
	}

	protected void signIn (string account) {
		PlayGamesPlatform.account = account;
		click (gpgs.gpgLoginLogout);
	}

	/// <summary>
	/// Signed in as "b", a quick game that "a" joins; "a" is first in the order, so it deals.
	/// </summary>
	protected void joinRoom () {
		signIn ("b");
		click (gpgs.startQuickGame);
		room.peerJoins ("a", "Ann");
		room.connect ();
	}

	protected static byte[] message (params int[] ints) {
		return ints.SelectMany (BitConverter.GetBytes).ToArray ();
	}

	/// <summary>
	/// The ints of the last message sent to that recipient.
	/// </summary>
	protected int[] sent (string to) {
		string line = output.ToString ().Split ('\n').Last (l => l.StartsWith ("Play Games: to " + to + ": "));
		return line.Substring (line.IndexOf (": ", 11) + 2).Trim ().Split (' ').Select (int.Parse).ToArray ();
	}
}
