// A small working replacement of the LeanTween tween library: scale moves localScale frame by frame
// from where it was to the target, eased, and ends on the target.
using System;
using System.Collections;
using UnityEngine;

public enum LeanTweenType { easeOutBack }

public class LTDescr {
	internal bool easeOutBack;

	public LTDescr setEase (LeanTweenType ease) {
		easeOutBack = ease == LeanTweenType.easeOutBack;
		return this;
	}
}

public static class LeanTween {
	public static LTDescr scale (GameObject obj, Vector3 to, float time) {
		LTDescr tween = new LTDescr ();
		Engine.Run (Scale (obj.transform, obj.transform.localScale, to, time, tween));
		return tween;
	}
	static IEnumerator Scale (Transform t, Vector3 from, Vector3 to, float time, LTDescr tween) {
		for (float done = 0; done < 1; ) {
			yield return null;
			done = Math.Min (1, done + Time.deltaTime / time);
			float x = done - 1;
			t.localScale = from + (to - from) * (tween.easeOutBack ? 1 + 2.70158f * x * x * x + 1.70158f * x * x : done);
		}
	}
}
