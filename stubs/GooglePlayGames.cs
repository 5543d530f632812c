// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi and
// GooglePlayGames.BasicApi.Multiplayer). No sign-in service and no game server are reached: the
// device's account, the leaderboard and the room live in memory, and the start plays the server's
// and the other players' part through the room's peerJoins, connect, fail and receive.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build () {
				return new PlayGamesClientConfiguration ();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer {
	public interface RealTimeMultiplayerListener {
		void OnRoomSetupProgress (float percent);
		void OnRoomConnected (bool success);
		void OnLeftRoom ();
		void OnParticipantLeft (Participant participant);
		void OnPeersConnected (string[] participantIds);
		void OnPeersDisconnected (string[] participantIds);
		void OnRealTimeMessageReceived (bool isReliable, string senderId, byte[] data);
	}

	public class Participant {
		public string ParticipantId { get; private set; }
		public string DisplayName { get; private set; }

		public Participant (string id, string name) {
			ParticipantId = id;
			DisplayName = name;
		}
	}

	/// <summary>
	/// One real-time room at a time, seen from this device.
	/// </summary>
	public class RealTimeClient {
		RealTimeMultiplayerListener listener;
		bool connected;
		List<Participant> peers = new List<Participant> ();

		void open (RealTimeMultiplayerListener l, string what) {
			listener = l;
			Console.WriteLine ("Play Games: " + what);
		}

		public void CreateQuickGame (uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) {
			open (l, "quick game with " + minOpponents + " to " + maxOpponents + " opponents");
		}

		public void CreateWithInvitationScreen (uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) {
			open (l, "invitation screen for " + minOpponents + " to " + maxOpponents + " opponents");
		}

		public void AcceptFromInbox (RealTimeMultiplayerListener l) {
			open (l, "invitation inbox");
		}

		public void ShowWaitingRoomUI () {
			Console.WriteLine ("Play Games: waiting room");
		}

		public Participant GetSelf () {
			return new Participant (PlayGamesPlatform.account, PlayGamesPlatform.account);
		}

		/// <summary>
		/// This device and the joined peers, sorted by id: the order that every device agrees on.
		/// </summary>
		public List<Participant> GetConnectedParticipants () {
			return peers.Append (GetSelf ()).OrderBy (p => p.ParticipantId, StringComparer.Ordinal).ToList ();
		}

		public void SendMessageToAll (bool reliable, byte[] data) {
			send ("all", data);
		}

		public void SendMessage (bool reliable, string participantId, byte[] data) {
			send (participantId, data);
		}

		void send (string to, byte[] data) {
			IEnumerable<int> ints = Enumerable.Range (0, data.Length / 4).Select (i => BitConverter.ToInt32 (data, i * 4));
			Console.WriteLine ("Play Games: to " + to + ": " + string.Join (" ", ints));
		}

		public bool IsRoomConnected () {
			return connected;
		}

		public void LeaveRoom () {
			RealTimeMultiplayerListener l = listener;
			close ();
			if (l != null) {
				Console.WriteLine ("Play Games: left the room");
				l.OnLeftRoom ();
			}
		}

		void close () {
			listener = null;
			connected = false;
			peers.Clear ();
		}

		/// <summary>
		/// A player joins the room; while the room is open, set up or connected, the room tells of
		/// the new peer.
		/// </summary>
		public void peerJoins (string id, string name) {
			peers.Add (new Participant (id, name));
			if (listener != null) {
				listener.OnPeersConnected (new string[] { id });
			}
		}

		/// <summary>
		/// The room that this device opened is set up and connects.
		/// </summary>
		public void connect () {
			if (listener == null) {
				Console.WriteLine ("Play Games: no room is open");
				return;
			}
			connected = true;
			listener.OnRoomSetupProgress (100f);
			listener.OnRoomConnected (true);
		}

		public void fail () {
			RealTimeMultiplayerListener l = listener;
			close ();
			if (l != null) {
				l.OnRoomConnected (false);
			}
		}

		/// <summary>
		/// A reliable message arrives from a peer.
		/// </summary>
		public void receive (string senderId, byte[] data) {
			if (listener != null) {
				listener.OnRealTimeMessageReceived (true, senderId, data);
			}
		}
	}
}

namespace GooglePlayGames {
	public class PlayGamesLocalUser : ILocalUser {
		public Texture2D image { get; private set; }

		/// <summary>
		/// Succeeds when the device has an account; the signed-in user gets a blank avatar.
		/// </summary>
		public void Authenticate (Action<bool> callback) {
			image = null;
			if (PlayGamesPlatform.account != null) {
				image = new Texture2D (96, 96);
				image.name = "avatar of " + PlayGamesPlatform.account;
			}
			callback (image != null);
		}

		internal void signOut () {
			image = null;
		}
	}

	public class PlayGamesPlatform {
		/// <summary>
		/// The Play Games account on this device: none by default, the start sets it.
		/// </summary>
		public static string account;
		static Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>> ();
		PlayGamesLocalUser user = new PlayGamesLocalUser ();
		public RealTimeClient RealTime { get; private set; } = new RealTimeClient ();
		public static PlayGamesPlatform Instance { get; private set; }

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) {
			Instance = new PlayGamesPlatform ();
		}

		/// <summary>
		/// Makes Play Games the social platform, so Social.localUser is its user.
		/// </summary>
		public static PlayGamesPlatform Activate () {
			Social.localUser = Instance.user;
			return Instance;
		}

		public void SignOut () {
			user.signOut ();
		}

		/// <summary>
		/// Keeps the best score of each account on each board.
		/// </summary>
		public void ReportScore (long score, string board, Action<bool> callback) {
			if (user.image == null) {
				callback (false);
				return;
			}
			if (!boards.ContainsKey (board)) {
				boards [board] = new Dictionary<string, long> ();
			}
			long best;
			boards [board].TryGetValue (account, out best);
			boards [board] [account] = Math.Max (best, score);
			callback (true);
		}

		public void ShowLeaderboardUI (string board) {
			Dictionary<string, long> scores;
			boards.TryGetValue (board, out scores);
			Console.WriteLine ("Play Games: leaderboard " + board + ": " + string.Join (", ", (scores ?? new Dictionary<string, long> ()).OrderByDescending (s => s.Value).Select (s => s.Key + " " + s.Value)));
		}

		internal static void reset () {
			account = null;
			boards.Clear ();
			Instance = null;
		}
	}
}
