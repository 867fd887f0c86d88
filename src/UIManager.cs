/*
 * Runs one fishing round's on-screen flow: a swinging aim slider and blinking cast button before
 * the cast, a tension bar during the fight, a reel-in and victory sequence when the fish reaches
 * the boat, and two ways to lose, each with a game-over panel and a rewarded-video way back.
 * Update scores the cast once from the slider angle, then each frame drives the tension bar, the
 * low-tension stopwatch and the check that the fish has reached the boat. The stages run in a
 * fixed chain: animateWhenCastClicked, then animateWhenCastClickedPartner, then animateBlink, then
 * btnSequenceAfterFirstClick, which starts strikeSequence; after 25 s that sets strikeSequenceBool
 * and the fight begins. Shared flags such as strikeSequenceBool, moveFishToAnimatePoint,
 * onPointerDown and helpPopUpBool decide which parts of Update act. Every freeze and unfreeze goes
 * through stopTime and resumeTime, which share prevTimeValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Diagnostics;

public class UIManager : MonoBehaviour
{
	public GameObject slider, btnImg1, btnImg2, pressImg, flare, buttonParent,reel,blinkImg,camera,cameraDof, strikeImg, strikeImgPos, progressBarParent,helpPopUp,helpPopUpRef,
	boatPos,fishingRod,victoryRope,originalRope,waterSplatterImg,pauseBtn,pauseScreen,boat,buttonScoreImg,buttonScoreImgRef,gameOverPanel,
	gameOverPanelRef,noVideoAvailablePanel,watchVideoBtn,watchVideoBtn1;
	public Image progressBar,victoryFadeScreen,rodHealthSlider;
	private Image flareImage;
	private bool isFlareFading,isClickedFirstTime,strike,helpPopUpBool,moveFishToAnimatePoint,victory,onPointerDown;
	[HideInInspector]public bool strikeSequenceBool;
	private bool sliderFalse;
	/// <summary>
	/// Flare opacity on a 0–255 byte scale; Update lowers it by 600 per second, so a full fade
	/// takes about 0.42 s.
	/// </summary>
	float alpha = 255;
	Vector3 helpPopUpOriginalPos,gameOverPanelOriginalPos;
	private	TextMesh fishDistance;
	private Transform fishHealth;
	private GameObject fishHealthParent;
	public GameObject[] fishes;
	Vector3 fishLastPos;
	private int fishIndex;
	public Sprite[] buttonScore;
	public Material[] rodMats;
	public GameObject fishRod,repairRodPopUp;
	public Sprite gameOverTwo;
	public Text rodHealthText;
	public Transform lastCylinderVictoryRope,position;
	public AudioSource reelSound,splashSound,castSound,throwSound;
	private int mainGoverOverType;
	/// <summary>
	/// Measures how long the tension bar has stayed at or below 0.05; see Update.
	/// </summary>
	Stopwatch watch;
	public ads ads;
	bool sliderPosChecked;
	bool isGameOverType1;
	void Start()
	{
		// restartLevel reloads the scene without touching the time scale, so this clears a freeze
		// left by the game-over panel.
		Time.timeScale = 1;
		gameOverPanelOriginalPos = gameOverPanel.transform.position;

		Destroy(GameObject.Find("music"));
		StartCoroutine(checkRodRepair());
		animateSlider ();
		animateBtnCast ();
		flareImage = flare.GetComponent<Image> ();
		// Awake runs before Start, so fishIndex is already chosen when these lookups find the
		// fish's power bar and distance text.
		fishHealthParent = activeFish ().transform.Find ("fishPower").gameObject;
		fishHealth = activeFish ().transform.Find ("fishPower").Find("New Sprite");
		fishDistance = activeFish ().transform.Find ("fishPower").Find("New Text").GetComponent <TextMesh>();
		watch = new Stopwatch ();
		rodHealthText.text = levelManager.instance.activeRodHealth.ToString ();
		rodHealthSlider.fillAmount = levelManager.instance.activeRodHealth / 100f;
		fishRod.GetComponent<Renderer> ().material = rodMats [levelManager.instance.getActiveRodIndex];
	}
	/// <summary>
	/// Picks one of the fishes entries for the whole round; the integer overload of Random.Range
	/// excludes its maximum, so the index stays inside the array.
	/// </summary>
	private void Awake()
	{
		fishIndex = UnityEngine.Random.Range (0, fishes.Length);
	}

	/// <summary>
	/// With a broken rod (health 0) it hides the controls and scales in the repair popup. Start has
	/// just set the scale to 1, so the wait is 0.5 s, which lets the popup finish before time
	/// freezes.
	/// </summary>
	IEnumerator checkRodRepair()
	{
		if(levelManager.instance.activeRodHealth == 0)
		{
			pauseBtn.SetActive (false);
			buttonParent.SetActive (false);
			flare.SetActive (false);
			reel.SetActive (false);
			slider.transform.parent.gameObject.SetActive (false);
			iTween.ScaleTo (repairRodPopUp, Vector3.one, Time.timeScale / 2);
			yield return new WaitForSeconds (Time.timeScale / 2);
			stopTime ();
		}
	}

	public void openShop()
	{
		levelManager.instance.isShop = true;
		Time.timeScale = 1;
		SceneManager.LoadScene (0);
	}

	public void waitForVideoComplete(int type)

	{
		PlayerPrefs.SetInt ("watchVideoType", type);
	}

	/// <summary>
	/// Does nothing unless the ad reports a watched video. Type 0 repairs the rod to 10 health; any
	/// other type continues a lost round, and gameOverType picks how.
	/// </summary>
	public void watchVideo(int type)
	{
		if (ads.watchedVideo) {
			if (type == 0) {
				levelManager.instance.activeRodHealth = 10;
				pauseBtn.SetActive (true);
				buttonParent.SetActive (true);
				flare.SetActive (true);
				reel.SetActive (true);
				slider.transform.parent.gameObject.SetActive (true);
				resumeTime ();
				iTween.ScaleTo (repairRodPopUp, Vector3.zero, Time.timeScale / 2);
				rodHealthText.text = levelManager.instance.activeRodHealth.ToString ();
				rodHealthSlider.fillAmount = levelManager.instance.activeRodHealth / 100f;
			} else {
				reelSound.Play ();
				// Undoes the escape branch of gameOver: the fish returns to fishLastPos and its
				// AI, collider, camera follow and rod come back. Clearing isGameOverType1 lets
				// Update detect a new loss, and a bar of 0.5 resets the stopwatch on the next
				// frame.
				if (gameOverType == 1) {
					isGameOverType1 = false;
					helpPopUpBool = false;
					progressBar.fillAmount = 0.5f;
					pauseBtn.SetActive (true);
					buttonParent.SetActive (true);
					flare.SetActive (true);
					reel.SetActive (true);
					activeFish ().transform.position = fishLastPos;
					activeFish ().GetComponent<fishAI> ().enabled = true;
					camera.GetComponent<smoothLookAt> ().enabled = true;
					activeFish ().GetComponent<BoxCollider> ().enabled = true;
					fishingRod.SetActive (true);

					resumeTime ();
					iTween.MoveTo (gameOverPanel, gameOverPanelOriginalPos, Time.timeScale / 2);
				} else {
					helpPopUpBool = false;
					onPointerDown = false;
					progressBar.fillAmount = 0.5f;
					pauseBtn.SetActive (true);
					buttonParent.SetActive (true);
					flare.SetActive (true);
					reel.SetActive (true);
					resumeTime ();
					iTween.MoveTo (gameOverPanel, gameOverPanelOriginalPos, Time.timeScale / 2);
				}
			}
		}
	}

	/// <summary>
	/// Replaces both panels with a notice and hides both watch buttons; openGameOverPanelOnNOvideo
	/// shows the panels again but leaves the buttons hidden.
	/// </summary>
	public void noVideoAvailable()
	{
		repairRodPopUp.SetActive (false);
		gameOverPanel.SetActive (false);
		watchVideoBtn.SetActive (false);
		watchVideoBtn1.SetActive (false);
		noVideoAvailablePanel.SetActive (true);
	}
	public void openGameOverPanelOnNOvideo()
	{
		repairRodPopUp.SetActive (true);
		gameOverPanel.SetActive (true);
	}
	
	/// <summary>
	/// Each call re-activates the chosen fish and resets fishForce to 0.1 and playerForce to 0.07,
	/// and Update calls it every frame. For an entry named "GameObject" it returns the first child,
	/// while the force fields are still set on the entry itself.
	/// </summary>
	public GameObject activeFish()
	{
		fishes [fishIndex].SetActive (true);
		fishes [fishIndex].GetComponent<fishAI> ().fishForce = 0.1f;
		fishes [fishIndex].GetComponent<fishAI> ().playerForce = 0.07f;
		if (fishes [fishIndex].name == "GameObject") {
			return fishes [fishIndex].transform.GetChild (0).gameObject;
		} else {
			return fishes [fishIndex];
		}
	}
	public void setActiveFishFunc(bool isDown)
	{
		activeFish ().GetComponent<fishAI> ().update (isDown);
	}

	/// <summary>
	/// A second call while time is already frozen (pause over the help popup) keeps the speed stored
	/// by the first, so resumeTime never restores 0.
	/// </summary>
	void stopTime()
	{
		if (Time.timeScale > 0) {
			prevTimeValue = Time.timeScale;
		}
		Time.timeScale = 0;
	}
	/// <summary>
	/// Only meaningful after stopTime has saved a non-zero scale in prevTimeValue.
	/// </summary>
	void resumeTime()
	{
		Time.timeScale = prevTimeValue;
	}
	public void pause()
	{
		StartCoroutine (pauseHelper ());
	}
	/// <summary>
	/// Waits timeScale/1.8 rather than /2 so the 0.5 s scale-in finishes before the freeze; at
	/// scale 1 that is about 0.56 s.
	/// </summary>
	IEnumerator pauseHelper()
	{
		reelSound.Stop ();
		ads.ShowInterstitialFacebook ();

		pauseBtn.SetActive (false);
		buttonParent.SetActive (false);
		flare.SetActive (false);
		reel.SetActive (false);
		slider.transform.parent.gameObject.SetActive (false);
		iTween.ScaleTo (pauseScreen, Vector3.one, Time.timeScale / 2);
		yield return new WaitForSeconds (Time.timeScale / 1.8f);
		stopTime ();

	}
	public void resume()
	{
		reelSound.Stop ();
		pauseBtn.SetActive (true);
		buttonParent.SetActive (true);
		flare.SetActive (true);
		reel.SetActive (true);
		// sliderFalse is set once the slider has been hidden after the cast, so resuming does not
		// bring it back.
		if(!sliderFalse)
		{
			slider.transform.parent.gameObject.SetActive (true);
		}
		resumeTime ();
		iTween.ScaleTo (pauseScreen, Vector3.zero, Time.timeScale / 2);
	}
	int castBtnCount;
	/// <summary>
	/// Shows btnImg2 on even counts and btnImg1 on odd ones, swapping every second until the cast
	/// click cancels the Invoke.
	/// </summary>
	void animateBtnCast()
	{
		if (castBtnCount % 2 == 0) {
			btnImg1.SetActive (false);
			btnImg2.SetActive (true);
		} else {
			btnImg1.SetActive (true);
			btnImg2.SetActive (false);
		}
		castBtnCount++;
		Invoke ("animateBtnCast", 1);
	}
	int sliderCount;
	/// <summary>
	/// Rotates to -45 and +45 degrees in turn, 2 s per swing with a re-invoke every 2 s, so the
	/// slider never rests until the cast click stops it.
	/// </summary>
	void animateSlider()
	{
		
		if (sliderCount % 2 == 0) {
			
			iTween.RotateTo(slider,iTween.Hash("z",-45,"time",2f,"easeType",iTween.EaseType.easeInOutSine));
		} else {
			iTween.RotateTo(slider,iTween.Hash("z",45,"time",2f,"easeType",iTween.EaseType.easeInOutSine));
		}
		sliderCount++;
		Invoke ("animateSlider", 2f);


	}
	public void animateWhenCastClicked()
	{
		// Only the first click acts. Stopping the slider's tween fixes the angle that Update
		// scores on the next frame.
		if (!isClickedFirstTime) {
			isClickedFirstTime = true;
			Handheld.Vibrate ();
			castSound.Play ();
			throwSound.Play ();
			CancelInvoke ("animateSlider");
			iTween.Stop (slider);
			flare.SetActive (true);
			iTween.ScaleTo (flare, new Vector3 (flare.transform.localScale.x + 1, flare.transform.localScale.y + 1, flare.transform.localScale.z + 1), 0.50f);
			isFlareFading = true;

			iTween.PunchScale (buttonParent, buttonParent.transform.localScale, 0.50f);
			// Alpha 70 and 80 dim the controls until strikeSequence puts them back to 255.
			reel.GetComponentInChildren<Image> ().color = new Color32 (255, 255, 255, 70);
			buttonParent.GetComponentInChildren<Image> ().color = new Color32 (255, 255, 255, 70);
			CancelInvoke ("animateBtnCast");

			btnImg1.SetActive (false);
			btnImg2.SetActive (false);
			btnImg1.GetComponentInParent<Image> ().color = new Color32 (255, 255, 255, 80);
			iTween.RotateBy (reel, iTween.Hash ("z", 20, "time", 10));
		StartCoroutine (animateWhenCastClickedPartner());
	}
	}

	void Update()
	{
		if(isClickedFirstTime && !sliderPosChecked)
		{
			sliderPosChecked = true;
			// DeltaAngle maps the angle into -180..180 and the ranges nest, so a narrower hit
			// overrides the sprite and restarts the fly-in. Example: -8 passes all three and shows
			// buttonScore[0]; -12 stops at [1]; -20 stops at [2]; 30 shows no score.
			if(Mathf.DeltaAngle(0,slider.transform.localEulerAngles.z) > -32)
			{
				if(Mathf.DeltaAngle(0,slider.transform.localEulerAngles.z) < 23)
				{
					buttonScoreImg.GetComponent<Image> ().sprite = buttonScore [2];
					iTween.MoveFrom (buttonScoreImg, buttonScoreImgRef.transform.position, 3);
					if(Mathf.DeltaAngle(0,slider.transform.localEulerAngles.z) > -16)
					{
						if(Mathf.DeltaAngle(0,slider.transform.localEulerAngles.z) < 0)
						{
							buttonScoreImg.GetComponent<Image> ().sprite = buttonScore [1];
							
							iTween.MoveFrom (buttonScoreImg, buttonScoreImgRef.transform.position, 3);
							if(Mathf.DeltaAngle(0,slider.transform.localEulerAngles.z) > -10.6)
							{
								if(Mathf.DeltaAngle(0,slider.transform.localEulerAngles.z) < -6.7)
								{
									buttonScoreImg.GetComponent<Image> ().sprite = buttonScore [0];
									
									iTween.MoveFrom (buttonScoreImg, buttonScoreImgRef.transform.position, 3);
								}
							}
						}
					}
				}
			}
		}
		// The partner coroutine hides the flare at 0.4 s, just before alpha reaches 1.
		if (isFlareFading && alpha > 1) {
			alpha -= Time.deltaTime * 600;
			flareImage.color = new Color32 (255, 255, 255, (byte)alpha);
		}

		// The bar works only during the fight and before the fish reaches the boat. Holding fills
		// it at 1/8 per second and releasing drains it at 1/12 per second; from 0.5, holding
		// reaches 0.97 in about 3.8 s and releasing reaches 0.05 in 5.4 s.
		if (progressBar.fillAmount <= 1 && progressBar.fillAmount >= 0 && strikeSequenceBool && !moveFishToAnimatePoint) {
			// The format "f00" is the fixed-point specifier with precision 0, so the distance
			// shows as a whole number followed by "FT".
			fishDistance.text = Vector3.Distance (activeFish ().transform.position, boatPos.transform.position).ToString ("f00") + "FT";
			if (!onPointerDown) {
				progressBar.fillAmount -= Time.deltaTime / 12;
			} else {
				progressBar.fillAmount += Time.deltaTime / 8;
				// Random.Range(0,3) gives 0, 1 or 2, so the fish's health shrinks on about one
				// frame in three while the button is held.
				if (fishHealth.localScale.x > 0.01f && UnityEngine.Random.Range(0,3) > 1) {
					fishHealth.localScale = new Vector3 (fishHealth.localScale.x - Time.deltaTime / 20, fishHealth.localScale.y, fishHealth.localScale.z);
					fishHealth.localPosition = new Vector3 (fishHealth.localPosition.x - Time.deltaTime / 40, fishHealth.localPosition.y, fishHealth.localPosition.z);
				}
			}
			if (progressBar.fillAmount >= 0.7f) {
				pressImg.SetActive (false);
			} else if (progressBar.fillAmount < 0.7f) {
				pressImg.SetActive (true);
			}
		}
		if (Time.timeScale == 0) {
			watch.Stop ();
		} else if (progressBar.fillAmount <= 0.05f && strikeSequenceBool && !moveFishToAnimatePoint) {
			watch.Start ();
		} 
		if (progressBar.fillAmount > 0.05f && strikeSequenceBool && !moveFishToAnimatePoint){
			watch.Reset ();
		}
		// Two seconds in a row with the tension bar at or below 0.05 loses the fish; the stopwatch
		// keeps running only while the bar stays low, because any frame above 0.05 resets it, and
		// it stands still while time is frozen (pause, popups).
		// isGameOverType1 stops a second coroutine from starting while the first is running, and
		// the tutorial never ends this way.
		if(watch.ElapsedMilliseconds > 2000 && !isGameOverType1 && !levelManager.instance.isTutorial())
		{
			isGameOverType1 = true;
			StartCoroutine (gameOver (1));
		}

		// Overfilling ends the round outside the tutorial, while the tutorial only shows the help
		// popup. Resetting the bar to 0.5 and setting helpPopUpBool stop a trigger on every frame.
		if (progressBar.fillAmount > 0.97f && !helpPopUpBool) {
			helpPopUpBool = true;
			progressBar.fillAmount = 0.5f;
			if (levelManager.instance.isTutorial()) {
				helpPopUpfunc ();
			} else {
				StartCoroutine (gameOver (0));
			}
		}
		if (!moveFishToAnimatePoint) {
			// Within 5 units of boatPos the fight ends; the flag freezes the bar, the stopwatch
			// logic and the press shakes. The 6 s tween and the 6 s Invoke, both in scaled time,
			// end together.
			if (Vector3.Distance (activeFish ().transform.position, boatPos.transform.position) < 5) {
				moveFishToAnimatePoint = true;
				reelSound.Stop ();
				Handheld.Vibrate ();
				fishHealthParent.SetActive (false);
				activeFish ().GetComponent<BoxCollider> ().enabled = false;
				activeFish ().GetComponent<Rigidbody> ().isKinematic = true;
				activeFish ().GetComponent<fishAI> ().enabled = false;
				activeFish ().GetComponent<fishAI> ().StopAllCoroutines ();
				iTween.MoveTo (activeFish (), boatPos.transform.position, 6);
				camera.GetComponent<smoothLookAt> ().offset.y = 3;
				Invoke ("moveFishToAnimatePointFunc", 6);
			}
		}

	}
	/// <summary>
	/// StartCoroutine runs victoryScreen at once up to its first wait. The slowdown at 0.5 s then
	/// sets the scale to 0.4, so the rest of that 1 s wait lasts about 1.25 s real time.
	/// </summary>
	void moveFishToAnimatePointFunc()
	{
		Time.timeScale = 1;
		splashSound.Play ();
		buttonParent.SetActive (false);
		progressBarParent.SetActive (false);
		reel.SetActive (false);
		fishingRod.SetActive (false);
		pauseBtn.SetActive (false);
		activeFish ().transform.eulerAngles = new Vector3 (90, 0, 0);
		activeFish ().GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
		activeFish ().GetComponent<Rigidbody> ().isKinematic = false;
		activeFish ().GetComponent<Rigidbody> ().useGravity = true;
		activeFish ().GetComponent<Rigidbody> ().AddForce(Vector3.up * 850);
		camera.GetComponent<smoothLookAt> ().speed = 2;
		Invoke ("slowdownTime", 0.5f);
		StartCoroutine (victoryScreen ());
	}
	void slowdownTime()
	{
		Time.timeScale = 0.4f;
	}

	void FadeToClear()
	{
		// Each call moves twice the frame time toward clear and calls itself again after 0.01 s,
		// until alpha falls below 0.1.
		victoryFadeScreen.color = Color.Lerp(victoryFadeScreen.color, new Color(0, 0, 0, 0), 2 * Time.deltaTime);
		if (victoryFadeScreen.color.a < 0.1f)
		{
			CancelInvoke ("FadeToClear");
		} else {
			Invoke ("FadeToClear", 0.01f);
		}
	}

	public void FadeToWhite()
	{
		// Same self-invoking step toward white; victoryScreen cancels it after 1.2 s even if alpha
		// has not reached 0.999.
		victoryFadeScreen.color = Color.Lerp(victoryFadeScreen.color, Color.white, 2 * Time.deltaTime);
		if (victoryFadeScreen.color.a > 0.999f)
		{
			CancelInvoke ("FadeToWhite");
		} else {
			Invoke ("FadeToWhite", 0.01f);
		}
	}

	/// <summary>
	/// Costs rod health, flashes white, hangs the fish on the victory rope at the position
	/// transform's pose, switches to the depth-of-field camera and hands over to
	/// victoryUI.runSequence.
	/// </summary>
	IEnumerator victoryScreen()
	{
		levelManager.instance.degradeRodHealth ();
		Time.timeScale = 1;
		yield return new WaitForSeconds (1);
		FadeToWhite ();
		yield return new WaitForSeconds (1.2f);
		CancelInvoke ("FadeToWhite");
		FadeToClear ();
		activeFish ().SetActive (false);
		originalRope.SetActive (false);
		fishingRod.SetActive (true);
		activeFish ().GetComponent<Rigidbody> ().isKinematic = true;
		activeFish ().transform.SetParent (lastCylinderVictoryRope);
		activeFish ().transform.position = position.position;
		activeFish ().transform.rotation = position.rotation;
		activeFish ().transform.localScale = position.localScale;
		victoryRope.SetActive (true);
		waterSplatterImg.SetActive (true);
		iTween.MoveAdd (waterSplatterImg, iTween.Hash ("y", 100f, "time", 20));

		camera.SetActive (false);
		cameraDof.SetActive (true);
		GetComponent<victoryUI>().runSequence();

	}
	int gameOverType;
	IEnumerator gameOver(int type)
	{
		// Stored so that watchVideo knows which loss to undo.
		gameOverType = type;
		reelSound.Stop ();
		Handheld.Vibrate ();
		// Type 0 (bar overfilled): the panel slides in over 0.5 s, then time freezes and an
		// interstitial shows.
		if (type == 0) {
			levelManager.instance.degradeRodHealth ();
			pauseBtn.SetActive (false);
			buttonParent.SetActive (false);
			flare.SetActive (false);
			reel.SetActive (false);
			slider.transform.parent.gameObject.SetActive (false);
			iTween.MoveTo (gameOverPanel, gameOverPanelRef.transform.position, 0.5f);
			yield return new WaitForSeconds (0.5f);

			stopTime ();
			ads.ShowInterstitialFacebook ();
		} else {
			// Type 1 (fish escaped): while the fish is animating, it retries every 0.5 s.
			// Otherwise it saves fishLastPos for watchVideo, lets the fish drift 25 units back
			// over 4 s, and shows the gameOverTwo panel after 6 s.
			if (!activeFish ().GetComponent<fishAI> ().isAnimating) {
				fishLastPos = activeFish ().transform.position;
				levelManager.instance.degradeRodHealth ();
				camera.GetComponent<smoothLookAt> ().enabled = false;
				activeFish ().GetComponent<fishAI> ().StopAllCoroutines ();
				activeFish ().GetComponent<fishAI> ().enabled = false;
				activeFish ().GetComponent<BoxCollider> ().enabled = false;
				fishingRod.SetActive (false);
				StartCoroutine(playSoundTimes());
				iTween.MoveAdd (activeFish (), iTween.Hash ("z", -25, "time", 4, "easeType", iTween.EaseType.easeInOutSine));
				pauseBtn.SetActive (false);
				buttonParent.SetActive (false);
				flare.SetActive (false);
				reel.SetActive (false);
				slider.transform.parent.gameObject.SetActive (false);
				yield return new WaitForSeconds (6);
				gameOverPanel.GetComponent<Image>().overrideSprite = gameOverTwo;
				iTween.MoveTo (gameOverPanel, gameOverPanelRef.transform.position, 0.5f);
				yield return new WaitForSeconds (0.5f);
				stopTime ();
				ads.ShowInterstitialFacebook ();
			} else {
				yield return new WaitForSeconds (0.5f);
				StartCoroutine(gameOver(1));
			}
		}
	}

	int soundCount;
	/// <summary>
	/// soundCount is never reset, so only the first call in a scene plays the splash; the recursive
	/// call then finds the count at 1 and does nothing.
	/// </summary>
	IEnumerator playSoundTimes()
	{
		if (soundCount < 1) {
			splashSound.Play ();
			yield return new WaitForSeconds (2.5f);
			soundCount++;
			StartCoroutine(playSoundTimes());
		}
	}
	private float prevTimeValue;
	int helpPopUpCount;
	/// <summary>
	/// Even-numbered calls slide the popup in and freeze time after 1.5 s (scaled); odd-numbered
	/// calls put it back at the saved position, resume time and re-arm the overfill check.
	/// </summary>
	public void helpPopUpfunc()
	{
		if (helpPopUpCount % 2 == 0) {
			progressBarParent.SetActive (false);
			progressBar.fillAmount = 0.5f;
			helpPopUpOriginalPos = helpPopUp.transform.position;
			iTween.MoveTo (helpPopUp, helpPopUpRef.transform.position, 1.5f);
			Invoke ("stopTime", 1.5f);
		} else {
			progressBarParent.SetActive (true);
			progressBar.fillAmount = 0.5f;
			resumeTime ();
			iTween.MoveTo (helpPopUp, helpPopUpOriginalPos, 1.5f);
			helpPopUpBool = false;
		}
		helpPopUpCount++;
	}

	/// <summary>
	/// Measured from the cast click: the flare goes at 0.4 s, the slider hides at 3.4 s, and the
	/// blink prompt starts at 5.4 s.
	/// </summary>
	IEnumerator animateWhenCastClickedPartner()
	{
		reelSound.Play ();
		yield return new WaitForSeconds (0.4f);
		isFlareFading = false;
		flare.SetActive (false);
		iTween.ScaleTo (flare, Vector3.one, 0.1f);
		
		yield return new WaitForSeconds (3f);
		
		slider.transform.parent.gameObject.SetActive (false);
		sliderFalse = true;
		yield return new WaitForSeconds (2);
		animateBlink ();
		reelSound.Stop ();
	}
	int blinkCount;
	/// <summary>
	/// Eight ticks of 0.7 s blink the prompt four times. After that blinkCount is above 7, which is
	/// what lets btnSequenceAfterFirstClick start passing pointer state to the reel.
	/// </summary>
	public void animateBlink()
	{
		if (blinkCount < 8) {
			
			if (blinkCount % 2 == 0) {
				blinkImg.SetActive (true);
			} else {
				blinkImg.SetActive (false);
			}
			Invoke ("animateBlink", 0.7f);
			blinkCount++;
		} else {
			CancelInvoke ("animateBlink");
		}
	}

	int count3;
	/// <summary>
	/// The first press, even during the blink, starts the 25 s strike countdown. Each shake below
	/// has a one-in-three chance per press, and the reel turns +3 on press and -3 on release.
	/// </summary>
	public void btnSequenceAfterFirstClick(bool pointerDown)
	{
		if (!strike) {
			StartCoroutine (strikeSequence ());
			strike = true;
			Handheld.Vibrate ();
			reelSound.Play ();
		}
		if (blinkCount > 7) {
			onPointerDown = pointerDown;
			if (pointerDown) {
				blinkImg.SetActive (false);
				blinkImg.SetActive (true);
				if (UnityEngine.Random.Range(0,3) > 1 && strikeSequenceBool && !moveFishToAnimatePoint) {
					iTween.ShakePosition (fishingRod, iTween.Hash ("z", 0.05f, "time", Time.timeScale / 0.5f));
				}
				if (UnityEngine.Random.Range(0,3) > 1 && strikeSequenceBool && !moveFishToAnimatePoint) {
					iTween.ShakePosition (camera, iTween.Hash ("z", 0.1f, "time", Time.timeScale / 2.5f));
				}
				if (!moveFishToAnimatePoint) {
					iTween.ShakePosition (progressBarParent, iTween.Hash ("x", 7, "time", Time.timeScale / 3));
					iTween.Stop (reel);
					iTween.RotateBy (reel, iTween.Hash ("z", 3, "time", 20));
				}
			} else {
				if (!moveFishToAnimatePoint) {
					iTween.Stop (reel);
					iTween.RotateBy (reel, iTween.Hash ("z", -3, "time", 20));
				}
				blinkImg.SetActive (true);
				blinkImg.SetActive (false);
			}
		}
	}
	/// <summary>
	/// The 25 s wait is the bite delay. Afterwards the camera targets the fish, the controls return
	/// to full opacity, the fish AI starts, and strikeSequenceBool opens the fight in Update. The
	/// strike image slides back 9 s later.
	/// </summary>
	IEnumerator strikeSequence()
	{
		Handheld.Vibrate();
		Vector3 originalPos = strikeImg.transform.position;
		yield return new WaitForSeconds (25);
		pressImg.SetActive (true);
		camera.GetComponent<smoothLookAt> ().enabled = true;
		camera.GetComponent<smoothLookAt> ().target = activeFish ().transform;
		camera.GetComponent<smoothLookAt> ().offset.y = 0;
		reel.GetComponentInChildren<Image> ().color = new Color32 (255, 255, 255, 255);
		buttonParent.GetComponentInChildren<Image> ().color = new Color32 (255, 255, 255, 255);
		btnImg1.GetComponentInParent<Image> ().color = new Color32 (255, 255, 255, 255);

		iTween.ShakePosition(camera, iTween.Hash("x",-0.3f,"time",1.5f));
		iTween.MoveTo(strikeImg,strikeImgPos.transform.position,1.5f);
		iTween.MoveAdd(camera,iTween.Hash("z",-2f,"time",6));
		progressBarParent.SetActive (true);
		activeFish ().GetComponent<fishAI> ().enabled = true;
		fishHealthParent.SetActive (true);
		strikeSequenceBool = true;
		Handheld.Vibrate ();
		Handheld.Vibrate ();
		Handheld.Vibrate ();
		Handheld.Vibrate ();
		Handheld.Vibrate ();
		Handheld.Vibrate ();
		if (!reelSound.isPlaying) {
			reelSound.Play ();
		}
		yield return new WaitForSeconds (9);
		iTween.MoveTo(strikeImg,originalPos,1);
	}

	/// <summary>
	/// Loads build index 2 without changing the time scale; Start sets it back to 1.
	/// </summary>
	public void restartLevel()
	{
		SceneManager.LoadScene (2);
	}
	public void home()
	{
		// Resets the scale because stopTime may have left it at 0.
		Time.timeScale = 1;
		SceneManager.LoadScene (0);
	}
}
