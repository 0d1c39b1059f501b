/*
 * Counts time up while running: Update adds each frame's deltaTime to timeLeft. Start and Reset
 * both zero it, but only Start sets it running; Stop and UnPause pause and resume without zeroing.
 */
using UnityEngine;

public class CountDownTimer
{
    public float timeLeft;
    private bool go = false;

    public void Start()
    {
        timeLeft = 0;
        go = true;
    }

    public void UnPause()
    {
        go = true;
    }

    public void Update()
    {
        if (go)
        {
            timeLeft += Time.deltaTime;
        }

    }

    public void Reset()
    {
        go = false;
        timeLeft = 0;
    }

    public void Stop()
    {
        go = false;
    }

    public string DisplayValue(bool subsecond)
    {
        return FormatTime(timeLeft, subsecond);
    }

    public static string FormatTime(float time, bool subsecond)
    {
        int iMin = (int)(time / 60);
        int iSec = (int)(time % 60);
        // Tenths digit by truncation: 75.46 gives 754 - 750 = 4, so FormatTime(75.46, true)
        // returns " 1:15.4"; minutes are space-padded to two characters and seconds zero-padded.
        int iSubsecond = (((int)(time * 10)) - ((int)time) * 10);
        string sMin = "" + iMin;
        string sSec = "" + iSec;
        string sSubsecond = "" + iSubsecond;
        if (sMin.Length == 1)
        {
            sMin = " " + sMin;
        }
        if (sSec.Length == 1)
        {
            sSec = "0" + sSec;
        }

        if (subsecond)
        {
            return sMin + ":" + sSec + "." + sSubsecond;
        }

        return sMin + ":" + sSec;
    }
}
