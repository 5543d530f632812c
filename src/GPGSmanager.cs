/*
 * Connects the menu, audio and Google Play Games sign-in to a real-time match for 2 to 8 players,
 * and moves the item order and scores between peers. Buttons call the public methods. Each one
 * checks the network and sign-in, then opens a room with this object as the listener. When the
 * room connects, the participant at index 0 builds a random order of item indices, sends it to
 * everyone and starts the game. The other peers start when that message arrives. After that, each
 * score change is sent as a small message, and receivers write it into the gameCtrl score list at
 * the sender's index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using System;
using System.Text;

/// <summary>
/// Acts as the real-time room listener itself, so every room callback below arrives on this
/// component and can read the player lists it filled.
/// </summary>
public class GPGSmanager : MonoBehaviour, RealTimeMultiplayerListener {


		/// <summary>
		/// Set only from the sign-in result and cleared on sign-out; almost every online action
		/// checks it first.
		/// </summary>
		public bool logged;
		/// <summary>
		/// Makes sure the avatar is copied once per sign-in; sign-out clears it so the next sign-in
		/// loads the picture again.
		/// </summary>
		private bool loaded = false;

		public Participant currentPlayer;
		/// <summary>
		/// Connected participants in the order the platform returned them; index 0 is treated as
		/// host by both the sender and the receiver of the item order.
		/// </summary>
		public List<Participant> playersList = new List<Participant>();
		/// <summary>
		/// Participant ids in the same order as playersList, so an id's index here is also its
		/// index in gameCtrl's playerNames and scoresList.
		/// </summary>
		public List<string> playersID = new List<string>();
		/// <summary>
		/// The last item-order message built: a 4-byte type header of 0, then one 4-byte index per
		/// item; the host keeps it so it can resend it to late peers.
		/// </summary>
		public List<byte> spSequence = new List<byte>();

		public GameObject matchStatusGroup;
		public GameObject GameCanvas;
		public GameObject sounds;
		public bool audioEnabled;
		public GameObject volumeBtn;

		#region unity methods

		/// <summary>
		/// Builds the UI and applies saved audio settings first, then sets up and activates the
		/// Play Games platform, so the Social calls below go through it.
		/// </summary>
		private void Start () {
				initialiseUI();
				gpgConfig ();
		}

		private void Awake () {
			
		}

		private void Update () {
			// The avatar texture can arrive some frames after sign-in, so this checks every frame
			// until it is there and then loads it once.
			if (logged && !loaded && Social.localUser.image != null) {
				loaded = true;
				gpgLoadpic ();
			}
		}
		#endregion

		#region sound methods

		/// <summary>
		/// Keys map to fixed positions in the AudioSource components on the sounds object: bg 0,
		/// click 1, plus 2, minus 3, chime 4, blast 5, bell 6; an unknown key does nothing.
		/// </summary>
		private void PlaySound (string s) {
			if (s == "bg") {
				// Background audio is started only if it is not already playing, so calling this
				// again does not restart the track.
				if (!sounds.GetComponents<AudioSource> ()[0].isPlaying) {
					sounds.GetComponents<AudioSource> ()[0].Play ();
				}

				// Setting the volume on every call also undoes StopSound("bg"), which only mutes
				// the track to zero.
				sounds.GetComponents<AudioSource> ()[0].volume = 0.25f;
			} else if (s == "click") {
				sounds.GetComponents<AudioSource> ()[1].Play ();
			} else if (s == "plus") {
				sounds.GetComponents<AudioSource> ()[2].Play ();
			} else if (s == "minus") {
				sounds.GetComponents<AudioSource> ()[3].Play ();
			} else if (s == "chime") {
				sounds.GetComponents<AudioSource> ()[4].Play ();
			} else if (s == "blast") {
				sounds.GetComponents<AudioSource> ()[5].Play ();
			} else if (s == "bell") {
				sounds.GetComponents<AudioSource> ()[6].Play ();
			}
		}

		private void StopSound (string s) {
			if (s == "bg") {
				// The background track is muted rather than stopped, so a later PlaySound("bg")
				// picks up where it was instead of starting over.
				sounds.GetComponents<AudioSource> ()[0].volume = 0f;
			} else if (s == "click") {
				sounds.GetComponents<AudioSource> ()[1].Stop ();
			} else if (s == "plus") {
				sounds.GetComponents<AudioSource> ()[2].Stop ();
			} else if (s == "minus") {
				sounds.GetComponents<AudioSource> ()[3].Stop ();
			} else if (s == "chime") {
				sounds.GetComponents<AudioSource> ()[4].Stop ();
			} else if (s == "blast") {
				sounds.GetComponents<AudioSource> ()[5].Stop ();
			} else if (s == "bell") {
				sounds.GetComponents<AudioSource> ()[6].Stop ();
			}
		}

		/// <summary>
		/// Flips the global AudioListener volume between 0 and 1. It mirrors the flag into gameCtrl
		/// and swaps the two icon children of the volume button: child 0 shows when audio is on and
		/// child 1 when it is off.
		/// </summary>
		public void toggleAudio () {
			PlaySound ("click");
			if (audioEnabled) {
				AudioListener.volume = 0f;
				audioEnabled = false;
				GameCanvas.GetComponent<gameCtrl> ().audioEnabled = false;
				volumeBtn.transform.GetChild (0).GetComponent<Image> ().enabled = false;
				volumeBtn.transform.GetChild (1).GetComponent<Image> ().enabled = true;
			} else {
				AudioListener.volume = 1f;
				audioEnabled = true;
				GameCanvas.GetComponent<gameCtrl> ().audioEnabled = true;
				volumeBtn.transform.GetChild (0).GetComponent<Image> ().enabled = true;
				volumeBtn.transform.GetChild (1).GetComponent<Image> ().enabled = false;
			}
			gameObject.GetComponent<Player> ().AddScore (0);
		}
		#endregion

		private void gpgConfig () {
			// Uses a default client configuration with no extra options added before Build.
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
			PlayGamesPlatform.InitializeInstance (config);
			PlayGamesPlatform.Activate ();
		}

		/// <summary>
		/// Puts the menu into its signed-out state: the sign-in label is hidden with its text
		/// preset to "Sign out", and the image is shown. It then shows only the home canvas and
		/// applies the saved audio setting from the loaded Player.
		/// </summary>
		private void initialiseUI () {
				
				GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
				GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
				GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
				
				GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().text = "Sign out";
				GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = false;

				GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = true;

				HideAllCanvas ();
				GameObject.Find ("homeUICanvas").GetComponent<Canvas> ().enabled = true;
				matchStatusControl (false);

				// The saved player data must be loaded before its audioEnabled value is read on
				// the next line.
				saveloadmanager.LoadPlayer(gameObject.GetComponent<Player>());
				audioEnabled = gameObject.GetComponent<Player>().audioEnabled;
				GameCanvas.GetComponent<gameCtrl>().audioEnabled = audioEnabled;
				if(audioEnabled){
					AudioListener.volume = 1f;
				}else{
					AudioListener.volume = 0f;
				}

				if(audioEnabled){
					volumeBtn.transform.GetChild(0).GetComponent<Image>().enabled = true;
					volumeBtn.transform.GetChild(1).GetComponent<Image>().enabled = false;
				}else{
					volumeBtn.transform.GetChild(0).GetComponent<Image>().enabled = false;
					volumeBtn.transform.GetChild(1).GetComponent<Image>().enabled = true;
				}
				
		}

		/// <summary>
		/// Returns to the home canvas; the room is left only when signed in, because leaving needs
		/// the signed-in platform.
		/// </summary>
		public void goToHome () {
				PlaySound ("click");
				HideAllCanvas ();
				GameObject.Find ("homeUICanvas").GetComponent<Canvas> ().enabled = true;
				if(logged) leaveRoom ();
		}

		/// <summary>
		/// Turns off the Canvas component of every screen, so callers then enable only the one they
		/// want.
		/// </summary>
		public void HideAllCanvas () {
				GameObject.Find ("homeUICanvas").GetComponent<Canvas> ().enabled = false;
				GameObject.Find ("multiplayerUICanvas").GetComponent<Canvas> ().enabled = false;
				GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = false;
				GameObject.Find ("SPscoreCanvas").GetComponent<Canvas> ().enabled = false;
				GameObject.Find ("MPscoreCanvas").GetComponent<Canvas> ().enabled = false;
				GameObject.Find ("ListAllCanvas").GetComponent<Canvas>().enabled = false;
				GameObject.Find ("connectingUI").GetComponent<Canvas>().enabled = false;
		}

		#region login methods
		/// <summary>
		/// Acts as a toggle. When signed out, it shows "logging in" and waits for the asynchronous
		/// Authenticate callback to set logged and the button look. When signed in, it signs out at
		/// once and clears loaded so the avatar reloads next time.
		/// </summary>
		public void gpgLoginLogout () {
			// With no network it plays the no-internet animation and returns before any UI or
			// sign-in state changes.
			if(!NetworkCheck()) return;
				GameObject.Find ("statusindicator").GetComponent<Text> ().text = string.Empty;

				if (!logged) {
						
					GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = true;
					GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().text = "logging in";

					GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = false;

						Social.localUser.Authenticate ((bool success) => {
								logged = success;
								if (success) {
									GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
										GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
										GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
										
										GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = true;
										GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().text = "Sign out";

									GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = false;

										GameObject.Find ("statusindicator").GetComponent<Text> ().text = string.Empty;
								} else {
										// On failure the menu buttons stay usable and the status
										// text shows the failure, so the user can try again.
										GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
										GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
										GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
										
										GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = false;
										GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = true;
										GameObject.Find ("statusindicator").GetComponent<Text> ().text = "SIGN IN FAILED";
								}

							});
				} else {
						// loaded is cleared together with logged, so Update will copy the avatar
						// again after the next sign-in.
						logged = false;
					loaded = false;
						PlayGamesPlatform.Instance.SignOut ();

					GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
						
						GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = false;
					GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = true;

				}
		}
		/// <summary>
		/// Same toggle as above, but after a successful sign-in it calls the named method of this
		/// component, so an action that needed sign-in runs again.
		/// </summary>
		public void gpgLoginLogout (string funToCall) {
			if(!NetworkCheck()) return;
			GameObject.Find ("statusindicator").GetComponent<Text> ().text = string.Empty;

			if (!logged) {

				GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = true;
				GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().text = "logging in";

				GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = false;

				Social.localUser.Authenticate ((bool success) => {
					logged = success;
					if (success) {
						GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
						
						GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = true;
						GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().text = "Sign out";

						GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = false;

						GameObject.Find ("statusindicator").GetComponent<Text> ().text = string.Empty;
						// Invoke looks the method up by name on this component after 0.1 s;
						// openLeaderBoard, for example, passes its own name and so reopens the
						// leaderboard once signed in.
						Invoke(funToCall,0.1f);
					} else {
						GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
						
						GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = false;
						GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = true;
						GameObject.Find ("statusindicator").GetComponent<Text> ().text = "SIGN IN FAILED";
					}

				});
			} else {
				logged = false;
				loaded = false;
				PlayGamesPlatform.Instance.SignOut ();

				GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
				GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
				GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
				
				GameObject.Find ("signInBtn").transform.GetChild (0).GetComponent<Text> ().enabled = false;
				GameObject.Find ("signInBtn").GetComponent<Image> ().enabled = true;

			}
		}
		#endregion

		#region leaderboards
		/// <summary>
		/// Sends the score only when signed in; the result callback is empty, so a failed report is
		/// ignored.
		/// </summary>
		public void updateHighScore (int s) {
				if (logged) {
						PlayGamesPlatform.Instance.ReportScore (s, "YOUR_LEADERBOARD_ID", (bool success) => {
						});
				}
		}

		public void openLeaderBoard () {
			if(!NetworkCheck()) return;
				if (!logged) {
						// Signs in first and returns; the sign-in overload calls this method again
						// by name once it succeeds.
						gpgLoginLogout ("openLeaderBoard");
						return;
				}
				PlaySound ("click");
				PlayGamesPlatform.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
		}
		#endregion

		public void openFacebookPage () {
				PlaySound ("click");
				Application.OpenURL ("https://www.facebook.com/example-games-page/");
		}

		#region profile pic
		/// <summary>
		/// Wraps the whole local-user texture in a sprite with its pivot at the bottom-left corner
		/// and puts it on the player avatar image.
		/// </summary>
		private void gpgLoadpic () {
				if (logged&&loaded) {
						GameObject.Find ("playeravatar").GetComponent<Image> ().sprite = Sprite.Create (Social.localUser.image, new Rect (0, 0, Social.localUser.image.width, Social.localUser.image.height), new Vector2 (0, 0));
				}
		}
		#endregion

		#region multiplayer
		/// <summary>
		/// Shows or hides the match status group through its CanvasGroup alpha and interactable
		/// flag; the object stays active either way.
		/// </summary>
		public void matchStatusControl (bool b) {
				if (b) {
						matchStatusGroup.GetComponent<CanvasGroup> ().alpha = 1f;
						matchStatusGroup.GetComponent<CanvasGroup> ().interactable = true;
				} else {
						matchStatusGroup.GetComponent<CanvasGroup> ().alpha = 0f;
						matchStatusGroup.GetComponent<CanvasGroup> ().interactable = false;
				}
		}

		/// <summary>
		/// Leaves any connected room first, then makes sure the user is signed in before it asks
		/// for a quick match.
		/// </summary>
		public void startQuickGame () {
			if(!NetworkCheck()) return;
				if (MatchConnected ()) {
						leaveRoom ();
				}

				if (!logged) {
						gpgLoginLogout ("startQuickGame");
						return;
				}
				PlaySound ("click");
				// Asks for 1 to 7 automatched opponents with variant 0, so rooms hold 2 to 8
				// players; room events then come back to the listener methods below.
				PlayGamesPlatform.Instance.RealTime.CreateQuickGame (1, 7, 0, this);
				GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = false;
				GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = false;
				GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = false;
				matchStatusControl (true);
		}

		/// <summary>
		/// Same checks as the quick game, but opponents are picked on the platform's invitation
		/// screen, with the same 1 to 7 opponent range.
		/// </summary>
		public void startWithInviScreen () {
			if(!NetworkCheck()) return;
				if (MatchConnected ()) {
						leaveRoom ();
				}

				if (!logged) {
						gpgLoginLogout ("startWithInviScreen");
						return;
				}
				PlaySound ("click");
				PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen (1, 7, 0, this);
		}

		/// <summary>
		/// Accepts an invitation from the platform inbox; the room that results reports back
		/// through the same listener methods.
		/// </summary>
		public void openInbox () {
			if(!NetworkCheck()) return;
				if (MatchConnected ()) {
						leaveRoom ();
				}

				if (!logged) {
						gpgLoginLogout ("openInbox");
						return;
				}
				PlaySound ("click");
				PlayGamesPlatform.Instance.RealTime.AcceptFromInbox (this);
		}

		/// <summary>
		/// Builds a random order of all item indices by picking from a shrinking pool. For example,
		/// with 3 items the pool is [0,1,2]; picks of 2, then 0, then 1 give 16 bytes: header 0,
		/// then 2, 0, 1, each as 4 bytes.
		/// </summary>
		private void generateSequence () {
			int totalItems = GameCanvas.GetComponent<gameCtrl>().spFly.Length;
			List<int> numList = new List<int> ();
			for (int i = 0; i < totalItems; i++) {
					numList.Add (i);
			}
			spSequence.Clear();
			// Type 0 in the first 4 bytes marks this message as an item order; receivers tell it
			// apart from score messages (type 1) this way.
			spSequence.AddRange (BitConverter.GetBytes(0));

			// Each pick is removed from the pool, so every index appears exactly once.
			while(numList.Count != 0){
				int index = UnityEngine.Random.Range(0, numList.Count);
				spSequence.AddRange (BitConverter.GetBytes (numList [index]));
				numList.RemoveAt(index);
			}
		}

		/// <summary>
		/// Stops pending Invoke calls first, which cancels a running countdown and any pending call
		/// queued after sign-in.
		/// </summary>
		public void leaveRoom () {
				CancelInvoke ();
				PlaySound ("click");
						if (logged) {
								PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
						}
						GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
						matchStatusControl (false);
				
		}

		/// <summary>
		/// The platform calls this during room setup, so the waiting-room UI request and the button
		/// lock can happen several times for one room.
		/// </summary>
		public void OnRoomSetupProgress (float percent) {
				PlayGamesPlatform.Instance.RealTime.ShowWaitingRoomUI ();
				GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = false;
				GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = false;
				GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = false;
				matchStatusControl (true);
		}

		/// <summary>
		/// Shows the waiting text, then starts the once-a-second countdown that ends in
		/// startMmatch.
		/// </summary>
		private void startWaitingCounter () {
				// connectingUI
			GameObject.Find("connectingUI").transform.GetChild(1).GetComponent<Text>().text = "WAITING FOR PLAYERS";
			startCountDown();
				 
		}

		/// <summary>
		/// Keeps its state in the countdown label, so the text must be empty or a number. Empty
		/// becomes "10", and each call after that lowers it by one a second later. At "0" the match
		/// starts and the label is cleared, ready for the next run.
		/// </summary>
		private void startCountDown () {
				string t = GameObject.Find("connectingUI").transform.GetChild(2).GetComponent<Text>().text;
				if (t == string.Empty) {
						t = "10";
						Invoke ("startCountDown", 1f);
						GameObject.Find("connectingUI").transform.GetChild(2).GetComponent<Text>().text = t;
				} else if (t != "0") {
						// Convert.ToInt32 reads the shown digits; for example "7" becomes "6", and
						// the method schedules itself again one second later.
						t = (Convert.ToInt32 (t) - 1).ToString ();
						Invoke ("startCountDown", 1f);
						GameObject.Find("connectingUI").transform.GetChild(2).GetComponent<Text>().text = t;
				} else if (t == "0") {
						startMmatch ();
						GameObject.Find("connectingUI").transform.GetChild(2).GetComponent<Text>().text = string.Empty;
				}
		}

		/// <summary>
		/// Starts a match from whoever is connected when the countdown ends, using the same steps
		/// as a successful OnRoomConnected.
		/// </summary>
		private void startMmatch () {
			
				GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = false;
				GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = false;
				GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = false;
				matchStatusControl (false);
				currentPlayer = PlayGamesPlatform.Instance.RealTime.GetSelf();
				playersList = new List<Participant>(PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants ());			
				playersID.Clear ();
				GameCanvas.GetComponent<gameCtrl>().playerNames.Clear();
				for (int i = 0; i < playersList.Count; i++) {
						playersID.Add (playersList [i].ParticipantId);
						if (currentPlayer.ParticipantId == playersList[i].ParticipantId) {
								GameCanvas.GetComponent<gameCtrl>().playerNames.Add ("YOU");
						} else {
								GameCanvas.GetComponent<gameCtrl>().playerNames.Add (playersList [i].DisplayName);
						}
				}

				// The local player's index is found through playersID, so it matches the order of
				// playerNames and scoresList.
				GameCanvas.GetComponent<gameCtrl>().currentPlayerIndex = playersID.IndexOf (currentPlayer.ParticipantId);
				GameCanvas.GetComponent<gameCtrl>().totalPlayers = playersList.Count;
				// Only the participant at index 0 builds and sends the item order; the others wait
				// for it in OnRealTimeMessageReceived.
				if (playersList [0].ParticipantId == currentPlayer.ParticipantId) {
							
						generateSequence ();

						byte[] b = spSequence.ToArray ();
						PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, b);

						// The header is 0 as written by generateSequence, so the host decodes its
						// own copy and starts the game directly.
						if (BitConverter.ToInt32(b,0) == 0) {
								// this is sp sequence array
								List<int> tmpsp = new List<int> ();
								// Reads each 4-byte index after the header; for a 16-byte array it
								// reads the values at offsets 4, 8 and 12.
								for (int i = 4; i < b.Length-1; i+=4) {
										tmpsp.Add (BitConverter.ToInt32 (b, i));
								}
								HideAllCanvas ();
								GameCanvas.GetComponent<gameCtrl> ().spItems = tmpsp;
								GameCanvas.GetComponent<gameCtrl> ().startMultiplayerGame ();
						}
				}

		}

		/// <summary>
		/// On success it records self and the connected participants and fills the parallel id and
		/// name lists. Index 0 then sends the item order and starts; the other peers wait for that
		/// message. On failure it only unlocks the menu.
		/// </summary>
		public void OnRoomConnected (bool success) {
				if (success) {
						GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = false;
						GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = false;
						GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = false;
						matchStatusControl (false);
					currentPlayer = PlayGamesPlatform.Instance.RealTime.GetSelf();
					playersList = new List<Participant>(PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants ());			
					playersID.Clear ();
					GameCanvas.GetComponent<gameCtrl>().playerNames.Clear();
					for (int i = 0; i < playersList.Count; i++) {
						playersID.Add (playersList [i].ParticipantId);
						if (currentPlayer.ParticipantId == playersList[i].ParticipantId) {
							GameCanvas.GetComponent<gameCtrl>().playerNames.Add ("YOU");
						} else {
							GameCanvas.GetComponent<gameCtrl>().playerNames.Add (playersList [i].DisplayName);
						}	
					}

					GameCanvas.GetComponent<gameCtrl>().currentPlayerIndex = playersID.IndexOf (currentPlayer.ParticipantId);
					GameCanvas.GetComponent<gameCtrl>().totalPlayers = playersList.Count;
					// The host test compares participant ids; the receiver check in
					// OnRealTimeMessageReceived uses the same index 0 entry.
					if (playersList [0].ParticipantId == currentPlayer.ParticipantId) {
							
							generateSequence ();

							byte[] b = spSequence.ToArray ();
							PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, b);

							if (BitConverter.ToInt32(b,0) == 0) {
									// this is sp sequence array
									List<int> tmpsp = new List<int> ();
									for (int i = 4; i < b.Length-1; i+=4) {
											tmpsp.Add (BitConverter.ToInt32 (b, i));
									}
									HideAllCanvas ();
									GameCanvas.GetComponent<gameCtrl> ().spItems = tmpsp;
									GameCanvas.GetComponent<gameCtrl> ().startMultiplayerGame ();
							}
					}
				} else {
						// After a failed connection the menu is unlocked and the status group
						// hidden, so a new match can be requested.
						GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
						GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
						matchStatusControl (false);
				}
		}


		public void OnLeftRoom () {
				// Cancels the countdown and pending calls, so a match cannot start from a room
				// that has already been left.
				CancelInvoke ();
				GameObject.Find ("createMatchBtn").GetComponent<Button> ().interactable = true;
				GameObject.Find ("inviteFriendsBtn").GetComponent<Button> ().interactable = true;
				GameObject.Find ("invitationsBtn").GetComponent<Button> ().interactable = true;
				matchStatusControl (false);
		}

		public void OnParticipantLeft (Participant participant) {
		}



		/// <summary>
		/// The host sends the stored sequence to each id in the array, so late-joining peers get
		/// the same order. Only the host sends it. Peers that connect while the room is set up,
		/// before any match has set up playersList, get the order from OnRoomConnected instead.
		/// </summary>
		public void OnPeersConnected (string[] participantIds) {
				// playersList only gains entries where currentPlayer is also assigned, so the
				// count check also keeps the host test from reading currentPlayer before it is
				// set.
				if (playersList.Count > 0 && playersList [0].ParticipantId == currentPlayer.ParticipantId) {
						byte[] b = spSequence.ToArray ();
						for (int i = 0; i < participantIds.Length; i++) {
								PlayGamesPlatform.Instance.RealTime.SendMessage (true, participantIds [i], b);
						}
				}
		}

		public void OnPeersDisconnected (string[] participantIds) {
		}

		/// <summary>
		/// Handles only reliable messages with at least a 4-byte type header. Type 0 carries the
		/// item order and type 1 carries one score; any other type is ignored.
		/// </summary>
		public void OnRealTimeMessageReceived (bool isReliable, string senderId, byte[] data) {
				if (isReliable) {
						if (data == null || data.Length < 4) {
								return;
						}
						int msgType = BitConverter.ToInt32 (data, 0);
						// The order is accepted only from the peer at index 0 of this client's
						// participant list, so another sender cannot replace it.
						if (msgType == 0 && playersList.Count > 0 && senderId == playersList [0].ParticipantId) {
								// this is sp sequence array
								int totalItems = GameCanvas.GetComponent<gameCtrl>().spFly.Length;
								List<int> tmpsp = new List<int> ();
								// Reads whole 4-byte values only; trailing bytes shorter than 4
								// are ignored.
								for (int i = 4; i + 4 <= data.Length; i+=4) {
										int item = BitConverter.ToInt32 (data, i);
										// One index outside the item range drops the whole
										// message, so a partial order never reaches gameCtrl.
										if (item < 0 || item >= totalItems) {
												return;
										}
										tmpsp.Add (item);
								}
								// Cancels this peer's own countdown, so startMmatch does not run
								// as well once the host's order has arrived.
								CancelInvoke ();
								HideAllCanvas ();
								GameCanvas.GetComponent<gameCtrl>().spItems = tmpsp;
								GameCanvas.GetComponent<gameCtrl>().startMultiplayerGame ();
						}
						// Score messages need 8 bytes: the type, then the score.
						if (msgType == 1 && data.Length >= 8) {
								// Scores from ids that are not in playersID are dropped; for a
								// known id, the index points into the scoresList slot kept in the
								// same order.
								int senderIndex = playersID.IndexOf (senderId);
								if (senderIndex < 0) {
										return;
								}
								int s = BitConverter.ToInt32(data,4);
								GameCanvas.GetComponent<gameCtrl> ().scoresList [senderIndex] = s;
								GameCanvas.GetComponent<gameCtrl> ().updateScoresInUI ();
						}
				}
		}

		/// <summary>
		/// Builds an 8-byte message, type 1 then the score. It records the score locally under this
		/// player's index and sends it to the others. It needs playersID and currentPlayer to have
		/// been filled by a match start.
		/// </summary>
		public void sendScore (int s) {
				List<byte> byteScore = new List<byte> ();
				byteScore.AddRange (BitConverter.GetBytes (1));
				byteScore.AddRange (BitConverter.GetBytes (s));
				byte[] b = byteScore.ToArray ();
				GameCanvas.GetComponent<gameCtrl> ().scoresList [playersID.IndexOf (currentPlayer.ParticipantId)] = s;
				PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, b);
				GameCanvas.GetComponent<gameCtrl> ().updateScoresInUI ();
		}

		/// <summary>
		/// Returns false when signed out without asking the platform, so the callers that leave a
		/// room first skip that step before sign-in.
		/// </summary>
		public bool MatchConnected () {
				if (logged) {
						return PlayGamesPlatform.Instance.RealTime.IsRoomConnected ();
				}
				return false;
		}
		#endregion

		/// <summary>
		/// A false result has already played the no-internet animation, so callers only need to
		/// return.
		/// </summary>
		public bool NetworkCheck () {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				GameObject.Find ("noInternetBox").GetComponent<Animation> ().Play ();
				return false;
			}
			else
				return true;
		}
}
