using UnityEngine;

public class HurdleDownwardMovementController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Moves toward the player at the shared speed; zero speed freezes it.
		this.transform.Translate (Vector3.back * Globals.gameSpeed * Time.deltaTime);
		// Past z = -12 it is turned off so the pool can reuse it.
		if (this.transform.localPosition.z < -12.0f) {
			this.gameObject.SetActive (false);
		}
	}
}
