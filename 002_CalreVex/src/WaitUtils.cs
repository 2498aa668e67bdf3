/*
 * Pairs each fixed delay in seconds with one read-only WaitForSeconds, built once when the class
 * is first used; callers pick the field for the delay they want, and a delay that is not listed
 * needs a new field.
 */
using UnityEngine;

/// <summary>
/// Shared yield instructions, so coroutines do not allocate a new wait each time. WaitForSeconds holds
/// no per-use state, so one instance serves every coroutine.
/// </summary>
public static class WaitUtils
{
    /// <summary>Resumes at the end of the frame; yielded in a loop it steps once per frame.</summary>
    public static readonly WaitForEndOfFrame WaitForFrame = new WaitForEndOfFrame();

    /// <summary>
    /// WaitForSeconds counts scaled time, so these waits never finish while Time.timeScale is 0,
    /// and at 0.5 a 1f wait takes two real seconds. A coroutine resumes on the first frame after
    /// the delay has passed. At 60 fps, about 16.7 ms a frame, both 0.01f and 0.015f resume on the
    /// very next frame.
    /// </summary>
    public static readonly WaitForSeconds Wait0p01Sec = new WaitForSeconds(0.01f);
    public static readonly WaitForSeconds Wait0p015Sec = new WaitForSeconds(0.015f);
    public static readonly WaitForSeconds Wait0p02Sec = new WaitForSeconds(0.02f);
    public static readonly WaitForSeconds Wait0p03Sec = new WaitForSeconds(0.03f);
    public static readonly WaitForSeconds Wait0p05Sec = new WaitForSeconds(0.05f);
    public static readonly WaitForSeconds Wait0p1Sec = new WaitForSeconds(0.1f);
    public static readonly WaitForSeconds Wait0p12Sec = new WaitForSeconds(0.12f);
    public static readonly WaitForSeconds Wait0p2Sec = new WaitForSeconds(0.2f);
    public static readonly WaitForSeconds Wait0p25Secs = new WaitForSeconds(0.25f);
    public static readonly WaitForSeconds Wait0p3Sec = new WaitForSeconds(0.3f);
    public static readonly WaitForSeconds Wait0p35Sec = new WaitForSeconds(0.35f);
    public static readonly WaitForSeconds Wait0p4Sec = new WaitForSeconds(0.4f);
    public static readonly WaitForSeconds Wait0p5Sec = new WaitForSeconds(0.5f);
    public static readonly WaitForSeconds Wait0p55Sec = new WaitForSeconds(0.55f);
    public static readonly WaitForSeconds Wait0p6Sec = new WaitForSeconds(0.6f);
    public static readonly WaitForSeconds Wait0p7Sec = new WaitForSeconds(0.7f);
    public static readonly WaitForSeconds Wait0p8Sec = new WaitForSeconds(0.8f);
    public static readonly WaitForSeconds Wait0p9Sec = new WaitForSeconds(0.9f);
    public static readonly WaitForSeconds Wait1Sec = new WaitForSeconds(1f);
    public static readonly WaitForSeconds Wait1p1Sec = new WaitForSeconds(1.1f);
    public static readonly WaitForSeconds Wait1p4Sec = new WaitForSeconds(1.4f);
    public static readonly WaitForSeconds Wait1p5Sec = new WaitForSeconds(1.5f);
    public static readonly WaitForSeconds Wait1p6Sec = new WaitForSeconds(1.6f);
    public static readonly WaitForSeconds Wait1p7Sec = new WaitForSeconds(1.7f);
    public static readonly WaitForSeconds Wait1p8Sec = new WaitForSeconds(1.8f);
    public static readonly WaitForSeconds Wait2Secs = new WaitForSeconds(2f);
    public static readonly WaitForSeconds Wait3Secs = new WaitForSeconds(3f);
    /// <summary>
    /// The real wait rounds up to a frame boundary. At 30 fps, 33.3 ms a frame, 4.65 s is 139.5
    /// frames, so the coroutine resumes on frame 140, about 4.667 s.
    /// </summary>
    public static readonly WaitForSeconds Wait4p65Secs = new WaitForSeconds(4.65f);
    public static readonly WaitForSeconds Wait5Secs = new WaitForSeconds(5f);
}
