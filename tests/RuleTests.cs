/*
 * Checks single rules one at a time: pay by lift speed, the two ways a round ends, the effects for
 * things of high worth, saving the best, the ad and reward offer, and how incoming room messages
 * are checked. Each test builds the smallest order that reaches its case through the shared
 * helpers and reads the result from scene text, fields and the console log.
 */
using System.Linq;
using UnityEngine;
using GooglePlayGames;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest {

	// pigeon can fly and is worth 5
	[Theory]
	[InlineData (0.1f, "5")]
	[InlineData (0.28f, "4")]
	[InlineData (0.4f, "2")]
	public void aThingThatCanFlyPaysByHowQuickTheLiftIs (float held, string score) {
		// The finger is held from the round's start until the pigeon shows, then for the given
		// time before a one-frame lift. A hold of 0.1 s pays the full 5, 0.28 s pays 4 and 0.4 s
		// pays 2.
		round (5);
		hold (held);
		flick ();
		// The extra 0.1 s lets the score and the + indicator update.
		hold (0.1f);
		Assert.Equal (score, text ("score"));
		Assert.Equal ("+" + score, label ("scoreaddindicator"));
	}

	[Fact]
	public void holdingOnAThingThatCanFlyEndsTheRound () {
		round (0);
		hold (0.6f);
		// Holding 0.6 s on the sparrow, which can fly, ends the round with no points.
		Assert.Equal ("IT CAN FLY", text ("tutorialText"));
		Assert.Equal ("0", text ("score"));
	}

	// eagle is worth 12, rocket 25
	[Theory]
	[InlineData (35, "PS1")]
	[InlineData (47, "PS2")]
	public void aThingWorth10OrMorePaysInFullWithACelebration (int thing, string effect) {
		// A quick lift on the eagle (35) pays 12 and on the rocket (47) pays 25, neither reduced,
		// and each starts its own particle effect.
		round (thing);
		flick ();
		hold (0.1f);
		Assert.Equal (game.spScores [thing].ToString (), text ("score"));
		Assert.True (GameObject.Find (effect).GetComponent<ParticleSystem> ().isPlaying);
	}

	[Fact]
	public void aNewBestIsSavedAndALowerScoreShowsBestAndKeepsIt () {
		round (8);
		untilNext ();
		// The cow counts 1, which is a new best on an empty save.
		lift (2.1f);
		Assert.Equal ("NEW HIGH SCORE", text ("highScoreIndicatorText"));
		round (1);
		lift (2.1f);
		// A round scoring 0 shows BEST next to the saved 1, and the restart below reads 1 back.
		Assert.Equal ("BEST", text ("highScoreIndicatorText"));
		Assert.Equal ("0", text ("scoreContainer"));
		Assert.Equal ("1", text ("highScoreContainer"));
		start ();
		Assert.Equal (1, player.highscore);
	}

	[Fact]
	public void theScoreScreenAsksForAnAdAfterAScoreAbove10AndOffersPlus10WhenARewardIsReady () {
		round (1);
		lift (2.1f);
		// A score of 0 asks for no interstitial, and with no reward ready the +10 button stays
		// hidden.
		Assert.DoesNotContain ("interstitial", output.ToString ());
		Assert.False (game.startWith10Btn.activeSelf);
		game.GetComponent<heyZapManager> ().rewardAvailable = true;
		click (game.startWith10btnDown);
		game.spItems = new[] { 8, 1 }.ToList ();
		hold (0.6f);
		untilNext ();
		untilNext ();
		lift (2.1f);
		// 10 plus the cow's 1 is 11, which is above 10, so an interstitial is asked for, and the
		// ready reward shows the +10 button again.
		Assert.Equal ("11", text ("scoreContainer"));
		Assert.Contains ("Ads: interstitial asked for", output.ToString ());
		Assert.True (game.startWith10Btn.activeSelf);
	}

	[Fact]
	public void anOrderFromAnyoneButTheFirstOrWithAnIndexOutOfRangeChangesNothing () {
		joinRoom ();
		// "z" is not first in the order, and 60 and -1 fall outside 0 to 59, so none of these
		// three messages starts a game.
		room.receive ("z", message (0, 3, 8));
		room.receive ("a", message (0, 3, 60));
		room.receive ("a", message (0, -1));
		Assert.False (game.isMultiPlayer);
		room.receive ("a", message (0, 3, 8));
		Assert.True (game.isMultiPlayer);
		// spItems takes the indices that follow the leading 0.
		Assert.Equal (new[] { 3, 8 }, game.spItems.ToArray ());
	}

	[Fact]
	public void aScoreMessageFillsTheSendersRowAndAShortOneIsDropped () {
		joinRoom ();
		room.receive ("a", message (0, 3));
		room.receive ("a", message (1, 5));
		// A score from "a", first in the order, fills row num0.
		Assert.Equal ("5", points ("num0"));
		// Six bytes are fewer than two ints, so that message is dropped, and a score from "z", who
		// never joined, changes nothing.
		room.receive ("a", message (1, 9).Take (6).ToArray ());
		room.receive ("z", message (1, 9));
		Assert.Equal ("5", points ("num0"));
	}

	[Fact]
	public void aMultiplayerMistakeCostsPointsAndPlayGoesOnUntilTheOrderRunsOut () {
		joinRoom ();
		// cow cannot fly and is worth 2; sparrow can and is worth 3
		room.receive ("a", message (0, 8, 0));
		hold (0.6f);
		untilNext ();
		flick ();
		untilNext ();
		// Lifting on the cow is a mistake that costs its worth of 2, yet the sparrow still comes
		// next.
		Assert.Equal ("-2", text ("score"));
		Assert.Equal ("sparrow", sprite ("spAssetHolder"));
		hold (0.1f);
		flick ();
		lift (2f);
		Assert.Equal ("MPscoreCanvas", shown ());
		// The sparrow's 3 brings the score to 1, which is sent once the order runs out.
		Assert.Equal (new[] { 1, 1 }, sent ("all"));
	}

	// gas cylinder cannot fly and is worth 10
	[Fact]
	public void aFingerPutBackOnAThingWorth10OrMoreThatCannotFlyBlastsAtOnce () {
		joinRoom ();
		room.receive ("a", message (0, 56));
		hold (0.6f);
		// The finger is up when the gas cylinder shows, and putting it back starts the blast
		// within one frame.
		Input.touchCount = 0;
		untilNext ();
		hold (0.02f);
		Assert.True (game.is_blastPlaying);
	}

	[Fact]
	public void offlineAnOnlineActionPlaysTheNoInternetBoxAndDoesNothingElse () {
		PlayGamesPlatform.account = "me";
		// With no network, each of the three clicks only plays the no-internet animation, with no
		// sign-in and nothing printed by Play Games.
		Application.internetReachability = NetworkReachability.NotReachable;
		click (gpgs.gpgLoginLogout);
		click (gpgs.openLeaderBoard);
		click (gpgs.startQuickGame);
		Program.frames (0.2f);
		Assert.True (GameObject.Find ("noInternetBox").GetComponent<Animation> ().isPlaying);
		Assert.False (gpgs.logged);
		Assert.DoesNotContain ("Play Games", output.ToString ());
	}

	[Fact]
	public void signInWithNoAccountFailsAndStaysSignedOut () {
		// With no account set, the sign-in for the quick game fails: the status says so and no
		// avatar is set.
		click (gpgs.startQuickGame);
		Program.frames (0.2f);
		Assert.Equal ("SIGN IN FAILED", text ("statusindicator"));
		Assert.False (gpgs.logged);
		Assert.Null (sprite ("playeravatar"));
		Assert.DoesNotContain ("Play Games", output.ToString ());
	}
}
