using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player's best score and sound setting in a plain text file in
/// Application.persistentDataPath: the score on the first line, the setting on the second.
/// </summary>
public static class saveloadmanager {

	static string savePath () {
		return Path.Combine (Application.persistentDataPath, "player.sav");
	}

	public static void SavePlayer (Player player) {
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllLines (savePath (), new string[] { player.highscore.ToString (), player.audioEnabled.ToString () });
	}

	/// <summary>
	/// With no file yet, the player keeps its defaults.
	/// </summary>
	public static void LoadPlayer (Player player) {
		if (!File.Exists (savePath ())) {
			return;
		}
		string[] lines = File.ReadAllLines (savePath ());
		player.highscore = int.Parse (lines [0]);
		player.audioEnabled = bool.Parse (lines [1]);
	}
}
