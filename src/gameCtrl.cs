/*
 * Runs a tap-timing game in which images from spAssets appear one after another in a fixed cycle.
 * The player must keep a finger down for images whose spFly flag is false, and briefly lift it for
 * images whose flag is true. Button handlers such as playbtnDown, tutorialbtnDown and
 * startMultiplayerGame reset shared state (timers, flags, the spItems queues, score) and switch
 * canvases. Update then routes each frame to normalUpdate, multiplayerUpdate or tutorialUpdate
 * according to tutorialOn and isMultiPlayer. A round ends through showScoresUI and showScoresUI2,
 * which report the score and show the result canvas. Most UI work goes through GameObject.Find by
 * name, so the scene must contain those named objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class gameCtrl : MonoBehaviour  {
	//instatiable variables
	public bool[] spFly;
	/// <summary>
	/// Queue of sprite indices still to be shown; index 0 is the next image.
	/// </summary>
	public List<int> spItems;
	/// <summary>
	/// Fly images already shown in the current single-player pass, inserted at random positions and
	/// drawn back into spItems when the queue empties.
	/// </summary>
	public List<int> spItems2;
	/// <summary>
	/// Non-fly counterpart of spItems2.
	/// </summary>
	public List<int> spItems3;
	/// <summary>
	/// Maximum length of a same-kind run when spItems is rebuilt; drawn once per rebuild.
	/// </summary>
	public int repeater;
	public bool repeat;
	//stuff set from unity editor
	public int tutStep;
	/// <summary>
	/// Scale factors applied on top of iniSpriteSize, one per sprite.
	/// </summary>
	public List<float> spSizes;
	/// <summary>
	/// Offsets from screen centre in units of Screen.width/220, so a layout keeps its proportions
	/// across screen widths.
	/// </summary>
	public List<Vector2> spPos;
	/// <summary>
	/// Point value per sprite; values of 10 or more also switch on the particle reward or blast
	/// effects.
	/// </summary>
	public List<int> spScores;
	public List<Sprite> spAssets;
	public int totalSprites;
	/// <summary>
	/// Position inside the current show-plus-gap cycle. It wraps to exactly 0 when it passes
	/// timeGap + timePerImg, and that exact 0 is what triggers loading the next image.
	/// </summary>
	float timeElapsed;//changeable
	/// <summary>
	/// Seconds of touch during the current image. The values 20 and -20 act as markers that force
	/// the end-of-image check to fail: 20 for fly images, -20 for non-fly images.
	/// </summary>
	public float touchElapsed;
	/// <summary>
	/// True while the image cycle runs; false before the hold-to-start gesture and after a round
	/// ends.
	/// </summary>
	bool gameOn;//changeable
	/// <summary>
	/// True while waiting for the player to hold for half a second before a round starts.
	/// </summary>
	bool touchOn;
	int score;//changeable
	/// <summary>
	/// spFly value of the image on screen, cached when it is loaded.
	/// </summary>
	bool currentFly;//changeable
	/// <summary>
	/// Phase marker. 1 means the last frame was in the showing phase, so the next gap frame scores
	/// the image once and sets 2; 3 is set when the screen is touched during the gap.
	/// </summary>
	int stageTrack;
	public bool isMultiPlayer;//changeable
	/// <summary>
	/// Seconds each image stays in the showing phase.
	/// </summary>
	public float timePerImg;
	/// <summary>
	/// Length of the gap phase that follows the showing phase.
	/// </summary>
	public float timeGap;
	public GPGSmanager gpgsScript;
	/// <summary>
	/// Whether the screen was touched on the previous showing-phase frame; used to detect a fresh
	/// press or a release.
	/// </summary>
	bool touchState;
	bool tutorialOn;//changeable
	/// <summary>
	/// Set when results are shown so idle frames keep the image blank.
	/// </summary>
	bool hideImg;
	/// <summary>
	/// Freezes the image cycle while a reward or blast plays; cleared two seconds later by offHold.
	/// </summary>
	bool holdImg;
	/*MULTIPLAYER VARIABLES*/
	public int currentPlayerIndex;//track current player
	/// <summary>
	/// Index into spAssets of the image on screen, set when normal and multiplayer modes load an
	/// image.
	/// </summary>
	public int currentImageIndex;
	public List<string> playerNames = new List<string>();
	/// <summary>
	/// Per-player score, where -1000 means no score yet (shown as Waiting).
	/// </summary>
	public List<int> scoresList = new List<int>();
	public int totalPlayers;
	/***********/
	public GameObject sounds;
	public bool audioEnabled;

	/// <summary>
	/// Seconds the screen has been held while waiting to start; reset whenever the finger lifts.
	/// </summary>
	float pressed;
	public GameObject tutNextBtn;
	public Transform contentList1;
	public Transform contentList2;
	public GameObject spFAB;
	/// <summary>
	/// Three sprites shown in order by blastFrame2, blastFrame3 and blastFrame4.
	/// </summary>
	public List<Sprite> blastAssets;
	void Start()
	{
		// Keeps the device screen awake during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		adTime = 0f;
		iniVars ();
		hideImg = false;
		holdImg = false;
		tutStep = 0;
		// Records the holder's unscaled size before anything multiplies it, since every later
		// resize starts again from iniSpriteSize.
		iniSpriteSize = GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta;
		iniContentLists ();
	}
	/// <summary>
	/// Shows sprite 0 at the exact screen centre with its scale, ignoring spPos, and puts currentSP
	/// in the score text. prevSp, nextSp and updateSp then step through or reapply the other
	/// sprites.
	/// </summary>
	public void iniSp()
	{
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [0];
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 ((Screen.width/2f), (Screen.height/2f), 0f);
		// Size is reset before scaling because sizeDelta *= would otherwise compound across calls.
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[0];
		GameObject.Find ("score").GetComponent<Text> ().text = currentSP.ToString();
	}
	/// <summary>
	/// Steps currentSP back by one, clamped at 0, and redraws that sprite with its spPos offset and
	/// spSizes scale.
	/// </summary>
	public void prevSp()
	{
		currentSP--;
		if (currentSP < 0)
			currentSP = 0;
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [currentSP];
		// Example: on a 1080-pixel-wide screen posUnit is about 4.91, so an spPos of (10, -20)
		// places the sprite about 49 pixels right of and 98 pixels below centre.
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[currentSP].x*posUnit), ((float)Screen.height/2)+(spPos[currentSP].y*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[currentSP];
		GameObject.Find ("score").GetComponent<Text> ().text = currentSP.ToString();
	}
	/// <summary>
	/// Steps forward, clamped at spAssets.Count - 1; calling it on the last sprite just redraws it.
	/// </summary>
	public void nextSp()
	{
		currentSP++;
		if (currentSP > spAssets.Count-1)
			currentSP = spAssets.Count - 1;
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [currentSP];
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[currentSP].x*posUnit), ((float)Screen.height/2)+(spPos[currentSP].y*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[currentSP];
		GameObject.Find ("score").GetComponent<Text> ().text = currentSP.ToString();
	}
	/// <summary>
	/// Reapplies position and size for currentSP without changing sprite or colour, so edited spPos
	/// or spSizes values take effect.
	/// </summary>
	public void updateSp()
	{
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos [currentSP].x * posUnit), ((float)Screen.height/2)+(spPos [currentSP].y * posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[currentSP];
	}
	/// <summary>
	/// Creates one spFAB copy per sprite and sorts it into contentList1 when its spFly flag is set,
	/// else into contentList2. spFly needs at least as many entries as spAssets.
	/// </summary>
	void iniContentLists()
	{
		for (int x = 0; x < spAssets.Count; x++) {
			GameObject instFAB = Instantiate(spFAB);
			instFAB.GetComponent<Image>().sprite = spAssets[x];
			if (spFly [x])
				instFAB.transform.SetParent (contentList1);
			else
				instFAB.transform.SetParent (contentList2);
		}
	}
	/// <summary>
	/// Maps a sound name to an AudioSource by its position on the sounds object; unknown names do
	/// nothing.
	/// </summary>
	void PlaySound(string s)
	{
		if (s == "bg")
		{
			// The background track is not restarted if it is already playing, only brought back to
			// volume 0.25, so it continues from where it was.
			if (!sounds.GetComponents<AudioSource> () [0].isPlaying)
					sounds.GetComponents<AudioSource> () [0].Play ();
			sounds.GetComponents<AudioSource> () [0].volume = 0.25f;
		}
		else if (s == "click")
			sounds.GetComponents<AudioSource> ()[1].Play ();
		else if (s == "plus")
			sounds.GetComponents<AudioSource> ()[2].Play ();
		else if (s == "minus")
			sounds.GetComponents<AudioSource> ()[3].Play ();
		else if (s == "chime")
			sounds.GetComponents<AudioSource> ()[4].Play ();
		else if (s == "blast")
			sounds.GetComponents<AudioSource> ()[5].Play ();
		else if (s == "bell")
			sounds.GetComponents<AudioSource> ()[6].Play ();
		else if (s == "highScore")
			sounds.GetComponents<AudioSource> ()[7].Play ();
	}
	/// <summary>
	/// Stops the named clip. The background track is muted by volume instead of stopped, which lets
	/// PlaySound("bg") resume it mid-track.
	/// </summary>
	void StopSound(string s)
	{
		if (s == "bg")
			sounds.GetComponents<AudioSource> ()[0].volume =  0f;
		else if (s == "click")
			sounds.GetComponents<AudioSource> ()[1].Stop ();
		else if (s == "plus")
			sounds.GetComponents<AudioSource> ()[2].Stop ();
		else if (s == "minus")
			sounds.GetComponents<AudioSource> ()[3].Stop ();
		else if (s == "chime")
			sounds.GetComponents<AudioSource> ()[4].Stop ();
		else if (s == "blast")
			sounds.GetComponents<AudioSource> ()[5].Stop ();
		else if (s == "bell")
			sounds.GetComponents<AudioSource> ()[6].Stop ();
	}
	/// <summary>
	/// Resets a single-player round: clears timers, score and indicator texts, and fills spItems
	/// with every sprite index 0..spFly.Length-1 in random order.
	/// </summary>
	void iniVars()
	{
		tutNextBtn.SetActive (false);
		pressed = 0f;
		blastState = 0;
		gameOn = false;
		touchOn = false;
		touchElapsed = 0;
		touchState = false;
		// Starting at 80% of the gap means the first image appears after only the last fifth of a
		// gap once the round begins.
		timeElapsed = timePerImg+(timeGap*0.8f);
		stageTrack = 2;
		score = 0;
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		GameObject.Find ("spAssetHolder").transform.localScale = new Vector3 (1,1,1);
		GameObject.Find ("score").GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
		GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
		totalSprites = spFly.Length;
		spItems.Clear ();
		spItems2.Clear ();
		spItems3.Clear ();
		for (int x = 0; x < totalSprites; x++)
			spItems.Add (x);
		List<int> tempList = new List<int>();
		// Draws indices without replacement; Random.Range with int bounds excludes the upper
		// bound, so randNum is always a valid index. Example: from [0,1,2], drawing 1 then 0 then
		// 2 gives [1,0,2].
		while (spItems.Count != 0) 
		{
			int randNum = Random.Range(0,spItems.Count);
			tempList.Add(spItems[randNum]);
			spItems.RemoveAt(randNum);
		}
		spItems = tempList;
	}
	/// <summary>
	/// Seconds of single-player play since the last interstitial; only normalUpdate adds to it.
	/// </summary>
	public float adTime;
	/// <summary>
	/// Each frame applies the blast shake first and then runs one game mode, with the tutorial
	/// taking precedence over multiplayer.
	/// </summary>
	void Update()
	{
		// While a blast plays, the holder is pinned each frame to the position of the current
		// blast frame (chosen by blastState) plus a random jitter of up to 2 units per axis. This
		// makes it shake and overrides any other movement.
		if (is_blastPlaying) {
			float posUnit = Screen.width/220f;
			if (blastState == 0)
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[56].x*posUnit), ((float)Screen.height/2)+(spPos[56].y*posUnit), 0f);
			else if (blastState == 1)
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+((spPos[56].x+0.28f)*posUnit), ((float)Screen.height/2)+((spPos[56].y+20.6f)*posUnit), 0f);
			else if (blastState == 2)
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().position = new Vector3 (((float)Screen.width/2)+((spPos[56].x+0.28f)*posUnit), ((float)Screen.height/2)+((spPos[56].y-1f)*posUnit), 0f);
			else if (blastState == 3)
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().position = new Vector3 (((float)Screen.width/2)+((spPos[56].x+0.28f)*posUnit), ((float)Screen.height/2)+((spPos[56].y-1f)*posUnit), 0f);
			RectTransform spAssetHolder = GameObject.Find ("spAssetHolder").GetComponent<RectTransform>();
			spAssetHolder.position = spAssetHolder.position + new Vector3 (Random.Range(-2f,2f)*posUnit, Random.Range(-2f,2f)*posUnit, 0f);
		}

		if (tutorialOn) {
			tutorialUpdate ();
		} else if (isMultiPlayer) {
			multiplayerUpdate ();
		} else {
			normalUpdate ();
			// Escape returns home only in single player.
			if (Input.GetKeyDown (KeyCode.Escape))
				backbtnDown ();
		}
	}
	/// <summary>
	/// Invoked two seconds after holdImg is set; resumes the image cycle.
	/// </summary>
	void offHold()
	{
		holdImg = false;
	}
	/// <summary>
	/// Single-player frame logic, where one mistake ends the round. Each cycle has a showing phase
	/// (timeElapsed up to timePerImg) in which touches are tracked, then a gap in which the image
	/// is scored once and hidden. When spItems runs out it is rebuilt from the images already
	/// shown, so the round keeps going.
	/// </summary>
	public void normalUpdate()
	{
		adTime += Time.deltaTime;
		// Hold-to-start: the finger must stay down for more than 0.5 s of consecutive frames, and
		// lifting resets the counter.
		if (touchOn) {
			GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = null;
			GameObject.Find ("helperText").GetComponent<Text> ().text = "TOUCH AND HOLD";
			
			if (Input.touchCount > 0) {
				pressed += Time.deltaTime;
				if (pressed > 0.5f) {
					pressed = 0;
					gameOn = true;
					touchOn = false;
					GameObject.Find ("helperText").GetComponent<Text> ().text = string.Empty;
					GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
				}
			} else {
				pressed = 0;
			}
		}
		// holdImg pauses the whole cycle, timer included, so a reward or blast is not cut off by
		// the next image.
		if (gameOn&&!holdImg)
		{
			if (timeElapsed > (timeGap+timePerImg)) {
				timeElapsed = 0;
			}
			if (timeElapsed > timePerImg) {
				// Fly images stay visible for an extra 20% of timePerImg into the gap while they
				// rise; other images vanish at once. Example: with timePerImg 1, a fly image
				// disappears at 1.2 s.
				if (((timeElapsed > (timePerImg * 1.2)) && currentFly) || ((timeElapsed > timePerImg) && !currentFly)) {
					GameObject.Find("spAssetHolder").GetComponent<Image>().sprite = null;
				}
				// Runs once, on the first gap frame after a showing phase, to score the image.
				if (stageTrack == 1) {
					stageTrack = 2;
					// A fly image passes if the finger was down for less than half of timePerImg
					// before lifting. A touchElapsed of 0 (no held frame before the release) gives
					// a flat 1.
					if (currentFly) {
						if (touchElapsed < (timePerImg / 2)) {
							int scAdd = 1;
							if (touchElapsed > 0) {
								// Under 10 points the reward scales with reaction time. Example
								// with spScores 6 and timePerImg 1: touchElapsed 0.4 gives
								// ceil(2)=2, 0.3 gives ceil(4)=4, and 0.2 gives the full 6. Values
								// of 10 or more always pay in full and add a two-second
								// celebration.
								if (spScores [currentImageIndex] < 10) {
									scAdd = Mathf.CeilToInt (spScores [currentImageIndex] * (1f / 3f));
									if (touchElapsed < (timePerImg / 3f))
										scAdd = Mathf.CeilToInt (spScores [currentImageIndex] * (2f / 3f));
									if (touchElapsed < (timePerImg / 4f))
										scAdd = spScores [currentImageIndex];
								} else {
									scAdd = spScores [currentImageIndex];
									holdImg = true;
									Invoke ("offHold", 2f);
									// Above 20 points uses the second particle system and the
									// bell; 10 to 20 use the first with the chime.
									if (spScores [currentImageIndex] > 20) {
										GameObject.Find ("PS2").GetComponent<ParticleSystem> ().Play ();
										PlaySound ("bell");
									} else {
										GameObject.Find ("PS1").GetComponent<ParticleSystem> ().Play ();
										PlaySound ("chime");
									}
								}
							}
							score += scAdd;
							PlaySound ("plus");
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Animation> ().Stop ();
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Animation> ().Play ("scoreAnim");
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = "+" + scAdd.ToString ();
						} else {
							PlaySound ("minus");
							gameOn = false;
							showScoresUI ();
						}
						GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
						GameObject.Find ("score").GetComponent<Animation> ().Play ();
						touchElapsed = 0;
					} else {
						// A non-fly image passes only when the hold lasted more than half of
						// timePerImg. The -20 marker set on a release guarantees failure here.
						if (touchElapsed > (timePerImg / 2)) {
							score += 1;
							PlaySound ("plus");
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Animation> ().Stop ();
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Animation> ().Play ("scoreAnim");
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = "+1";
						} else {
							// Failing a non-fly image worth 10 or more also starts the blast.
							if (spScores [currentImageIndex] >= 10)
								playBlastAnim ();
							Handheld.Vibrate ();
							PlaySound ("minus");
							gameOn = false;
							showScoresUI ();
						}
						GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
						GameObject.Find ("score").GetComponent<Animation> ().Play ();
						touchElapsed = 0;
						touchState = false;
					}
				}
				// Marks a touch during the gap (stageTrack 3); only the value 1 triggers scoring.
				if (Input.touchCount > 0) {
					if (stageTrack == 2) {
						stageTrack = 3;
					}
				}
				// During the extra 20% window a fly image rises by 5 screen heights per second.
				// With timePerImg 1 that window is 0.2 s, giving one full screen height.
				if (currentFly) {
					if ((timeElapsed > timePerImg) && (timeElapsed < timePerImg * 1.2f)&&!holdImg) {
						RectTransform spAssetHolder = GameObject.Find ("spAssetHolder").GetComponent<RectTransform>();
						spAssetHolder.position = spAssetHolder.position + new Vector3 (0, 5f * Screen.height * Time.deltaTime, 0);
					}
				}
			} else {
				if (Input.touchCount > 0) {
					touchElapsed += Time.deltaTime;
					// Holding a non-fly image past timePerImg/1.8 (about 0.56 of it, above the
					// half needed to pass) ends the showing phase early by jumping timeElapsed
					// just past timePerImg.
					if (!currentFly && touchState && touchElapsed > timePerImg / 1.8f)
						timeElapsed = timePerImg * 1.01f;
					// A new press during a non-fly image means the finger had been lifted, so the
					// round ends. The timeElapsed > 0 test skips the frame on which the image was
					// loaded.
					if (!currentFly && !touchState && timeElapsed > 0) {
						if (spScores [currentImageIndex] >= 10)
						{
							Handheld.Vibrate ();
							playBlastAnim ();
						}
						else
							PlaySound ("minus");
						Handheld.Vibrate ();
						gameOn = false;
						showScoresUI ();
					} 
					if (currentFly) {
						// Holding a fly image past half of timePerImg loses at once. The Abs < 3
						// bound keeps the 20 marker (set when the finger was up at the start) from
						// ending the round here, leaving that case to the gap check.
						if (touchElapsed > timePerImg / 2 && Mathf.Abs (touchElapsed) < 3) {
							gameOn = false;
							PlaySound ("minus");
							showScoresUI ();
						}
					}
					touchState = true;
				} else {
					if (currentFly) {
						// Releasing after holding ends the showing phase immediately so the
						// reaction is scored on the next frame. If the finger was already up,
						// touchElapsed becomes 20 so the gap check fails.
						if (touchState) {
							timeElapsed = timePerImg * 1.01f;
							if (touchElapsed >= timePerImg / 2) {
								PlaySound ("minus");
								gameOn = false;
								showScoresUI ();
							}
								
						} else
							touchElapsed = 20;
					} else {
						// Lifting during a non-fly image ends the round, except on the frame the
						// image loads.
						if (timeElapsed > 0) {
							timeElapsed = timePerImg * 1.01f;
							if (spScores [currentImageIndex] >= 10)
							{
								Handheld.Vibrate ();
								playBlastAnim ();
							}
							else
								PlaySound ("minus");
							Handheld.Vibrate ();
							gameOn = false;
							showScoresUI ();
						}
						touchElapsed = -20;
					}
					touchState = false;
				}
				// Marks that this frame was in the showing phase, so the next gap frame scores
				// once.
				stageTrack = 1;
			}

			// True on the wrap frame, where timeElapsed was set to exactly 0 above. On that frame
			// the showing-phase code above still used the previous image's currentFly.
			if (timeElapsed == 0&&spItems.Count >0) {
				GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
				GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [spItems[0]];
				float posUnit = Screen.width/220f;
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[spItems[0]].x*posUnit), ((float)Screen.height/2)+(spPos[spItems[0]].y*posUnit), 0f);
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[spItems[0]];
				currentImageIndex = spItems [0];
				// Each shown image is filed into spItems2 or spItems3 at a random index.
				// Random.Range(0, 0) returns 0, so the first insert into an empty list works.
				if (spFly [spItems[0]]) {
					currentFly = true;
					spItems2.Insert(Random.Range(0, spItems2.Count), spItems[0]);
				} else {
					currentFly = false;
					spItems3.Insert(Random.Range(0, spItems3.Count), spItems[0]);

				}
				spItems.RemoveAt (0);
				// Rebuilds the queue from every image shown this pass. Each loop step, with chance
				// 1/3 and at most 3 times, takes a run of up to repeater (6 to 12) images of one
				// kind; otherwise it takes one image. Non-fly is picked on a coin flip when
				// available, and always when no fly images remain, so every step removes at least
				// one image and the loop ends.
				if (spItems.Count == 0) {
					repeater = Random.Range (6, 13);
					int repeatCounter = 0;
					while (spItems2.Count != 0 || spItems3.Count != 0) {
						repeat = false;
						if (Random.Range (0, 3) == 1
						   && repeatCounter < 3) {
							repeat = true;
							repeatCounter++;
						} else {
							repeat = false;
						}
						if (repeat) {
							if ((Random.Range (0, 2) == 1 && spItems3.Count > 0) || (spItems2.Count == 0)) {
								for (int x = 0; x < repeater; x++) {
									if (spItems3.Count > 0) {
										int randNum = Random.Range (0, spItems3.Count);
										spItems.Add (spItems3 [randNum]);
										spItems3.RemoveAt (randNum);
									} else {
										break;
									}
								}
							} else {
								for (int x = 0; x < repeater; x++) {
									if (spItems2.Count > 0) {
										int randNum = Random.Range (0, spItems2.Count);
										spItems.Add (spItems2 [randNum]);
										spItems2.RemoveAt (randNum);
									} else {
										break;
									}
								}
							}
						} else {
							if ((Random.Range (0, 2) == 1 && spItems3.Count > 0) || (spItems2.Count == 0)) {
								int randNum = Random.Range (0, spItems3.Count);
								spItems.Add (spItems3 [randNum]);
								spItems3.RemoveAt (randNum);
							} else {
								int randNum = Random.Range (0, spItems2.Count);
								spItems.Add (spItems2 [randNum]);
								spItems2.RemoveAt (randNum);
							}
						}
					}
				}
			}

			// Advances the cycle; holdImg pauses this as well.
			timeElapsed += Time.deltaTime;
		} else if ((!touchOn)&&hideImg&&!holdImg) {
			GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = null;	
		}
	}

	/// <summary>
	/// Multiplayer frame logic. It uses the same cycle as normalUpdate, but mistakes cost points
	/// instead of ending the round, and the round ends when spItems is empty at a wrap. spItems is
	/// not refilled here, and spItems2 and spItems3 are not used.
	/// </summary>
	public void multiplayerUpdate()
	{
		if (touchOn) {
			GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = null;
			GameObject.Find ("helperText").GetComponent<Text> ().text = "TOUCH AND HOLD";

			if (Input.touchCount > 0) {
				pressed += Time.deltaTime;
				if (pressed > 0.5f) {
					pressed = 0;
					gameOn = true;
					touchOn = false;
					GameObject.Find ("helperText").GetComponent<Text> ().text = string.Empty;
					GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
				}
			} else {
				pressed = 0;
			}
		}
		if (gameOn&&!holdImg)
		{
			// The empty queue is only checked at the wrap, so the last image still gets its full
			// showing phase and gap before results.
			if (timeElapsed > (timeGap+timePerImg)) {
				timeElapsed = 0;
				if (spItems.Count == 0)
				{
					gameOn = false;
					showScoresUI ();
				}
			}
			if (timeElapsed > timePerImg) {
				if (((timeElapsed > (timePerImg * 1.2)) && currentFly) || ((timeElapsed > timePerImg) && !currentFly)) {
					GameObject.Find("spAssetHolder").GetComponent<Image>().sprite = null;
				}
				if (stageTrack == 1) {
					stageTrack = 2;
					if (currentFly) {
						if (touchElapsed < (timePerImg / 2)) {
							int scAdd = 1;
							if (touchElapsed > 0) {
								if (spScores [currentImageIndex] < 10) {
									scAdd = Mathf.CeilToInt (spScores [currentImageIndex] * (1f / 3f));
									if (touchElapsed < (timePerImg / 3f))
										scAdd = Mathf.CeilToInt (spScores [currentImageIndex] * (2f / 3f));
									if (touchElapsed < (timePerImg / 4f))
										scAdd = spScores [currentImageIndex];
								} else {
									scAdd = spScores [currentImageIndex];
									holdImg = true;
									Invoke ("offHold", 2f);
									if (spScores [currentImageIndex] > 20) {
										GameObject.Find ("PS2").GetComponent<ParticleSystem> ().Play ();
										PlaySound ("bell");
									} else {
										GameObject.Find ("PS1").GetComponent<ParticleSystem> ().Play ();
										PlaySound ("chime");
									}
								}
							}
							score += scAdd;
							PlaySound ("plus");
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Animation> ().Stop ();
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Animation> ().Play ("scoreAnim");
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = "+" + scAdd.ToString ();
							GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
						} else {
							// A late fly reaction costs 1 point. The opposite indicator is cleared
							// so only the latest change shows.
							score -= 1;
							PlaySound ("minus");
							GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Animation> ().Stop ();
							GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Animation> ().Play ("scoreAnim");
							GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Text> ().text = "-1";
							GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
						}
						GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
						GameObject.Find ("score").GetComponent<Animation> ().Play ();
						touchElapsed = 0;
					} else {
						if (touchElapsed > (timePerImg / 2)) {
							score += 1;
							PlaySound ("plus");
							GameObject.Find ("scoreaddindicator").transform.GetChild (0).GetComponent<Animation> ().Stop ();
							GameObject.Find ("scoreaddindicator").transform.GetChild (0).GetComponent<Animation> ().Play ("scoreAnim");
							GameObject.Find ("scoreaddindicator").transform.GetChild (0).GetComponent<Text> ().text = "+1";
							GameObject.Find ("scoresubindicator").transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
						} else {
							PlaySound ("minus");
							// A failed non-fly image costs its full spScores value. The blast and
							// two-second hold are added only if no blast is running, since one may
							// already have started during the showing phase.
							if (spScores [currentImageIndex] >= 10 && !is_blastPlaying) {
								score -= spScores [currentImageIndex];
								GameObject.Find ("scoresubindicator").transform.GetChild (0).GetComponent<Animation> ().Stop ();
								GameObject.Find ("scoresubindicator").transform.GetChild (0).GetComponent<Animation> ().Play ("scoreAnim");
								GameObject.Find ("scoresubindicator").transform.GetChild (0).GetComponent<Text> ().text = "-" + spScores [currentImageIndex];
								GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
								holdImg = true;
								Invoke ("offHold", 2f);

								playBlastAnim ();
								Handheld.Vibrate ();
							} else {
								score -= spScores [currentImageIndex];
								GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Animation> ().Stop ();
								GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Animation> ().Play ("scoreAnim");
								GameObject.Find ("scoresubindicator").transform.GetChild(0).GetComponent<Text> ().text = "-" + spScores[currentImageIndex];
								GameObject.Find ("scoreaddindicator").transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
							}
						}
						GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
						GameObject.Find ("score").GetComponent<Animation> ().Play ();
						touchElapsed = 0;
						touchState = false;
					}
				}
				if (Input.touchCount > 0) {
					if (stageTrack == 2) {
						stageTrack = 3;
					}
				}
				if (currentFly) {
					if ((timeElapsed > timePerImg) && (timeElapsed < timePerImg * 1.2f)&&!holdImg) {
						RectTransform spAssetHolder = GameObject.Find ("spAssetHolder").GetComponent<RectTransform>();
						spAssetHolder.position = spAssetHolder.position + new Vector3 (0, 5f * Screen.height * Time.deltaTime, 0);
					}
				}
			} else {
				if (Input.touchCount > 0) {
					touchElapsed += Time.deltaTime;
					if (!currentFly && touchState && touchElapsed > timePerImg / 1.8f)
						timeElapsed = timePerImg * 1.01f;
					// A new press during a non-fly image sets the -20 marker so the gap check
					// deducts the points, and the round carries on. For images worth 10 or more
					// the blast starts here immediately.
					if (!currentFly && !touchState && timeElapsed > 0) {
						touchElapsed = -20;
						if (spScores [currentImageIndex] >= 10 && !is_blastPlaying) {
							Handheld.Vibrate ();
							holdImg = true;
							Invoke ("offHold", 2f);
							playBlastAnim ();
						}
					} 
					touchState = true;
				} else {
					if (currentFly) {
						// Releasing a fly image ends the showing phase; if the finger was already
						// up, the 20 marker makes the gap check deduct 1.
						if (touchState) {
							timeElapsed = timePerImg * 1.01f;
						} else
							touchElapsed = 20;
					} else {
						// Releasing during a non-fly image ends the showing phase, and the -20
						// marker guarantees the deduction.
						if (touchState) {
							if (spScores [currentImageIndex] >= 10 && !is_blastPlaying) {
								Handheld.Vibrate ();
								holdImg = true;
								Invoke ("offHold", 2f);
								playBlastAnim ();
							}
							timeElapsed = timePerImg * 1.01f;
						}
						touchElapsed = -20;
					}
					touchState = false;
				}
				stageTrack = 1;
			}

			if (timeElapsed == 0 && spItems.Count > 0) {
				GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
				GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [spItems [0]];
				float posUnit = Screen.width/220f;
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[spItems[0]].x*posUnit), ((float)Screen.height/2)+(spPos[spItems[0]].y*posUnit), 0f);
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[spItems[0]];
				currentImageIndex = spItems [0];
				// Clears the blast flag when the next image loads, because blastFrame4 leaves it
				// set in multiplayer.
				is_blastPlaying = false;
				if (spFly [spItems[0]]) {
					currentFly = true;
				} else {
					currentFly = false;
				}
				spItems.RemoveAt (0);
			}

			timeElapsed += Time.deltaTime;
		} else if (!touchOn && !holdImg) {
			GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = null;	
		}
	}
	/// <summary>
	/// Tutorial frame logic with fixed +1 or -1 scoring that does not end the round on a mistake.
	/// It pauses by setting Time.timeScale to 0, which also stops timeElapsed and touchElapsed
	/// because deltaTime becomes 0, and a touch resumes it. When the queue is empty at a wrap it
	/// shows the finish message and the next button.
	/// </summary>
	public void tutorialUpdate()
	{
		if (touchOn) {
			GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = null;
			GameObject.Find ("helperText").GetComponent<Text> ().text = "TOUCH AND HOLD";
			GameObject.Find ("score").GetComponent<Text> ().text = string.Empty;
			if (Input.touchCount > 0) {
				pressed += Time.deltaTime;
				if (pressed > 0.5f) {
					pressed = 0;
					gameOn = true;
					touchOn = false;
					GameObject.Find ("helperText").GetComponent<Text> ().text = string.Empty;
					GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
				}
			} else {
				pressed = 0;
			}
		}
		if (gameOn) {
			if (timeElapsed > (timeGap+timePerImg)) {
				timeElapsed = 0;
				if (spItems.Count == 0) {
					gameOn = false;
					GameObject.Find ("helperText").GetComponent<Text> ().text = "Click Next to check things that can fly";
					GameObject.Find ("score").GetComponent<Text> ().text = string.Empty;
					GameObject.Find ("tutorialText").GetComponent<Text>().text = "Tutorial complete";
					tutNextBtn.SetActive (true);
				}
			}
			if (timeElapsed > timePerImg) {
				if (((timeElapsed > (timePerImg * 1.2)) && currentFly) || ((timeElapsed > timePerImg) && !currentFly)) {
					GameObject.Find("spAssetHolder").GetComponent<Image>().sprite = null;
				}
				if (stageTrack == 1) {
					stageTrack = 2;
					if (currentFly) {
						if (touchElapsed < (timePerImg / 2)) {
							score += 1;
							PlaySound ("plus");
						} else {
							score -= 1;
							PlaySound ("minus");
						}
						GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
						GameObject.Find ("score").GetComponent<Animation> ().Play ();
						touchElapsed = 0;
					} else {
						if (touchElapsed > (timePerImg / 2)) {
							score += 1;
							PlaySound ("plus");
						} else {
							score -= 1;
							PlaySound ("minus");
						}
						GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
						GameObject.Find ("score").GetComponent<Animation> ().Play ();
						touchElapsed = 0;
						touchState = false;
					}
				}
				// In the gap the tutorial waits for a finger: no touch freezes time, and a touch
				// restores it.
				if (Input.touchCount > 0) {
					if (stageTrack == 2) {
						stageTrack = 3;
					}
					GameObject.Find ("tutorialText").GetComponent<Text>().text = "TOUCH AND HOLD";
					Time.timeScale = 1f;
				} else {
					if (Time.timeScale == 1f) {
						GameObject.Find ("tutorialText").GetComponent<Text>().text = "TOUCH AND HOLD";
					}
					Time.timeScale = 0f;
				}
				if (currentFly) {
					if ((timeElapsed > timePerImg) && (timeElapsed < timePerImg * 1.2f)) {
						RectTransform spAssetHolder = GameObject.Find ("spAssetHolder").GetComponent<RectTransform>();
						// Uses a fixed 0.02 step instead of deltaTime, so the fly image still
						// rises while time is frozen.
						spAssetHolder.position = spAssetHolder.position + new Vector3 (0, 5f * Screen.height * 0.02f, 0);
					}
				}
			} else {
				if (Input.touchCount > 0) {
					touchElapsed += Time.deltaTime;
					touchState = true;
					if (!currentFly && touchState && touchElapsed > timePerImg / 1.8f)
						timeElapsed = timePerImg * 1.01f;
					Time.timeScale = 1f;
					// While a fly image is held after its first frame, the tutorial freezes and
					// asks the player to lift. Lifting then ends the showing phase through the
					// release branch below.
					if (currentFly&&timeElapsed!=0f) {
						GameObject.Find ("tutorialText").GetComponent<Text>().text = "IF YOU SEE A THING THAT CAN FLY \n LIFT YOUR FINGER AND PUT IT BACK IMMEDIATELY";
						Time.timeScale = 0f;
					}
				} else {
					// Lifting on a non-fly image freezes time with a reminder.
					if (!currentFly) {
						GameObject.Find ("tutorialText").GetComponent<Text>().text = "DON'T LIFT YOUR FINGER FOR THINGS THAT CANNOT FLY";
						Time.timeScale = 0f;
					}
					if (currentFly) {
						if (touchState) {
							timeElapsed = timePerImg * 1.01f;
						} else
							touchElapsed = 20;
					} else {
						if (touchState&&Time.timeScale==1f) {
							timeElapsed = timePerImg * 1.01f;
						}
						touchElapsed = -20;
					}
					touchState = false;
				}
				stageTrack = 1;
			}

			if (timeElapsed == 0 && spItems.Count > 0) {
				GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
				GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [spItems [0]];
				float posUnit = Screen.width/220f;
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[spItems[0]].x*posUnit), ((float)Screen.height/2)+(spPos[spItems[0]].y*posUnit), 0f);
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
				GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[spItems[0]];
				if (spFly [spItems[0]]) {
					currentFly = true;
				} else {
					currentFly = false;
				}
				spItems.RemoveAt (0);
			}

			timeElapsed += Time.deltaTime;
		} else if ((!touchOn)) {
			GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = null;
		}
	}
	/// <summary>
	/// Ends a round. It moves the holder back to the current image's spPos, undoing the rise or
	/// blast offsets. In single player it shows whether the image could fly for 2 s before the
	/// results; otherwise results come at once.
	/// </summary>
	public void showScoresUI()
	{
		GameObject.Find ("tutorialText").GetComponent<Text>().enabled = true;
		currentFly = false;
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[currentImageIndex].x*posUnit), ((float)Screen.height/2)+(spPos[currentImageIndex].y*posUnit), 0f);
		if (!tutorialOn && !isMultiPlayer) {
			if (spFly [currentImageIndex])
				GameObject.Find ("tutorialText").GetComponent<Text> ().text = "IT CAN FLY";
			else
				GameObject.Find ("tutorialText").GetComponent<Text> ().text = "IT CANNOT FLY";
			Invoke ("showScoresUI2", 2);
		} else
			showScoresUI2 ();

	}
	/// <summary>
	/// Shows the result screen. Multiplayer sends the score through gpgsScript and shows the
	/// multiplayer canvas. Single player compares the score with the stored best before AddScore,
	/// so "NEW HIGH SCORE" reflects the previous best, may show an interstitial, and offers the
	/// start-with-10 button when a reward is available. When tutorialOn is set, this branch only
	/// clears that flag.
	/// </summary>
	public void showScoresUI2()
	{
		StopSound ("bg");
		blastState = 0;
		is_blastPlaying = false;
		hideImg = true;
		GameObject.Find ("tutorialText").GetComponent<Text>().enabled = false;
		GameObject.Find ("tutorialText").GetComponent<Text> ().text = string.Empty;
		HideAllCanvas ();
		if (isMultiPlayer) {
			resetScoresInUI ();
			gpgsScript.sendScore (score);
			GetComponent<heyZapManager>().showInterstitial ();
			GameObject.Find ("MPscoreCanvas").GetComponent<Canvas> ().enabled = true;
		} else {
			GameObject.Find ("scoreContainer").GetComponent<Text> ().text = score.ToString ();
			if (!tutorialOn) {
				if (GameObject.Find ("GPGSCarrier").GetComponent<Player> ().highscore < score) {
					GameObject.Find ("highScoreIndicatorText").GetComponent<Text> ().text = "NEW HIGH SCORE";
					GameObject.Find ("scoreContainer").GetComponent<Animation> ().Play();
				} else {
					GameObject.Find ("highScoreIndicatorText").GetComponent<Text> ().text = "BEST";
				}
				GameObject.Find ("GPGSCarrier").GetComponent<Player> ().AddScore (score);
				GameObject.Find ("highScoreContainer").GetComponent<Text> ().text = GameObject.Find ("GPGSCarrier").GetComponent<Player> ().highscore.ToString ();
				GameObject.Find ("SPscoreCanvas").GetComponent<Canvas> ().enabled = true;
				// Shows an interstitial after at least 30 s of accumulated single-player play or a
				// score above 10. The timer restarts only when the ad is requested.
				if (adTime >= 30||score>10) {
					adTime = 0f;
					GetComponent<heyZapManager>().showInterstitial ();
				}

				startWith10Btn.SetActive(false);
				if (GetComponent<heyZapManager> ().isRewardAvailable ()) {
					startWith10Btn.SetActive (true);
					startWith10Btn.transform.GetChild(0).GetComponent<Text>().text = "START WITH <color=#ff0000ff>+10</color>";
				} else {
					startWith10Btn.SetActive (false);
				}
			} else
				tutorialOn = false;
		}
	}
	/// <summary>
	/// Shows or hides the start-with-10 button; when shown, its label is refreshed.
	/// </summary>
	public void startWith10BtnCtrl(bool b)
	{
		startWith10Btn.SetActive (b);
		if (b) {
			startWith10Btn.transform.GetChild (0).GetComponent<Text> ().text = "START WITH <color=#ff0000ff>+10</color>";
		}
	}
	/// <summary>
	/// Fills rows named num0..num(totalPlayers-1) with rank, name and score. playerNames and
	/// scoresList must hold at least totalPlayers entries, and a score of -1000 shows as Waiting.
	/// </summary>
	public void updateScoresInUI()
	{
		for (int y = 0; y < totalPlayers; y++) {
			GameObject selPlayerGrid = GameObject.Find("num"+y.ToString());
			selPlayerGrid.GetComponent<Text> ().text = (y + 1).ToString () + ".";
			selPlayerGrid.transform.GetChild(0).GetComponent<Text> ().text = playerNames[y];
			if (scoresList [y] == -1000)
				selPlayerGrid.transform.GetChild(0).GetChild(0).GetComponent<Text> ().text = "Waiting";
			else
				selPlayerGrid.transform.GetChild(0).GetChild(0).GetComponent<Text> ().text = scoresList [y].ToString ();
		}
	}
	/// <summary>
	/// Blanks the first eight objects tagged "score" and their two nested text children; the scene
	/// needs at least eight such objects.
	/// </summary>
	public void resetScoresInUI()
	{
		for (int y = 0; y < 8; y++) {
			GameObject selPlayerGrid = GameObject.FindGameObjectsWithTag ("score") [y];
			selPlayerGrid.GetComponent<Text> ().text = string.Empty ;
			selPlayerGrid.transform.GetChild(0).GetComponent<Text> ().text = string.Empty;
			selPlayerGrid.transform.GetChild(0).GetChild(0).GetComponent<Text> ().text = string.Empty;
		}
	}
	/// <summary>
	/// In multiplayer the play button acts as back. Otherwise it cancels pending Invokes (blast
	/// frames, offHold, delayed results), reshuffles through iniVars, and waits for the
	/// hold-to-start gesture.
	/// </summary>
	public void playbtnDown()
	{
		blastState = 0;
		PlaySound ("bg");
		PlaySound ("click");
		Time.timeScale = 1f;
		if (isMultiPlayer) {
			backbtnDown ();
		} else {
			tutNextBtn.SetActive (false);
			hideImg = false;
			holdImg = false;
			CancelInvoke ();
			tutorialOn = false;
			iniVars ();
			HideAllCanvas ();
			GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = true;
			touchOn = true;
			gameOn = false;
			GameObject.Find ("tutorialText").GetComponent<Text> ().enabled = false;
		}
	}
	/// <summary>
	/// Starts a single-player round with score 10 instead of 0. Score is set after iniVars because
	/// iniVars zeroes it; adTime also restarts.
	/// </summary>
	public void startWith10btnDown()
	{
		blastState = 0;
		PlaySound ("bg");
		adTime = 0f;
		tutNextBtn.SetActive (false);
		hideImg = false;
		holdImg = false;
		tutorialOn = false;
		iniVars ();
		score = 10;
		GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
		HideAllCanvas ();
		GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = true;
		touchOn = true;
		gameOn = false;
		GameObject.Find ("tutorialText").GetComponent<Text> ().enabled = false;
		PlaySound ("click");
	}
	public void HideAllCanvas()
	{
		/* ENSURE BOTH SCORECANVAS ARE TURNED OFF*/
		blastState = 0;
		// Restoring timeScale here means a paused tutorial cannot leave the next screen frozen.
		Time.timeScale = 1f;
		GameObject.Find ("homeUICanvas").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("multiplayerUICanvas").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("SPscoreCanvas").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("MPscoreCanvas").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("ListAllCanvas").GetComponent<Canvas> ().enabled = false;
	}
	public void showMultiplayerUI()
	{
		blastState = 0;
		PlaySound ("click");
		HideAllCanvas ();
		GameObject.Find ("multiplayerUICanvas").GetComponent<Canvas> ().enabled = true;
	}
	/// <summary>
	/// Tutorial step 1 shows sprite 3 as a static example with the lift instruction; no round is
	/// running.
	/// </summary>
	public void tutbtn1Down()
	{
		StopSound ("bg");
		Time.timeScale = 1f;
		GameObject.Find ("helperText").GetComponent<Text> ().text = string.Empty;
		tutNextBtn.SetActive (true);
		tutNextBtn.transform.GetChild (0).GetComponent<Text> ().text = "NEXT";
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[3].x*posUnit), ((float)Screen.height/2)+(spPos[3].y*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [3];
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[3];
		GameObject.Find ("score").GetComponent<Text> ().text = string.Empty;
		HideAllCanvas ();
		GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = true;
		GameObject.Find ("tutorialText").GetComponent<Text> ().enabled = true;
		GameObject.Find("tutorialText").GetComponent<Text> ().text = "ALWAYS TOUCH THE SCREEN \n IF YOU SEE A THING THAT CAN FLY \n LIFT YOUR FINGER AND PUT IT BACK IMMEDIATELY";
	}
	/// <summary>
	/// Step 2 does the same with sprite 8 and the keep-holding instruction, and the button now
	/// reads TEST PLAY.
	/// </summary>
	public void tutbtn2Down()
	{
		StopSound ("bg");
		Time.timeScale = 1f;
		GameObject.Find ("helperText").GetComponent<Text> ().text = string.Empty;
		tutNextBtn.SetActive (true);
		tutNextBtn.transform.GetChild (0).GetComponent<Text> ().text = "TEST PLAY";
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[8].x*posUnit), ((float)Screen.height/2)+(spPos[8].y*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [8];
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[8];
		GameObject.Find ("score").GetComponent<Text> ().text = string.Empty;
		HideAllCanvas ();
		GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = true;
		GameObject.Find ("tutorialText").GetComponent<Text> ().enabled = true;
		GameObject.Find("tutorialText").GetComponent<Text> ().text = "DON'T LIFT YOUR FINGER FOR THINGS THAT CANNOT FLY";
	}
	/// <summary>
	/// Advances the tutorial. Steps 0 and 1 show examples, step 2 starts a practice round with a
	/// fixed queue of six sprites, and any later press opens the full list canvas. backbtnDown
	/// resets tutStep to 0.
	/// </summary>
	public void tutorialbtnDown()
	{
		StopSound ("bg");
		PlaySound ("click");
		if (tutStep == 0) {
			tutStep = 1;
			tutbtn1Down ();
		} else if (tutStep == 1) {
			tutStep = 2;
			tutbtn2Down ();
		} else if (tutStep == 2) {
			tutStep = 3;
			Time.timeScale = 1f;
			tutNextBtn.transform.GetChild (0).GetComponent<Text> ().text = "NEXT";
			tutNextBtn.SetActive (false);
			tutorialOn = true;
			touchElapsed = 0;
			touchState = false;
			timeElapsed = timePerImg+(timeGap*0.8f);
			stageTrack = 2;
			score = 0;
			hideImg = false;
			holdImg = false;
			pressed = 0;
			GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
			GameObject.Find ("spAssetHolder").transform.localScale = new Vector3 (1,1,1);
			GameObject.Find ("score").GetComponent<Text> ().text = score.ToString ();
			totalSprites = spFly.Length;
			spItems.Clear ();
			spItems.Add (0);
			spItems.Add (1);
			spItems.Add (4);
			spItems.Add (5);
			spItems.Add (6);
			spItems.Add (7);
			HideAllCanvas ();
			GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = true;
			touchOn = true;
			gameOn = false;
			GameObject.Find ("tutorialText").GetComponent<Text> ().enabled = true;
			GameObject.Find("tutorialText").GetComponent<Text> ().text = string.Empty;
		} else {
			tutNextBtn.SetActive (false);
			HideAllCanvas ();
			GameObject.Find ("ListAllCanvas").GetComponent<Canvas> ().enabled = true;
		}
	}
	/// <summary>
	/// Prepares a multiplayer round: clears timers and flags, seeds one score per player, and waits
	/// for hold-to-start. spItems is not filled here; multiplayerUpdate plays whatever it holds.
	/// </summary>
	public void startMultiplayerGame()
	{
		blastState = 0;
		PlaySound ("bg");
		PlaySound ("click");
		Time.timeScale = 1f;
		tutNextBtn.SetActive (false);
		isMultiPlayer = true;
		gameOn = false;
		touchOn = false;
		touchElapsed = 0;
		timeElapsed = timePerImg+(timeGap*0.8f);
		stageTrack = 2;
		touchState = false;
		tutorialOn = false;
		score = 0;
		pressed = 0;
		hideImg = false;
		holdImg = false;
		GameObject.Find ("spAssetHolder").GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
		GameObject.Find ("spAssetHolder").transform.localScale = new Vector3 (1,1,1);
		GameObject.Find ("score").GetComponent<Text> ().text = string.Empty;
		totalSprites = spFly.Length;
		scoresList.Clear ();
		// -1000 marks a player with no score yet.
		for (int x = 0; x < totalPlayers; x++)
			scoresList.Add(-1000);
		HideAllCanvas ();
		GameObject.Find ("GameCanvas").GetComponent<Canvas> ().enabled = true;
		touchOn = true;
		gameOn = false;
		GameObject.Find ("tutorialText").GetComponent<Text> ().enabled = false;
	}
	/// <summary>
	/// Returns to the home canvas and stops all round activity; CancelInvoke drops pending blast
	/// frames and delayed results. It leaves the room whenever multiplayer is on or gpgsScript
	/// reports being logged in.
	/// </summary>
	public void backbtnDown()
	{
		blastState = 0;
		tutStep = 0;
		PlaySound ("click");
		Time.timeScale = 1f;
		HideAllCanvas ();
		GameObject.Find ("homeUICanvas").GetComponent<Canvas> ().enabled = true;
		gameOn = false;
		touchOn = false;
		tutorialOn = false;
		hideImg = false;
		holdImg = false;
		CancelInvoke ();
		if (isMultiPlayer||gpgsScript.logged) {
			gpgsScript.leaveRoom ();
			isMultiPlayer = false;
		}
		StopSound ("bg");
	}
	/// <summary>
	/// Shows sprite 56 and runs the blast sequence on it.
	/// </summary>
	void testBlastAnim()
	{
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = spAssets [56];
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+(spPos[56].x*posUnit), ((float)Screen.height/2)+(spPos[56].y*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= spSizes[56];
		playBlastAnim ();
	}
	/// <summary>
	/// Which blast frame (0 to 3) Update pins the holder to; most buttons reset it to 0.
	/// </summary>
	int blastState;
	/// <summary>
	/// Starts the blast once: the sound plays now, then frames follow at 0.5 s, 1.05 s and 1.15 s
	/// of scaled time. is_blastPlaying blocks repeat calls until it is cleared.
	/// </summary>
	void playBlastAnim()
	{
		if (!is_blastPlaying) {
			PlaySound ("blast");
			Invoke ("blastFrame2", 0.5f);
			is_blastPlaying = true;
		}
	}
	/// <summary>
	/// First blast frame, at 1.4 times sprite 56's scale and offset upward; it stops the holder's
	/// Animation before swapping the sprite.
	/// </summary>
	void blastFrame2()
	{
		blastState = 1;
		GameObject.Find ("spAssetHolder").GetComponent<Animation> ().Stop ();
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = blastAssets [0];
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+((spPos[56].x+0.28f)*posUnit), ((float)Screen.height/2)+((spPos[56].y+20.6f)*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= 1.4f*spSizes[56];
		Invoke ("blastFrame3", 0.55f);
		Invoke ("blastFrame4", 0.65f);
	}
	/// <summary>
	/// Second blast frame, at 1.8 times sprite 56's scale.
	/// </summary>
	void blastFrame3()
	{
		blastState = 2;
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = blastAssets [1];
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+((spPos[56].x+0.28f)*posUnit), ((float)Screen.height/2)+((spPos[56].y-1f)*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= 1.8f*spSizes[56];
	}
	/// <summary>
	/// Last blast frame. Single player clears the flag here; multiplayer clears it when the next
	/// image loads or results show.
	/// </summary>
	void blastFrame4()
	{
		blastState = 3;
		GameObject.Find ("spAssetHolder").GetComponent<Image>().sprite = blastAssets [2];
		float posUnit = Screen.width/220f;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().position = new Vector3 (((float)Screen.width/2)+((spPos[56].x+0.28f)*posUnit), ((float)Screen.height/2)+((spPos[56].y-1f)*posUnit), 0f);
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform> ().sizeDelta = iniSpriteSize;
		GameObject.Find ("spAssetHolder").GetComponent<RectTransform>().sizeDelta *= 1.8f*spSizes[56];
		if (!isMultiPlayer)
			is_blastPlaying = false;
	}
	/// <summary>
	/// True from playBlastAnim until cleared; drives the shake in Update.
	/// </summary>
	public bool is_blastPlaying;
	public GameObject startWith10Btn;
	/// <summary>
	/// Builds an Android send intent with a plain-text message that includes the stored high score,
	/// and starts it from Unity's current activity. It uses the Android Java bridge, so it depends
	/// on running on Android.
	/// </summary>
	public void shareClicked()
	{
		PlaySound ("click");
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), "Come & Play this Awesome Game with Me!");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TITLE"), "TOTA UDD");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), "I scored " + GameObject.Find ("GPGSCarrier").GetComponent<Player> ().highscore + " in #TOTAUDD - Can U Beat me? \n @RenvaRex https://play.google.com/store/apps/details?id=com.renvarex.totaudd");

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}
	/// <summary>
	/// Hands a store URI to the operating system to open the game's rating page.
	/// </summary>
	public void rateClicked()
	{
		PlaySound ("click");
		Application.OpenURL ("market://details?id=com.renvarex.totaudd");
	}
	/// <summary>
	/// Index of the sprite shown by the prevSp and nextSp browser.
	/// </summary>
	public int currentSP;
	/// <summary>
	/// Holder size captured in Start; every resize multiplies from this.
	/// </summary>
	public Vector2 iniSpriteSize;
}
