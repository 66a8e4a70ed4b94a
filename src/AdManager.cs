/*
 * Bridges Unity code to the Android activity. Each outgoing call gets the current activity from
 * com.unity3d.player.UnityPlayer and invokes a named Java method on it, but only outside the
 * editor, so in the editor every call does nothing. Two instance methods are the way back from
 * Java, and they set the static flags isVideoAvailable and didFinishWatchingVideo for game code to
 * read. A reward video follows this order: CheckIfVideoAvailable, wait for the availability
 * callback, ShowRewardVideo, then wait for the finish callback.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{

    /// <summary>
    /// Static, so the callbacks, which run on an instance, and the static callers share one value;
    /// it is set true only by IzAS_statusRewardVideo and cleared by ShowRewardVideo.
    /// </summary>
    public static bool isVideoAvailable;
    /// <summary>
    /// Set true only by IzAS_OdgledaoVideo and cleared at the start of each ShowRewardVideo, so a
    /// finish from an earlier video can't count for the new one.
    /// </summary>
    public static bool didFinishWatchingVideo;
    // ———————————————– BANNER ADD ———————————————– ///

    public static void ShowBanner()
    {
        // The Android Java bridge is not there in the editor, so the call is skipped; the same
        // guard is on every outgoing call below.
        if (Application.isEditor == false)
        {
            // Both using blocks release the Java references as soon as the call returns; the
            // activity is looked up again on every call, not cached.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The Java method name has to match a method on the activity exactly, and an
                    // empty string is passed as its one argument.
                    jo.Call("ShowBanner", ""); // jav klasa
                }
            }
        }

    }

    public static void HideBanner()
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("HideBanner", ""); // jav klasa
                }
            }
        }
    }




    // ———————————————– REWARD VIEDO ADD ———————————————– ///
    public static void CheckIfVideoAvailable()
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ImaLiVideoReward", ""); // jav klasa
                }
            }
        }
    }

    /// <summary>
    /// Takes one string, the form a message sent from native code into Unity has; the argument is
    /// never read and availability is simply marked true.
    /// </summary>
    public void IzAS_statusRewardVideo(string s)  // func ce se pozvati iz jave
    {
        isVideoAvailable = true;
    }

    public static void ShowRewardVideo()
    {
        // Both flags are cleared before the Java call, so a new availability check is needed
        // afterwards and didFinishWatchingVideo turns true only when the finish callback arrives;
        // in the editor the flags are cleared and nothing else happens.
        isVideoAvailable = false;
        didFinishWatchingVideo = false;
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ShowRewardVide0", ""); // jav klasa
                }
            }
        }
    }
    // ———————————————– REWARD VIEDO ADD ———————————————– ///


    // first start interstittial

    public static void ShowInterstitialFirstStart()
    {
        // Calls the same Java method as ShowInterstitial.
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Eclipse_Reklame", ""); // jav klasa
                }
            }
        }
    }


    // ———————————————– INTERSTITIAL ADD ———————————————– ///
    public static void ShowInterstitial()
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Eclipse_Reklame", ""); // jav klasa
                }
            }
        }
    }
    // ———————————————– INTERSTITIAL ADD ———————————————– ///

    //——————————————-FLURRY ANALITYCS EVENTS——————————————————//
    public static void FlurrySingle(string _event)
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("callFlurry_single", _event); // jav klasa
                }
            }
        }
    }

    public static void FlurryStackedEvent(string _eventName, string _event)
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Name and value are packed into one string with *** between them, e.g.
                    // "level" and "won" are sent as "level***won".
                    jo.Call("callFlurry", _eventName + "***" + _event); // jav klasa
                }
            }
        }
    }
    //——————————————-FLURRY ANALITYCS EVENTS——————————————————//


    public void IzAS_OdgledaoVideo(string s)  // func ce se pozvati iz jave
    {
        // Like the availability callback, this ignores its argument.
        didFinishWatchingVideo = true;
    }



    // ———————————————– RATE/MORE ———————————————– ///
    public void RateApp()
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Rate", ""); // jav klasa
                }
            }
        }
        // The "rated" flag is saved right after the Java call returns (at once in the editor),
        // whether or not the user actually rates.
        PlayerPrefs.SetInt("rated", 1);
        // Writes the preference now instead of leaving it to be written later.
        PlayerPrefs.Save();
    }

    public void ShareApp()
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Share", ""); // jav klasa
                }
            }
        }
    }

    public static void MoreGames()
    {
        if (Application.isEditor == false)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("More", ""); // jav klasa
                }
            }
        }
    }
    // ———————————————– RATE/MORE ———————————————– ///

}
