/*
 * Drives the game through the same typed commands as the console example and checks the scene, the
 * log and the saved prefs after each one. The constructor deletes the prefs file, sends the
 * console to a StringWriter and builds a scene. Open rebuilds the scene but keeps the prefs, which
 * stands for restarting the game. Do fails the test on any refused command, On asks whether a
 * named object is active in the hierarchy, and Start clicks start and steps until the first hurdle
 * shows. Frames, prefs, Globals and the console are process-wide, so tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// A test for each thing the game does, then the rules they rest on, each on a fresh scene from the example.
public class GameTests {
	GameController gc;
	readonly StringWriter log = new StringWriter ();

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts with no saved prefs, an empty
	/// log and a fresh scene.
	/// </summary>
	public GameTests () {
		PlayerPrefs.DeleteAll ();
		Console.SetOut (log);
		Open ();
	}
	/// <summary>
	/// The one Step runs Awake and Start, so the menu already shows the saved scores when a test
	/// first looks.
	/// </summary>
	void Open () {
		gc = Example.Build ();
		Engine.Step ();
	}
	void Do (params string [] lines) {
		foreach (string line in lines) Assert.True (Example.Do (line));
	}
	static bool On (string name) {
		return GameObject.Find (name) != null;
	}
	static List<Transform> Hurdles () {
		return Engine.objects.Where (o => o.name == "Hurdle" && o.activeInHierarchy).Select (o => o.transform).ToList ();
	}
	/// <summary>
	/// The Step inside Do counts as frame 1, so the result is the number of frames that passed
	/// until a hurdle became active.
	/// </summary>
	int Start () {
		Do ("start");
		int frames = 1;
		for (; Hurdles ().Count == 0; frames++) Engine.Step ();
		return frames;
	}
	void Passes (int count) {
		for (int i = 0; i < count; i++) Do ("pass");
	}

	[Fact]
	public void OpenShowsTheSavedState () {
		PlayerPrefs.SetInt ("HighScore", 7);
		PlayerPrefs.SetInt ("Music", 0);
		Open ();
		Assert.Equal ("7", gc.highScoreText.text);
		Assert.Equal ("0", gc.lastScoreText.text);
		Assert.True (On ("MusicDisableLines"));
		Assert.False (On ("SoundDisableLines"));
		Assert.Equal (0, Globals.gameSpeed);
	}
	[Fact]
	public void StartShowsTheRunAndTheFirstHurdle () {
		int frames = Start ();
		Assert.False (On ("MainMenu"));
		Assert.Equal ("0", gc.currentScoreText.text);
		Assert.True (On ("Player") && On ("Tutorial"));
		Assert.Equal ((10, 10, 0.5f), (Globals.gameSpeed, Globals.maxSpeed, Globals.minSpeed));
		Assert.Equal (1, PlayerPrefs.GetInt ("TotalGames", 0));
		// At 60 frames a second, the first hurdle comes between about one and two seconds after
		// start.
		Assert.InRange (frames, 59, 121);
		Transform hurdle = Hurdles ().Single ();
		Assert.Contains (hurdle.parent.gameObject.name, new [] { "Group0", "Group1" });
		Assert.Contains (hurdle.localPosition.z, new [] { 15f, 16, 17, 18, 19 });
		AudioSource music = gc.GetComponent<AudioSource> ();
		Assert.True (music.isPlaying && gc.musics.Contains (music.clip));
		Assert.InRange (music.volume, 0.505f, 0.515f);
		// With TotalGames saved as 1, a rebuilt game no longer shows the tutorial on start.
		Open ();
		Do ("start");
		Assert.False (On ("Tutorial"));
	}
	[Fact]
	public void HurdlesComeTowardThePlayer () {
		Start ();
		Transform hurdle = Hurdles ().Single ();
		float z = hurdle.localPosition.z;
		Do ("wait 1");
		// At gameSpeed 10, a hurdle moves 10 along z in the 60 frames of one second.
		Assert.Equal (z - 10, hurdle.localPosition.z, 0.01f);
		Do ("wait 2.5");
		Assert.Empty (Hurdles ());
		// After the hit the new hurdle's z stays put, because the speed has dropped to 0.
		Do ("pass", "hit");
		z = Hurdles ().Single ().localPosition.z;
		Do ("wait 1");
		Assert.Equal (z, Hurdles ().Single ().localPosition.z);
	}
	[Fact]
	public void PassScoresAndBringsTheNextHurdle () {
		Start ();
		Do ("pass");
		Assert.Equal ("1", gc.currentScoreText.text);
		// The score text pops above 1.2 in scale, and half a second later it is back to exactly 1.
		Assert.True (gc.currentScoreText.transform.localScale.x > 1.2f);
		// Each point raises maxSpeed by 0.1, starting from 10.
		Assert.Equal (10.1f, Globals.maxSpeed, 0.001f);
		Assert.Equal (2, Hurdles ().Count);
		Do ("wait 0.5");
		Assert.Equal (1, gc.currentScoreText.transform.localScale.x);
		// The third point shows the HUD message, and it is off again 1.3 seconds later.
		Passes (2);
		Assert.True (On ("HUDMessage"));
		Do ("wait 1.3");
		Assert.False (On ("HUDMessage"));
	}
	[Fact]
	public void HitBurstsAndClearsThePool () {
		Start ();
		Do ("pass", "hit");
		// Both bursts take the colour that the example set on the player's material.
		Assert.Contains ("HitParticles emits 60 RGBA(0.2, 0.6, 1, 1)", log.ToString ());
		Assert.Contains ("HitFlash emits 1 RGBA(0.2, 0.6, 1, 1)", log.ToString ());
		Assert.False (On ("Player"));
		Assert.Equal ((0, 0, 0), (Globals.gameSpeed, Globals.maxSpeed, Globals.minSpeed));
		// One second after the hit the hurdles are still up; by 1.2 seconds the pool is cleared
		// and the menu is back, which is why other tests wait 1.2.
		Do ("wait 1");
		Assert.False (gc.GetComponent<AudioSource> ().isPlaying);
		Assert.NotEmpty (Hurdles ());
		Do ("wait 0.2");
		Assert.Empty (Hurdles ());
		Assert.True (On ("MainMenu"));
	}
	[Fact]
	public void RunEndShowsAndSavesTheScore () {
		Start ();
		Passes (3);
		Do ("hit", "wait 1.2");
		Assert.False (On ("HUD"));
		Assert.Equal (("3", "3"), (gc.lastScoreText.text, gc.highScoreText.text));
		Assert.Equal (3, PlayerPrefs.GetInt ("TotalScore", 0));
		Assert.Contains ("shows the AdMob interstitial", log.ToString ());
		Open ();
		Assert.Equal ("3", gc.highScoreText.text);
	}
	[Fact]
	public void ReviveGoesOnWithTheScore () {
		Start ();
		Passes (2);
		// The video outcome is set before the hit so that an ad is ready when the run ends, and
		// the offer pops up instead of the menu.
		Do ("video finished", "hit", "wait 1.2");
		Assert.True (On ("WatchAdPopup") && !On ("MainMenu"));
		Do ("watch");
		Assert.False (On ("WatchAdPopup"));
		Assert.True (On ("Player") && On ("HUD") && gc.GetComponent<AudioSource> ().isPlaying);
		Assert.Equal ("2", gc.currentScoreText.text);
		// A revive carries on the same game, so TotalGames stays at 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("TotalGames", 0));
		Do ("wait 2");
		Assert.NotEmpty (Hurdles ());
	}
	[Theory]
	[InlineData ("video skipped", "watch")]
	[InlineData ("video failed", "watch")]
	[InlineData ("video finished", "close")]
	public void EveryOtherEndOfTheOfferEndsTheRunOnce (string video, string click) {
		Start ();
		Passes (2);
		Do (video, "hit", "wait 1.2", click);
		Assert.True (On ("MainMenu") && !On ("WatchAdPopup") && !On ("Player"));
		Assert.Equal (2, PlayerPrefs.GetInt ("TotalScore", 0));
	}
	[Fact]
	public void SoundButtonTogglesAtOnce () {
		PlayerPrefs.SetInt ("HighScore", 1);
		Open ();
		Do ("sound");
		Assert.True (On ("SoundDisableLines"));
		Start ();
		Do ("pass");
		// The first pass makes the score 1, which only ties the saved 1; the second pass, after
		// the second toggle, reaches 2, beats it and plays the sound.
		Assert.DoesNotContain ("plays BestScoreSound", log.ToString ());
		Do ("sound", "pass");
		Assert.Equal (1, PlayerPrefs.GetInt ("Sounds", 0));
		Assert.Contains ("plays BestScoreSound", log.ToString ());
	}
	[Fact]
	public void MusicButtonTakesEffectOnTheNextRun () {
		// The music toggle shows at once, but only the next start reads it: off before the first
		// run, on again before the second.
		Do ("music");
		Assert.True (On ("MusicDisableLines"));
		Do ("start");
		Assert.False (gc.GetComponent<AudioSource> ().isPlaying);
		Do ("hit", "wait 1.2", "music");
		Assert.False (On ("MusicDisableLines"));
		Do ("start");
		Assert.True (gc.GetComponent<AudioSource> ().isPlaying);
	}
	[Fact]
	public void StoreOpensInPlaceOfTheMenu () {
		Do ("store");
		Assert.True (On ("StorePopup") && !On ("MainMenu"));
		Do ("storeclose");
		Assert.True (!On ("StorePopup") && On ("MainMenu"));
	}
	[Fact]
	public void LinksOpenTheirPages () {
		Do ("rate", "like");
		Assert.Matches ("opens https://play.google.com/.*\nopens https://web.facebook.com/", log.ToString ());
	}
	[Theory]
	[InlineData (2, 2)]
	[InlineData (3, 4)]
	[InlineData (10, 4)]
	[InlineData (11, 6)]
	public void HurdleGroupsWidenWithTheScore (int score, int groups) {
		// Across 100 draws at a given score, the chosen group names must be exactly Group0 up to
		// the expected count: 2 groups for score 2, 4 for scores 3 and 10, and 6 for 11.
		HashSet<string> seen = new HashSet<string> ();
		gc.currentScore = score;
		for (int i = 0; i < 100; i++) {
			// Clearing first leaves one active hurdle, so Single picks the one just generated.
			gc.hurdlePoolController.clearPool ();
			gc.hurdlePoolController.generateHurdle ();
			seen.Add (Hurdles ().Single ().parent.gameObject.name);
		}
		Assert.Equal (Enumerable.Range (0, groups).Select (g => "Group" + g), seen.Order ());
	}
	[Fact]
	public void AverageMarkerComesFivePastTheHurdleThatReachesIt () {
		PlayerPrefs.SetInt ("TotalScore", 95);
		PlayerPrefs.SetInt ("TotalGames", 10);
		Do ("start");
		// 95 points over 10 games give an average of 9, so with the score at 8 the next hurdle is
		// the one whose point reaches it.
		Assert.Equal (9, gc.hurdlePoolController.averageScore);
		gc.currentScore = 8;
		gc.hurdlePoolController.generateHurdle ();
		Assert.Equal (Hurdles ().Single ().position.z + 5, GameObject.Find ("AverageScore").transform.position.z);
	}
	[Fact]
	public void BestScoreMarkerAndSoundComeOnThePointThatBeatsIt () {
		PlayerPrefs.SetInt ("HighScore", 2);
		Open ();
		Start ();
		Do ("pass");
		// With a high score of 2 the marker is still off after the first point; after the second
		// it sits 5 past one of the active hurdles.
		Assert.False (On ("BestScore"));
		Do ("pass");
		Assert.Contains (Hurdles (), h => Math.Abs (h.position.z + 5 - GameObject.Find ("BestScore").transform.position.z) < 0.01f);
		Assert.DoesNotContain ("plays BestScoreSound", log.ToString ());
		Do ("pass");
		// Only the third point beats the record of 2, and it is the one that plays the sound.
		Assert.Contains ("plays BestScoreSound", log.ToString ());
		Do ("hit", "wait 1.2");
		// The marker is put away when the run ends.
		Assert.False (On ("BestScore"));
	}
	[Fact]
	public void RemoveAdsHidesTheInterstitial () {
		PlayerPrefs.SetInt ("RemoveAds", 1);
		Start ();
		Do ("hit", "wait 1.2");
		Assert.True (On ("MainMenu"));
		// With RemoveAds set to 1, the run ends straight in the menu and no interstitial line is
		// logged.
		Assert.DoesNotContain ("interstitial", log.ToString ());
	}
	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void ReportsOnlyWhenSignedIn (bool signIn) {
		// The saved 10 points over 2 games make the average of 5 that goes to the average
		// leaderboard, and 50 becomes the reported high score.
		PlayerPrefs.SetInt ("TotalScore", 10);
		PlayerPrefs.SetInt ("TotalGames", 2);
		if (signIn) Do ("signin");
		Start ();
		for (int score = 1; score <= 50; score++) {
			Do ("pass");
			// Signed in, one achievement is reported at 100 for each ten points, so the count of
			// those lines is score / 10; signed out there are none.
			Assert.Equal (signIn ? score / 10 : 0, log.ToString ().Split ("at 100").Length - 1);
		}
		Do ("hit", "wait 1.2");
		IEnumerable<string> reports = new [] { 10, 20, 30, 40, 50 }.Select (s => "reports ACHIEVEMENT_ID_SCORE_" + s + " at 100")
			.Append ("reports 50 to LEADERBOARD_ID_HIGH_SCORE").Append ("reports 5 to LEADERBOARD_ID_AVERAGE_SCORE");
		// The reports must come in this order, achievements then high score then average, and
		// there must be no other lines starting with "reports".
		Assert.Equal (signIn ? reports : new string [0], log.ToString ().Split ('\n').Where (l => l.StartsWith ("reports")));
	}
}
