/*
 * Builds the whole scene in memory from a fresh empty scene, which is the state the game's scripts
 * expect once the start runs its first frame. Objects are created under their parents one after
 * another, so each parent's children keep the order they are added in. The two managers get their
 * inspector fields wired here, and gameCtrl's sprite lists are filled from the rows of
 * sprites.csv.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the editor's part: builds, in code, the scene that the scripts look up, with the objects
/// they find by name, the components they ask for, the children in the order they index them and
/// the fields the inspector sets. The sprite table comes from sprites.csv beside the program.
/// </summary>
public static class SceneBuilder {

	public static void build () {
		// CreateScene clears every object and resets Screen to zero, so it must come first or the
		// sizes set next would be lost.
		SceneManager.CreateScene ("Game");
		Screen.width = 1080;
		Screen.height = 1920;

		GameObject sounds = new GameObject ("sounds");
		// bg, click, plus, minus, chime, blast, bell, highScore
		for (int i = 0; i < 8; i++) {
			sounds.AddComponent<AudioSource> ();
		}
		GameObject spFAB = image ("spFAB", null, null);

		GameObject home = canvas ("homeUICanvas");
		GameObject signInBtn = image ("signInBtn", home, "sign in");
		text ("label", signInBtn);
		text ("statusindicator", home);
		image ("playeravatar", home, null);
		GameObject volumeBtn = add ("volumeBtn", home);
		image ("volumeOn", volumeBtn, "volume on");
		image ("volumeOff", volumeBtn, "volume off");
		add ("noInternetBox", home).AddComponent<Animation> ();

		GameObject multiplayer = canvas ("multiplayerUICanvas");
		add ("createMatchBtn", multiplayer).AddComponent<Button> ();
		add ("inviteFriendsBtn", multiplayer).AddComponent<Button> ();
		add ("invitationsBtn", multiplayer).AddComponent<Button> ();
		GameObject matchStatusGroup = add ("matchStatusGroup", multiplayer);
		matchStatusGroup.AddComponent<CanvasGroup> ();

		GameObject game = canvas ("GameCanvas");
		gameCtrl ctrl = game.AddComponent<gameCtrl> ();
		game.AddComponent<heyZapManager> ();
		GameObject holder = image ("spAssetHolder", game, null);
		holder.AddComponent<Animation> ();
		((RectTransform)holder.transform).sizeDelta = new Vector2 (400, 400);
		text ("score", game).AddComponent<Animation> ();
		text ("label", add ("scoreaddindicator", game)).AddComponent<Animation> ();
		text ("label", add ("scoresubindicator", game)).AddComponent<Animation> ();
		text ("helperText", game);
		text ("tutorialText", game);
		add ("PS1", game).AddComponent<ParticleSystem> ();
		add ("PS2", game).AddComponent<ParticleSystem> ();
		GameObject tutNextBtn = add ("tutNextBtn", game);
		text ("label", tutNextBtn);

		GameObject spScore = canvas ("SPscoreCanvas");
		text ("scoreContainer", spScore).AddComponent<Animation> ();
		text ("highScoreIndicatorText", spScore);
		text ("highScoreContainer", spScore);
		GameObject startWith10Btn = add ("startWith10Btn", spScore);
		text ("label", startWith10Btn);

		GameObject mpScore = canvas ("MPscoreCanvas");
		// The eight rows are tagged, and FindGameObjectsWithTag returns them in creation order,
		// num0 to num7.
		for (int i = 0; i < 8; i++) {
			GameObject row = text ("num" + i, mpScore);
			row.tag = "score";
			// Nests points under player under the row, giving each row a chain of three texts.
			text ("points", text ("player", row));
		}

		GameObject list = canvas ("ListAllCanvas");
		GameObject contentList1 = add ("contentList1", list);
		GameObject contentList2 = add ("contentList2", list);

		GameObject connecting = canvas ("connectingUI");
		add ("spinner", connecting);
		text ("status", connecting);
		text ("counter", connecting);

		// The carrier has no Canvas, so show never prints it, yet its behaviours still get Awake,
		// Start and Update, since the player loop finds behaviours on every active object.
		GameObject carrier = new GameObject ("GPGSCarrier");
		GPGSmanager gpgs = carrier.AddComponent<GPGSmanager> ();
		carrier.AddComponent<Player> ();
		gpgs.matchStatusGroup = matchStatusGroup;
		gpgs.GameCanvas = game;
		gpgs.sounds = sounds;
		gpgs.volumeBtn = volumeBtn;

		// The first line is a header and is skipped; fields are split on bare commas with no
		// quoting, so a name holding a comma shifts every column after it.
		string[][] rows = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "sprites.csv")).Skip (1).Select (l => l.Split (',')).ToArray ();
		// The five lists run in parallel, one entry per row: a row "leaf,true,10,0.5,-1,1.2" gives
		// sprite "leaf", fly true, score 10, position (0.5, -1) and size 1.2 at the same index.
		ctrl.spAssets = rows.Select (r => new Sprite (r [0])).ToList ();
		ctrl.spFly = rows.Select (r => bool.Parse (r [1])).ToArray ();
		ctrl.spScores = rows.Select (r => int.Parse (r [2])).ToList ();
		ctrl.spPos = rows.Select (r => new Vector2 (number (r [3]), number (r [4]))).ToList ();
		ctrl.spSizes = rows.Select (r => number (r [5])).ToList ();
		ctrl.blastAssets = new List<Sprite> { new Sprite ("blast 1"), new Sprite ("blast 2"), new Sprite ("blast 3") };
		ctrl.spItems = new List<int> ();
		ctrl.spItems2 = new List<int> ();
		ctrl.spItems3 = new List<int> ();
		ctrl.sounds = sounds;
		ctrl.gpgsScript = gpgs;
		ctrl.tutNextBtn = tutNextBtn;
		ctrl.startWith10Btn = startWith10Btn;
		ctrl.spFAB = spFAB;
		ctrl.contentList1 = contentList1.transform;
		ctrl.contentList2 = contentList2.transform;
		// Seconds each thing shows, and the gap after it.
		ctrl.timePerImg = 1f;
		ctrl.timeGap = 0.5f;
	}

	/// <summary>
	/// The invariant culture makes "0.5" read as a half whatever the machine's locale.
	/// </summary>
	static float number (string s) {
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	static GameObject add (string name, GameObject parent) {
		GameObject g = new GameObject (name);
		if (parent != null) {
			// SetParent appends to the parent's list, so a child's index equals its order of
			// creation.
			g.transform.SetParent (parent.transform);
		}
		return g;
	}

	static GameObject canvas (string name) {
		GameObject g = add (name, null);
		g.AddComponent<Canvas> ();
		return g;
	}

	static GameObject text (string name, GameObject parent) {
		GameObject g = add (name, parent);
		g.AddComponent<Text> ();
		return g;
	}

	static GameObject image (string name, GameObject parent, string sprite) {
		GameObject g = add (name, parent);
		// A null name leaves the sprite empty, and show then prints no bracketed sprite for it.
		g.AddComponent<Image> ().sprite = sprite == null ? null : new Sprite (sprite);
		return g;
	}
}
