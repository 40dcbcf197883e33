/*
 * Keeps one instance alive across scene loads. When Escape (Android's back button) is pressed, it
 * launches another installed app package through the Android package manager.
 */
using UnityEngine;

public class HandleDaydreamClosing : MonoBehaviour {
	static HandleDaydreamClosing _instance;
	
	// Use this for initialization
	void Awake () {
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			// A duplicate from a later scene destroys itself at once, so only the first instance
			// handles Escape.
			DestroyImmediate(gameObject);
			
			return;
		}
		
		if (this != null && gameObject != null)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			print ("HandleDaydreamClosing : Quit");
			StartPackage("com.brinelindigital.vrsecardboard");
		}
	}
	
	void StartPackage(string package)
	{	
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// getLaunchIntentForPackage returns null when that package is not installed.
		AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getLaunchIntentForPackage", package);
		activity.Call ("startActivity", intent);
	}
}
