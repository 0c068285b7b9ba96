using UnityEngine;

public class Test : MonoBehaviour {

	AndroidJavaObject vibrate;
	AndroidJavaObject activityContext;

	void Start () 
	{
	        // Runs the Java bridge setup only once per component and needs the Android player
	        // class to be present.
	        if(vibrate == null)
	        {
	            //create a unity player object and get the current activity - Reference to the android current activity
	            using(AndroidJavaClass playerClass  = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	            {
	                activityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
	            }
	            
	            //create an android java class object - reference to my own android plugin code
	            using(AndroidJavaClass javaClass =  new  AndroidJavaClass("com.IxroRex.zombiesmasher.Bridge"))
	            {
	                if(javaClass != null)
	                {
	                    // The bridge singleton must receive the activity context before QVibrate
	                    // is called.
	                    vibrate = javaClass.CallStatic<AndroidJavaObject>("instance");
	                    vibrate.Call("setContext", activityContext);
	                    vibrate.Call("QVibrate");
	                }
	            }
	        }
	}
}
