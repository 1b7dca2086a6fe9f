/*
 * Keeps a single persistent instance that repeatedly sends a request while the game is not
 * started. From each response it reads the Date header to measure clock drift and the error state
 * to set the online flag. Results live in static fields for any caller to read.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;


/*
The Network system handle ping to check the internet status
*/
public class NetworkSystem : MonoBehaviour
{
    static NetworkSystem Instance;

    UnityWebRequest request;
    public static bool isOnline;

    /// <summary>
    /// A negative difference, where the local clock is behind the header date, always counts as
    /// synchronized.
    /// </summary>
    public static bool TimeSynchronized
    {
        get { return TimeDiffMinutes <= 90; }
    }

    public static DateTime CurrentDate;
    public static double TimeDiffMinutes;
    public float pingInterval = 3.0f;


    // Start is called before the first frame update
    void Start()
    {
        // Only the first instance starts the loop and survives scene loads; later instances do
        // nothing.
        if (Instance == null)
        {
            Instance = this;
            StartCoroutine(Ping());
            DontDestroyOnLoad(gameObject);
        }
    }

    IEnumerator Ping()
    {
        while (true)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(""))
            {
                if (!GameController.IsStarted)
                {
                    yield return request.SendWebRequest();

                    string strDate = request.GetResponseHeader("Date");
                    if (!string.IsNullOrEmpty(strDate))
                    {
                        CurrentDate = DateTime.Parse(strDate);

                        var dtNow = DateTime.UtcNow;
                        dtNow = dtNow.ToUniversalTime();

                        // Minutes the local UTC clock is ahead of the header date.
                        TimeDiffMinutes = dtNow.Subtract(CurrentDate.ToUniversalTime()).TotalMinutes;
                    }

                    isOnline = !request.isNetworkError && !request.isHttpError;
                }

                // Waits between attempts even while the game is running, so no request goes out
                // during play.
                yield return new WaitForSeconds(pingInterval);
            }
        }
    }
}
