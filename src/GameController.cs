/*
 * Runs each round from start to finish. Starting from the menu sets the shared speed values in
 * Globals, starts hurdle spawning and fades the music in. Each point raises the speed and spawns
 * the next hurdle. A hit stops everything, then after a delay either offers a rewarded-video
 * revive or returns to the menu. A finished ad resumes the round without resetting currentScore.
 * Skipping, failing or closing the popup ends in loadMainMenuAfterAd, which saves totals and the
 * high score to PlayerPrefs and reports them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour {

	public GameObject mainMenuObj;
	public HurdlesPoolController hurdlePoolController;
	public GameObject player;
	public GameObject HUDObj;
	public Text highScoreText;
	public Text lastScoreText;
	public Text currentScoreText;
	public int highScore;
	public int currentScore;
	public GameObject hudMsgObj;
	public GameObject hitParticlesObj;
	public GameObject scoreParent;
	public AudioClip[] musics;
	public AudioSource bestScoreAudio;
	public GameObject tutorialObj;
	public bool isVideoAdAvailable;
	public GameObject watchAdPopup;
	public GameObject StorePopup;
	public GameObject MusicDisableLines;
	public GameObject SoundDisableLines;

	/// <summary>
	/// Zeroes every speed so nothing moves behind the menu, and sets the strike-through lines to
	/// match the saved switches; a missing key counts as on.
	/// </summary>
	void Awake () {
		Globals.gameSpeed = 0.0f;
		Globals.maxSpeed = 0.0f;
		Globals.minSpeed = 0.0f;
		Globals.isGameOver = false;
		Globals.internalRotSpeed = 0;
		highScore = PlayerPrefs.GetInt ("HighScore",0);
		highScoreText.text = highScore.ToString();
		lastScoreText.text = "0";
		isVideoAdAvailable = true;

		//Music management
		if (PlayerPrefs.GetInt ("Music", 1) == 0) {
			MusicDisableLines.SetActive (true);
		} else {
			MusicDisableLines.SetActive (false);
		}
			//Sound management
		if (PlayerPrefs.GetInt ("Sounds", 1) == 0) {
			SoundDisableLines.SetActive (true);
		} else {
			SoundDisableLines.SetActive (false);
		}
	}
	/// <summary>
	/// TotalGames is raised after startPooling has run, so the average computed there covers only
	/// earlier games; the count reaches 1 only on the very first start, which is when the tutorial
	/// is shown.
	/// </summary>
	public void startOnClick() {
		Globals.gameSpeed = 10.0f;
		Globals.maxSpeed = 10.0f;
		Globals.minSpeed = 0.5f;
		Globals.isGameOver = false;
		Globals.internalRotSpeed = 1;
		mainMenuObj.SetActive (false);
		hurdlePoolController.startPooling ();
		HUDObj.SetActive (true);
		player.SetActive (true);
		currentScore = 0;
		currentScoreText.text = "0";
		PlayerPrefs.SetInt ("TotalGames",(PlayerPrefs.GetInt("TotalGames",0)+1));
		if (PlayerPrefs.GetInt ("Music", 1) == 1) {
			gameObject.GetComponent<AudioSource> ().enabled = true;
			gameObject.GetComponent<AudioSource> ().clip = musics[Random.Range(0,musics.Length)];
			gameObject.GetComponent<AudioSource> ().volume = 0.0f;
			gameObject.GetComponent<AudioSource> ().Play ();
			StartCoroutine (increaseMusicVolume ());
		}
		if (PlayerPrefs.GetInt ("TotalGames", 0) == 1) {
			tutorialObj.SetActive (true);
		}
	}
	/// <summary>
	/// Raises the volume by 0.01 per frame until it passes 0.5, so the fade-in takes about 51
	/// frames.
	/// </summary>
	IEnumerator increaseMusicVolume () {
		float vol = 0.0f;
		while (vol <= 0.5f) {
			vol += 0.01f;
			gameObject.GetComponent<AudioSource> ().volume = vol;
			yield return null;
		}
		yield return null;
	}
	/// <summary>
	/// Lowers the volume from 0.5 by 0.04 per frame, about 13 frames, then disables the AudioSource
	/// so it stays silent until the next start or revive.
	/// </summary>
	IEnumerator decreaseMusicVolume () {
		float vol = 0.5f;
		while (vol >0) {
			vol -= 0.04f;
			gameObject.GetComponent<AudioSource> ().volume = vol;
			yield return null;
		}
		gameObject.GetComponent<AudioSource> ().enabled = false;
		yield return null;
	}
	/// <summary>
	/// Colors both particle bursts with the player's material color before hiding the player; the
	/// 1.2 second delay lets the burst and the music fade play before the pool is cleared.
	/// </summary>
	public void setGameOver() {
		hitParticlesObj.GetComponent<ParticleSystem> ().startColor = player.GetComponent<Renderer> ().material.GetColor ("_MainColor");
		hitParticlesObj.GetComponent<ParticleSystem> ().Emit (60);
		hitParticlesObj.transform.GetChild (0).GetComponent<ParticleSystem> ().startColor = player.GetComponent<Renderer> ().material.GetColor ("_MainColor");
		hitParticlesObj.transform.GetChild (0).GetComponent<ParticleSystem> ().Emit (1);
		player.SetActive (false);
		Globals.gameSpeed = 0.0f;
		Globals.maxSpeed = 0.0f;
		Globals.minSpeed = 0.0f;
		Globals.isGameOver = true;
		Globals.internalRotSpeed = 0.0f;
		StartCoroutine (decreaseMusicVolume ());
		Invoke ("loadMainMenu", 1.2f);
	}
	void loadMainMenu() {
		hurdlePoolController.clearPool ();
		// The revive popup only appears when a rewarded video is ready; otherwise the round ends
		// at once.
		if (Advertisement.IsReady ("rewardedVideo")) { //Show Video Ad
			watchAdPopup.SetActive (true);
		} else {
			loadMainMenuAfterAd ();
		}

	}

	/// <summary>
	/// Unlike startOnClick, this leaves currentScore and TotalGames unchanged, so the revived round
	/// continues the old score and counts as the same game.
	/// </summary>
	void startGameOnRevive () {
		Globals.gameSpeed = 10.0f;
		Globals.maxSpeed = 10.0f;
		Globals.minSpeed = 0.5f;
		Globals.isGameOver = false;
		Globals.internalRotSpeed = 1;
		mainMenuObj.SetActive (false);
		hurdlePoolController.startPooling ();
		HUDObj.SetActive (true);
		player.SetActive (true);
		watchAdPopup.SetActive (false);
		if (PlayerPrefs.GetInt ("Music", 1) == 1) {
			gameObject.GetComponent<AudioSource> ().enabled = true;
			gameObject.GetComponent<AudioSource> ().clip = musics[Random.Range(0,musics.Length)];
			gameObject.GetComponent<AudioSource> ().volume = 0.0f;
			gameObject.GetComponent<AudioSource> ().Play ();
			StartCoroutine (increaseMusicVolume ());
		}
	}
	public void loadMainMenuAfterAd () {
		HUDObj.SetActive (false);
		lastScoreText.text = currentScore.ToString ();
		mainMenuObj.SetActive (true);
		scoreParent.SetActive (true);
		// TotalScore and TotalGames together give the average in
		// HurdlesPoolController.startPooling; for example, 25 points over 4 games gives 6 by
		// integer division.
		PlayerPrefs.SetInt ("TotalScore",(PlayerPrefs.GetInt("TotalScore",0)+currentScore));
		if (currentScore > highScore) {
			highScore = currentScore;
			highScoreText.text = highScore.ToString ();
			PlayerPrefs.SetInt ("HighScore",highScore);
			if (Social.localUser.authenticated ) {
				Social.ReportScore (currentScore, "LEADERBOARD_ID_HIGH_SCORE", (bool success) => {
					// handle success or failure
				});
			}
		}
		// averageScore is the value computed when this round started, not one that includes the
		// current score.
		if (hurdlePoolController.averageScore > 0) {
			if (Social.localUser.authenticated ) {
				Social.ReportScore (hurdlePoolController.averageScore, "LEADERBOARD_ID_AVERAGE_SCORE", (bool success) => {
					// handle success or failure
				});
			}
		}
		if (PlayerPrefs.GetInt ("RemoveAds", 0) == 0) {
			GameObject.Find ("AdsManager").SendMessage ("ShowAdmobAd");
		}
	}
	public void RevivePopupCloseOnClick () {
		watchAdPopup.SetActive (false);
		loadMainMenuAfterAd ();
	}
	public void ShowRewardedVideoOnRevive () {
		watchAdPopup.SetActive (false);
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show ("rewardedVideo",options);
	}

	/// <summary>
	/// Every outcome other than Finished ends the round, so a skipped ad grants no revive.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			startGameOnRevive ();
			break;
		case ShowResult.Skipped:
			loadMainMenuAfterAd ();
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			loadMainMenuAfterAd ();
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}
	public void increaseScore() {
		// Checked before the increment, so the sound plays on the point that moves the score past
		// the stored best; with a best of 0 it plays on the first point.
		if (currentScore == highScore) {
			if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
				bestScoreAudio.Play ();
			}
		}
		currentScore += 1;
		// Each point lifts maxSpeed by 0.1, so at 20 points it is 12.
		Globals.maxSpeed += 0.1f;
		currentScoreText.text = currentScore.ToString ();
		// Every third point (3, 6, 9 and so on) enables the HUD message, which hides itself again.
		if ((currentScore%3) == 0) {
			hudMsgObj.SetActive (true);
		}
		currentScoreText.transform.localScale = new Vector3 (1.3f, 1.3f, 1.3f);
		LeanTween.scale (currentScoreText.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBack);
		// After the first timed hurdle, spawning is driven by scoring: each point spawns the next
		// one.
		hurdlePoolController.generateHurdle ();
		if (Social.localUser.authenticated ) {
			// A progress of 100 unlocks the achievement outright; because the score rises by one
			// per call, it meets each threshold once per round.
			if (currentScore == 10) { //Win Achivement a beat
				Social.ReportProgress("ACHIEVEMENT_ID_SCORE_10", 100, (bool success) => { });
			} else if (currentScore == 20) { //Win Achivement a beat
				Social.ReportProgress("ACHIEVEMENT_ID_SCORE_20", 100, (bool success) => { });
			} else if (currentScore == 30) { //Win Achivement a beat
				Social.ReportProgress("ACHIEVEMENT_ID_SCORE_30", 100, (bool success) => { });
			} else if (currentScore == 40) { //Win Achivement a beat
				Social.ReportProgress("ACHIEVEMENT_ID_SCORE_40", 100, (bool success) => { });
			} else if (currentScore == 50) { //Win Achivement a beat
				Social.ReportProgress("ACHIEVEMENT_ID_SCORE_50", 100, (bool success) => { });
			}
		}
	}
	public void RateUsOnclick() {
		//Rate on google
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.soniccube");
	}
	public void PageLikeUs () {
		//Open Facebook page
		Application.OpenURL("https://web.facebook.com/examplestudio");
	}
	/// <summary>
	/// This only flips the saved switch and its strike-through; the switch is read again before
	/// each play of bestScoreAudio.
	/// </summary>
	public void SoundBtnOnClick () {
		if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
			PlayerPrefs.SetInt ("Sounds", 0);
			SoundDisableLines.SetActive (true);
		} else {
			SoundDisableLines.SetActive (false);
			PlayerPrefs.SetInt ("Sounds", 1);
		}
	}
	/// <summary>
	/// Music that is already playing is not stopped; the switch takes effect at the next start or
	/// revive.
	/// </summary>
	public void MusicBtnOnClick () {
		if (PlayerPrefs.GetInt ("Music", 1) == 1) {
			PlayerPrefs.SetInt ("Music", 0);
			MusicDisableLines.SetActive (true);
		} else {
			MusicDisableLines.SetActive (false);
			PlayerPrefs.SetInt ("Music", 1);
		}
	}
	public void StoreBtnOnClick () {
		StorePopup.SetActive (true);
		mainMenuObj.SetActive (false);
	}
	public void StoreCloseBtnOnClick () {
		StorePopup.SetActive (false);
		mainMenuObj.SetActive (true);
	}
}
