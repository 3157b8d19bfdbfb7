/*
 * Bridges C# calls to a Java class on Android. Each method looks up the current Unity activity
 * through UnityPlayer, then calls a static method of the same Java class with its strings. Init
 * also passes the activity and, after that call, logs one event; the other methods pass only their
 * strings. No state is kept between calls, since every Java handle is created and disposed within
 * the call.
 */
using UnityEngine;

public class GoogleAnalyticsAndroidManager : MonoBehaviour
{
    public static void Init(string key)
    {
        // The nested using blocks release each Java handle when the call returns, innermost first.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass gaManager = new AndroidJavaClass("com.lannelia.ga.GAManager"))
                {
                    gaManager.CallStatic("Init", activity, key);
                }
            }
        }

        // Runs after the Java Init call in the same method, so this event is sent once per Init,
        // with an empty label.
        SendEvent("Google Analytics", "Auto Instrumentation", string.Empty);
    }

    public static void SendUserId(string userId)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass gaManager = new AndroidJavaClass("com.lannelia.ga.GAManager"))
                {
                    // The activity fetched above is not passed on here; only Init hands it to
                    // Java.
                    gaManager.CallStatic("SendUserId", userId);
                }
            }
        }
    }

    public static void SendScreenName(string screenName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass gaManager = new AndroidJavaClass("com.lannelia.ga.GAManager"))
                {
                    gaManager.CallStatic("SendScreenName", screenName);
                }
            }
        }
    }

    public static void SendEvent(string category, string action, string label)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass gaManager = new AndroidJavaClass("com.lannelia.ga.GAManager"))
                {
                    // The C# SendEvent maps to the Java method named SendCustomEvent, passing
                    // category, action and label in that order.
                    gaManager.CallStatic("SendCustomEvent", category, action, label);
                }
            }
        }
    }
}
