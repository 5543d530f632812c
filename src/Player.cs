/*
 * Records a new best score and saves when the score rises or is zero; every call then passes
 * highscore to this object's GPGSmanager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour {
	public int highscore;
	public bool audioEnabled = true;

	public void AddScore(int score)
	{

		// Zero forces a save without changing highscore: with highscore 50, a score of 0 saves and
		// keeps 50.
		if (score > highscore || score == 0)
		{
			if (score != 0)
			{
				highscore = score;
			}

			audioEnabled = GameObject.Find("GPGSCarrier").GetComponent<GPGSmanager>().audioEnabled;
			saveloadmanager.SavePlayer(this);

		}
		
		gameObject.GetComponent<GPGSmanager>().updateHighScore(highscore);
	}
}
