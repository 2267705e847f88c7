/*
 * Keeps one object alive across scene loads that asks native code for the advertising id. The
 * reply comes back as a pipe-separated string, and the object raises a static event with the
 * parsed result.
 */
using UnityEngine;

public class GooglePlayUtils : SA_Singleton<GooglePlayUtils> {

	public static System.Action<GP_AdvertisingIdLoadResult> ActionAdvertisingIdLoaded = delegate {};



	void Awake() {
		DontDestroyOnLoad(gameObject);
	}


	public void GetAdvertisingId() {
		AN_GooglePlayUtilsProxy.GetAdvertisingId();
	}

	//--------------------------------------
	// Callbacks
	//--------------------------------------

	void OnAdvertisingIdLoaded(string data) {

		string[] storeData = data.Split("|"[0]);

		string id = storeData[0];
		bool isLimitAdTrackingEnabled = System.Convert.ToBoolean(storeData[1]);

		GP_AdvertisingIdLoadResult result;
		// For "abc|true", the id is "abc" and the flag is true. An empty id gives a failed result
		// and drops the flag.
		if(id != null && id.Length > 0) {
			result = new GP_AdvertisingIdLoadResult(true);
			result.id = id;
			result.isLimitAdTrackingEnabled = isLimitAdTrackingEnabled;
		} else {
			result = new GP_AdvertisingIdLoadResult(false);
		}			

		ActionAdvertisingIdLoaded (result);
	}
}
