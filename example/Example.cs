// The start: holds the scene that the Unity editor would, runs the frames, and turns typed commands
// into the clicks and collisions that reach the scripts.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public static class Example {
	/// <summary>
	/// Printed in place of the screen whenever Do turns a line down, so the user sees which
	/// commands it accepts.
	/// </summary>
	const string commands = "commands: start, pass, hit, wait S, video finished|skipped|failed, watch, close, sound, music, store, storeclose, rate, like, signin";
	/// <summary>
	/// The controller of the scene that Build made last; Do and Screen act on it, and each Build
	/// replaces it.
	/// </summary>
	static GameController gc;

	/// <summary>
	/// Builds the scene and steps one frame so that Awake, OnEnable and Start run before the first
	/// screen, then handles one line at a time until the input ends.
	/// </summary>
	static void Main () {
		Build ();
		Engine.Step ();
		Console.WriteLine (Screen ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Console.WriteLine (Do (line) ? Screen () : commands);
		}
	}
	// Drops the old scene and builds the new one, its fields filled before Awake.
	public static GameController Build () {
		// The scene, the ad outcome and the sign-in flag are static, so they are reset here;
		// otherwise a second Build, as the tests make, would inherit old objects, a pending video
		// or a signed-in user.
		Engine.Clear ();
		Advertisement.video = null;
		Social.localUser.authenticated = false;
		GameObject g = new GameObject ("GameController");
		g.AddComponent<AudioSource> ();
		gc = g.AddComponent<GameController> ();
		gc.musics = new AudioClip [3];
		for (int i = 0; i < 3; i++) {
			// Three clips, named Music1 to Music3.
			gc.musics [i] = new AudioClip { name = "Music" + (i + 1) };
		}
		gc.mainMenuObj = Make ("MainMenu");
		gc.scoreParent = Make ("Scores", gc.mainMenuObj);
		gc.highScoreText = Make ("HighScore", gc.scoreParent).AddComponent<Text> ();
		gc.lastScoreText = Make ("LastScore", gc.scoreParent).AddComponent<Text> ();
		gc.MusicDisableLines = Make ("MusicDisableLines", gc.mainMenuObj);
		gc.SoundDisableLines = Make ("SoundDisableLines", gc.mainMenuObj);
		// The HUD, its message, the player and the popups start inactive, so only the main menu
		// and its children show until a click turns them on.
		gc.HUDObj = Make ("HUD", null, false);
		gc.currentScoreText = Make ("Score", gc.HUDObj).AddComponent<Text> ();
		gc.hudMsgObj = Make ("HUDMessage", gc.HUDObj, false);
		HUDMessageController msg = gc.hudMsgObj.AddComponent<HUDMessageController> ();
		msg.msgText = gc.hudMsgObj.AddComponent<Text> ();
		msg.msgs = new string [] { "Nice!", "Great!", "Awesome!" };
		gc.player = Make ("Player", null, false);
		gc.player.AddComponent<Renderer> ().material.SetColor ("_MainColor", new Color (0.2f, 0.6f, 1, 1));
		gc.hitParticlesObj = Make ("HitParticles");
		gc.hitParticlesObj.AddComponent<ParticleSystem> ();
		Make ("HitFlash", gc.hitParticlesObj).AddComponent<ParticleSystem> ();
		GameObject hurdles = Make ("Hurdles");
		HurdlesPoolController pool = gc.hurdlePoolController = hurdles.AddComponent<HurdlesPoolController> ();
		pool.gc = gc;
		// Six groups, Group0 to Group5, each holding two inactive hurdles for the pool to turn on.
		for (int i = 0; i < 6; i++) {
			GameObject group = Make ("Group" + i, hurdles);
			Make ("Hurdle", group, false).AddComponent<HurdleDownwardMovementController> ();
			Make ("Hurdle", group, false).AddComponent<HurdleDownwardMovementController> ();
		}
		// Both markers carry the mover as well, so Show prints their z the way it prints a
		// hurdle's.
		pool.bestScoreObj = Make ("BestScore", null, false);
		pool.bestScoreObj.AddComponent<HurdleDownwardMovementController> ();
		pool.averageScoreObj = Make ("AverageScore", null, false);
		pool.averageScoreObj.AddComponent<HurdleDownwardMovementController> ();
		gc.bestScoreAudio = Make ("BestScoreSound").AddComponent<AudioSource> ();
		gc.bestScoreAudio.clip = new AudioClip { name = "BestScoreSound" };
		gc.tutorialObj = Make ("Tutorial", null, false);
		gc.watchAdPopup = Make ("WatchAdPopup", null, false);
		gc.StorePopup = Make ("StorePopup", null, false);
		Make ("AdsManager").AddComponent<AdsManager> ();
		return gc;
	}
	static GameObject Make (string name, GameObject parent = null, bool active = true) {
		GameObject obj = new GameObject (name);
		if (parent != null) obj.transform.parent = parent.transform;
		obj.SetActive (active);
		return obj;
	}
	// Carries out one typed command and lets one frame pass; false, changing nothing, for an unknown one.
	public static bool Do (string line) {
		// Only the first two words count; on a blank line words is empty, FirstOrDefault gives
		// null and the default case refuses the line.
		string [] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words [1] : "";
		switch (words.FirstOrDefault ()) {
		case "start": gc.startOnClick (); break;
		case "pass": gc.increaseScore (); break;
		case "hit": gc.setGameOver (); break;
		case "wait":
			if (!float.TryParse (arg, out float seconds)) return false;
			// Counting from 1 leaves one frame for the Step after the switch, so wait S runs S*60
			// frames in all: wait 1 runs 59 here plus 1, one second at 1/60 s a frame; zero or
			// less still runs that single frame.
			for (int i = 1; i < seconds * 60; i++) Engine.Step ();
			break;
		case "video":
			// TryParse ignores case but also accepts plain numbers, so "video 7" parses to an
			// undefined value that IsDefined then turns away.
			if (!Enum.TryParse (arg, true, out ShowResult result) || !Enum.IsDefined (result)) return false;
			// Sets how the next rewarded video will end; until this is set, no video is ready.
			Advertisement.video = result;
			break;
		case "watch": gc.ShowRewardedVideoOnRevive (); break;
		case "close": gc.RevivePopupCloseOnClick (); break;
		case "sound": gc.SoundBtnOnClick (); break;
		case "music": gc.MusicBtnOnClick (); break;
		case "store": gc.StoreBtnOnClick (); break;
		case "storeclose": gc.StoreCloseBtnOnClick (); break;
		case "rate": gc.RateUsOnclick (); break;
		case "like": gc.PageLikeUs (); break;
		// Only flips the sign-in flag, as if the platform had signed the user in.
		case "signin": Social.localUser.authenticated = true; break;
		default: return false;
		}
		Engine.Step ();
		return true;
	}
	// Every active object depth first, a Text with its value, a hurdle or marker with its z; then the music.
	static string Screen () {
		// Starts from the root objects in the order they were made and lets Show walk down each
		// tree.
		string screen = string.Concat (Engine.objects.Where (o => o.transform.parent == null).Select (o => Show (o.transform)));
		AudioSource music = gc.GetComponent<AudioSource> ();
		// The music shows only while the controller's AudioSource plays, as its clip name and its
		// volume to two places.
		if (music.isPlaying) screen += " | " + music.clip.name + " " + music.volume.ToString ("0.00");
		return screen.Trim ();
	}
	static string Show (Transform t) {
		GameObject obj = t.gameObject;
		// An inactive object hides itself and its whole subtree.
		if (!obj.activeSelf) return "";
		Text text = obj.GetComponent<Text> ();
		string shown = " " + obj.name;
		if (text != null) {
			shown += "=\"" + text.text + "\"";
		} else if (obj.GetComponent<HurdleDownwardMovementController> () != null) {
			// The z of a hurdle or marker gets one decimal, enough to watch it close in.
			shown += "@" + t.localPosition.z.ToString ("0.0");
		}
		for (int i = 0; i < t.childCount; i++) shown += Show (t.GetChild (i));
		return shown;
	}
}
