/*
 * Each test plays one task end to end. It presses buttons through their handlers, moves a
 * simulated finger over timed frames, and then reads the result from named scene objects, public
 * fields and the console log. Every test gets a new instance, so it starts with a new scene and an
 * empty save folder. Calling start() again inside a test keeps that folder, which is how the tests
 * check what persists across restarts. Multiplayer tests act on the room from
 * PlayGamesPlatform.Instance.RealTime and read sent messages back from the log as lists of ints.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using Xunit;

/// <summary>
/// One test for each job in ../shared/jobs.md, started the way a player starts it.
/// </summary>
public class JobTests : GameTest {

	[Fact]
	public void startUpShowsHomeWithTheDefaultsAndAFreshRound () {
		// Only the home canvas is enabled after the first frame.
		Assert.Equal ("homeUICanvas", shown ());
		Assert.Equal (0, player.highscore);
		Assert.True (gpgs.audioEnabled);
		Assert.Equal (1f, AudioListener.volume);
		// The round order holds each of the 60 indices exactly once, so sorting it gives 0 to 59.
		Assert.Equal (Enumerable.Range (0, 60), game.spItems.OrderBy (i => i));
		Assert.NotNull (Social.localUser);
	}

	[Fact]
	public void singlePlayerRoundScoresUntilAMistakeThenShowsTheScore () {
		// cow cannot fly, sparrow can (worth 3), cat cannot
		round (8, 0, 1);
		// Keeping the finger down through the cow, which cannot fly, counts 1 and moves play on to
		// the sparrow.
		untilNext ();
		Assert.Equal ("1", text ("score"));
		hold (0.1f);
		// A quick lift on the sparrow pays its full 3, so the score goes from 1 to 4.
		flick ();
		untilNext ();
		Assert.Equal ("4", text ("score"));
		// Lifting on the cat, which cannot fly, is the mistake, and the score screen follows about
		// 2 seconds later.
		lift (0.02f);
		Assert.Equal ("IT CANNOT FLY", text ("tutorialText"));
		lift (2.1f);
		Assert.Equal ("SPscoreCanvas", shown ());
		Assert.Equal ("4", text ("scoreContainer"));
		Assert.Equal ("NEW HIGH SCORE", text ("highScoreIndicatorText"));
		Assert.Equal (4, player.highscore);
		// Escape on the score screen returns home after one frame.
		Input.pressKey (KeyCode.Escape);
		lift (0.02f);
		Assert.Equal ("homeUICanvas", shown ());
	}

	[Fact]
	public void startWith10StartsTheRoundAt10 () {
		click (game.startWith10btnDown);
		game.spItems = new[] { 8 }.ToList ();
		hold (0.6f);
		untilNext ();
		untilNext ();
		// The round starts at 10 and the cow adds 1, giving 11.
		Assert.Equal ("11", text ("score"));
		// startWith10BtnCtrl shows or hides the button, and its label marks the +10 in red.
		game.startWith10BtnCtrl (true);
		Assert.True (game.startWith10Btn.activeSelf);
		Assert.Equal ("START WITH <color=#ff0000ff>+10</color>", label ("startWith10Btn"));
		game.startWith10BtnCtrl (false);
		Assert.False (game.startWith10Btn.activeSelf);
	}

	[Fact]
	public void tutorialShowsTwoCardsThenAGuidedPlayThenTheGallery () {
		click (game.tutorialbtnDown);
		Assert.Equal ("butterfly", sprite ("spAssetHolder"));
		click (game.tutorialbtnDown);
		Assert.Equal ("cow", sprite ("spAssetHolder"));
		click (game.tutorialbtnDown);
		bool froze = false;
		hold (0.6f);
		// A Time.timeScale of 0 means the guided play has paused on a thing to lift for, and a
		// flick answers it; otherwise the finger stays down. The cap of 2000 passes stops the loop
		// if the text never changes.
		for (int i = 0; i < 2000 && text ("tutorialText") != "Tutorial complete"; i++) {
			if (Time.timeScale == 0f) {
				froze = true;
				flick ();
			} else {
				hold (0.02f);
			}
		}
		// This proves the guide paused at least once.
		Assert.True (froze);
		Assert.Equal ("Tutorial complete", text ("tutorialText"));
		click (game.tutorialbtnDown);
		Assert.Equal ("ListAllCanvas", shown ());
	}

	[Fact]
	public void galleryListsEachSpriteByWhetherItCanFlyAndTheBrowserStepsThroughThem () {
		Transform[] lists = { game.contentList1, game.contentList2 };
		// contentList1 takes the things that can fly and contentList2 the rest, and together they
		// list all 60.
		Assert.Equal (60, lists.Sum (l => l.childCount));
		for (int i = 0; i < 2; i++) {
			for (int c = 0; c < lists [i].childCount; c++) {
				int index = game.spAssets.IndexOf (lists [i].GetChild (c).GetComponent<Image> ().sprite);
				Assert.Equal (i == 0, game.spFly [index]);
			}
		}
		click (game.iniSp);
		click (game.nextSp);
		Assert.Equal ("cat", sprite ("spAssetHolder"));
		// The score text shows the index of the thing on view: sparrow is 0 and cat is 1.
		Assert.Equal ("1", text ("score"));
		// cat: 5 units of 1/220 of the width below the middle, 0.9 of the base size
		Assert.Equal (960f - 5 * 1080f / 220f, GameObject.Find ("spAssetHolder").transform.position.y, 3);
		// 360 is 0.9 of a 400 base width.
		Assert.Equal (360f, GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta.x, 3);
		click (game.prevSp);
		// Two steps back from cat still end on sparrow at 0, so stepping back does not go below
		// the first.
		click (game.prevSp);
		Assert.Equal ("sparrow", sprite ("spAssetHolder"));
		Assert.Equal ("0", text ("score"));
	}

	[Fact]
	public void soundSwitchMutesSwapsTheIconsAndIsRestoredOnTheNextStart () {
		click (gpgs.toggleAudio);
		Assert.Equal (0f, AudioListener.volume);
		Assert.False (game.audioEnabled);
		Assert.False (GameObject.Find ("volumeOn").GetComponent<Image> ().enabled);
		Assert.True (GameObject.Find ("volumeOff").GetComponent<Image> ().enabled);
		// The restart reads the mute back from the same save folder.
		start ();
		Assert.Equal (0f, AudioListener.volume);
		Assert.False (GameObject.Find ("volumeOn").GetComponent<Image> ().enabled);
		click (gpgs.toggleAudio);
		Assert.Equal (1f, AudioListener.volume);
	}

	[Fact]
	public void signInShowsSignOutAndTheAvatarWhichASecondSignInLoadsAgain () {
		signIn ("me");
		Assert.Equal ("Sign out", label ("signInBtn"));
		Assert.Equal ("avatar of me", sprite ("playeravatar"));
		Sprite first = GameObject.Find ("playeravatar").GetComponent<Image> ().sprite;
		click (gpgs.gpgLoginLogout);
		Assert.False (gpgs.logged);
		// Signing in again loads a new sprite object instead of reusing the first.
		click (gpgs.gpgLoginLogout);
		Assert.True (gpgs.logged);
		Assert.NotSame (first, GameObject.Find ("playeravatar").GetComponent<Image> ().sprite);
	}

	[Fact]
	public void leaderboardSignsInFirstThenOpensAndEverySaveReportsTheBest () {
		PlayGamesPlatform.account = "me";
		// With an account set but signed out, the click signs in first, and the board is printed
		// only after 0.1 s more frames.
		click (gpgs.openLeaderBoard);
		Assert.True (gpgs.logged);
		Assert.DoesNotContain ("leaderboard", output.ToString ());
		Program.frames (0.1f);
		Assert.Contains ("Play Games: leaderboard YOUR_LEADERBOARD_ID: ", output.ToString ());
		player.AddScore (12);
		player.AddScore (5);
		// After scores of 12 and then 5, the board reports 12, the best, not the last.
		click (gpgs.openLeaderBoard);
		Assert.EndsWith ("leaderboard YOUR_LEADERBOARD_ID: me 12\n", output.ToString ().Replace ("\r", ""));
	}

	[Fact]
	public void multiplayerDealsEveryThingToAllPlaysOnePassAndListsTheScores () {
		signIn ("a");
		click (game.showMultiplayerUI);
		click (gpgs.startQuickGame);
		// b connects while the room is set up, before the players are known: nothing is dealt yet
		room.peerJoins ("b", "Bea");
		Assert.DoesNotContain ("Play Games: to", output.ToString ());
		room.connect ();
		// The dealer sends an order message to all: 0, then all 60 indices.
		var order = sent ("all");
		Assert.Equal (0, order [0]);
		Assert.Equal (Enumerable.Range (0, 60), order.Skip (1).OrderBy (i => i));
		Assert.True (game.isMultiPlayer);
		// A peer joining after the deal is sent the same order directly.
		room.peerJoins ("c", "Cy");
		Assert.Equal (order, sent ("c"));
		hold (0.6f);
		// 120 s with the finger up lets the whole pass run out.
		lift (120f);
		Assert.Equal ("MPscoreCanvas", shown ());
		// At the end a score message goes to all: 1, then this player's score.
		Assert.Equal (new[] { 1, game.scoresList [0] }, sent ("all"));
		// Rows are labelled YOU for this player and by display name for others. A row shows
		// Waiting until that peer's score message arrives.
		Assert.Equal ("YOU", label ("num0"));
		Assert.Equal ("Bea", label ("num1"));
		Assert.Equal ("Waiting", points ("num1"));
		room.receive ("b", message (1, 7));
		Assert.Equal ("7", points ("num1"));
		click (gpgs.leaveRoom);
		Assert.Contains ("Play Games: left the room", output.ToString ());
	}

	[Fact]
	public void backAndHomeShowTheHomeScreenCancelTimersAndLeaveTheRoom () {
		round (1);
		lift (0.02f);
		click (game.backbtnDown);
		// 3 s is longer than the 2.1 s after which a mistake opens the score screen, so home stays
		// shown only if going back cancelled that timer.
		lift (3f);
		Assert.Equal ("homeUICanvas", shown ());
		joinRoom ();
		click (gpgs.goToHome);
		Assert.Equal ("homeUICanvas", shown ());
		// goToHome also leaves the room.
		Assert.False (room.IsRoomConnected ());
	}

	[Fact]
	public void shareRateAndFacebookOpenTheirPages () {
		player.AddScore (9);
		// Share prints the Android intent calls with the score 9 in the text, while rate and
		// Facebook print OpenURL calls.
		click (game.shareClicked);
		click (game.rateClicked);
		click (gpgs.openFacebookPage);
		string printed = output.ToString ();
		Assert.Contains ("Android android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, I scored 9 in", printed);
		Assert.Contains ("Android android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", printed);
		Assert.Contains ("Android com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", printed);
		Assert.Contains ("OpenURL market://details?id=", printed);
		Assert.Contains ("OpenURL https://www.facebook.com/", printed);
	}
}
