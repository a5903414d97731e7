/*
 * Spawns hurdles by reactivating pooled grandchildren and places best-score and average-score
 * markers beyond them. startPooling schedules the first hurdle after 1 to 2 seconds, and
 * GameController.increaseScore triggers the later ones. clearPool cancels pending spawns and hides
 * the hurdles and markers.
 */
using UnityEngine;

public class HurdlesPoolController : MonoBehaviour {

	public GameObject bestScoreObj;
	public GameController gc;
	public GameObject averageScoreObj;
	public int averageScore;
	private int numberOfHurdles;
	public void startPooling () {
		Invoke ("generateHurdle", Random.Range (1.0f, 2.0f));
		if (PlayerPrefs.GetInt ("TotalGames", 0) > 0) {
			// Integer average of earlier games, for example 25 points over 4 games gives 6; it is
			// skipped while no game has been counted, which avoids dividing by zero.
			averageScore = PlayerPrefs.GetInt ("TotalScore", 0) / PlayerPrefs.GetInt ("TotalGames", 0);
		}
	}
	public void clearPool () {
		CancelInvoke ();
		for (int i = 0; i < this.transform.childCount; i++) {
			Transform child = this.transform.GetChild (i);
			for (int j = 0; j < child.childCount; j++) {
				child.GetChild (j).gameObject.SetActive (false);
			}
		}
		bestScoreObj.SetActive (false);
		averageScoreObj.SetActive (false);
	}
	public void generateHurdle() {
		// Stops a spawn that is still pending from reviving a hurdle after a hit.
		if (Globals.isGameOver) {
			return;
		}
		// Scores 0 to 2 pick from the first 2 groups, 3 to 10 from the first 4, and above 10 from
		// all of them.
		if (gc.currentScore > 10) {
			numberOfHurdles = this.transform.childCount;
		} else if (gc.currentScore < 3) {
			numberOfHurdles = 2;
		} else if (gc.currentScore <= 10) {
			numberOfHurdles = 4;
		}
		int generateThisHurdle = Random.Range (0, numberOfHurdles);
		Transform parentObj = this.transform.GetChild (generateThisHurdle);
		Transform hurdleObj = parentObj.GetChild(0);
		float distFromPlayer = Random.Range (15, 20);
		hurdleObj.localPosition = new Vector3 (0, 0, distFromPlayer);
		// Moving the used hurdle to the end means the next GetChild(0) on this group returns a
		// different one, so the group is cycled through.
		hurdleObj.SetAsLastSibling ();
		hurdleObj.gameObject.SetActive (true);
		// At most one marker is placed per hurdle, with the best score taking precedence; each
		// marker sits 5 units beyond the hurdle.
		if (PlayerPrefs.GetInt ("HighScore", 0) > 0 && (gc.currentScore == PlayerPrefs.GetInt ("HighScore", 0))) {
			bestScoreObj.transform.position = new Vector3 (0, 0, (distFromPlayer + 5.0f));
			bestScoreObj.SetActive (true);
		} else if ((gc.currentScore+1) == averageScore) {
			averageScoreObj.transform.position = new Vector3 (0, 0, (distFromPlayer + 5.0f));
			averageScoreObj.SetActive (true);
		}
	}
}
