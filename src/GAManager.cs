/*
 * Static wrapper that initialises the Android analytics tracker with a tracking id and reports
 * screen names.
 */
using UnityEngine;

public class GAManager : MonoBehaviour
{
	private static GoogleAnalyticsV4 GA
    {
        get
        {
            return GoogleAnalyticsV4.getInstance();
        }
    }



	public static void startApp(){
		GoogleAnalyticsAndroidManager.Init ("YOUR_GA_TRACKING_ID");
	}

	public static void sendScreen(string name){
		GoogleAnalyticsAndroidManager.SendScreenName (name);
	}
}
