/*
 * Shares an image file and a text through the Android share sheet after a delay. The static Share
 * starts a coroutine on the registered instance. The coroutine waits, then calls the instance
 * Share with Data.m_link as the URL. That method builds an ACTION_SEND intent with the file as a
 * stream and the text plus URL as extra text, then opens a chooser from Unity's current activity.
 */
using System.Collections;
using System.Collections.Generic;
using static Bloop.Game;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to wake; the static Share runs its coroutine on it.
    /// </summary>
    private static NativeShare Instance;

    private void Awake()
    {
        // Later instances leave Instance unchanged, so the first one stays in use.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public static void Share(string p_text, string p_filePath, float p_delay)
    {
        // The delay goes through WaitForSeconds, so it is counted in scaled game time.
        Instance.StartCoroutine(Instance.delayedShare(p_text, p_filePath, Data.m_link, p_delay));
    }

    private IEnumerator delayedShare(string p_text, string p_filePath, string p_url, float p_delay)
    {
        yield return new WaitForSeconds(p_delay);
        Share(p_text, p_filePath, p_url);
    }

	public void Share(string shareText, string imagePath, string url, string subject = "")
	{
		// The URL is joined after a single space, so an empty url leaves a trailing space.
		shareText = shareText + " " + url;

        AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
        intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + imagePath);

        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);

        // The MIME type is fixed to PNG, which matches the EncodeToPNG files ScreenshotSystem
        // writes.
        intentObject.Call<AndroidJavaObject> ("setType", "image/png");
        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

        // subject becomes the chooser title and is empty by default.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, subject);
        currentActivity.Call ("startActivity", chooser);
	}
}
