// Stand-in for the AdMob Android plug-in: no ads are fetched or shown, the banner only raises an event.
using UnityEngine;

public class AdMobAndroidAdapter : MonoBehaviour {
	public int y_pos;

	void Start() {
		Engine.Raise("banner " + y_pos);
	}
}

public static class AdMobAndroid {
	public static void destroyBanner() {
		Engine.Raise("banner destroyed");
	}
}
