/*
 * Forwards analytics events to a Google Analytics component. Start stores the instance, looks up
 * the component on the same GameObject when none is assigned, and calls Init. Init turns on Google
 * Analytics tracking because TrackNetworks lists it. Until Start has run, Track finds no instance
 * and drops the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackMgr : MonoBehaviour
{
    /// <summary>
    /// Only networks named here get their flag set in Init, and the list holds Google Analytics
    /// alone.
    /// </summary>
    private static List<string> TrackNetworks = new List<string>() { TrackMgr.GOOGLE_ANALYTICS };
    static TrackMgr instance = null;

    const string GOOGLE_ANALYTICS = "GoogleAnalytics";
    const string FLURRY_ANALYTICS = "FlurryAnalytics";

    static bool isInitialized = false;
    static bool isTrackGoogleAnalytics = false;
    static bool isTrackFlurryAnalytics = false;

    public GoogleAnalyticsV3 googleAnalytics;

    public static void Track (string category, string action, string label, int value)
    {
        if (TrackMgr.instance != null)
        {
            if (isTrackGoogleAnalytics && TrackMgr.instance.googleAnalytics != null)
                TrackMgr.instance.googleAnalytics.LogEvent(category, action, label, value);
        }
    }

    public static void TrackUserID(string id)
    {
    }

    public static void TrackUserAge(int age)
    {
    }

    public static void TrackUserGender(string gender)
    {
    }

    private static void Init ()
    {
        if (!isInitialized)
        {
            isInitialized = true;

            if (TrackNetworks.Contains(GOOGLE_ANALYTICS))
                isTrackGoogleAnalytics = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        instance = this;

        if (googleAnalytics == null)
        {
            googleAnalytics = this.gameObject.GetComponent<GoogleAnalyticsV3>();
            // bundleVersion is set only when the component is found here, not when it was assigned
            // in the inspector.
            googleAnalytics.bundleVersion = BundleVersionCurrent.version;
        }

        Init();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
