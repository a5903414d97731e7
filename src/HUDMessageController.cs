/*
 * Each time it is enabled, shows a random entry from msgs with a pop from 1.3 to normal size, then
 * deactivates itself after 1.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDMessageController : MonoBehaviour {
	public string[] msgs;
	public Text msgText;
	// Use this for initialization
	void OnEnable () {
		msgText.text = msgs [Random.Range (0, msgs.Length)];
		this.transform.localScale = new Vector3 (1.3f, 1.3f, 1.3f);
		LeanTween.scale (this.gameObject, Vector3.one, 0.3f).setEase (LeanTweenType.easeOutBack);
		Invoke ("disableObj", 1.3f);
	}
	void disableObj () {
		this.gameObject.SetActive (false);
	}
}
