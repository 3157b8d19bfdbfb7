/*
 * Plain record of one scenario play: whether it finished on auto (1 or 0), how many pauses
 * occurred, and the start and end times as strings, each set by its own method.
 */
using System;
using UnityEngine;

public class ScenarioAnalytics  {
    public ScenarioAnalytics()

    {
        this.PauseCount = 0;
    }

    public int Auto { get; private set; }
    public int PauseCount { get; private set; }
    public string StartTimeStr { get; private set; }
    public string EndTimeStr {  get; private set; }

    public void complate(bool isAuto)
    {
        this.Auto = isAuto ? 1 : 0;
    }

    public void addPauseCount()
    {
        PauseCount = PauseCount + 1;
    }

    public void setStartTime()
    {
        // Local time, formatted as year/month/day with a 24-hour clock.
        StartTimeStr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
    }

    public void setEndTime()
    {
        EndTimeStr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
    }

}
