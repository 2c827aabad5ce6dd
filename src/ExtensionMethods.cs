/*
 * Returns the next date that falls on a given weekday, at the given hour and minute with seconds
 * set to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Games.BlockPairs;
using System;


/// <summary>
/// Date Time extensions to calculate stuff
/// </summary>
public static class ExtensionMethods {

    public static DateTime SetTimer(this DateTime dt, DayOfWeek startOfWeek, int mins, int hours)
    {
           

        DateTime startOfW = new DateTime(dt.Year, dt.Month, dt.Day, hours, mins, 0);

    

        // Example: dt is a Friday (5) and the target is Monday (1), so diff is -4 + 7 = 3. The
        // time of day is never compared, so when today matches, today is returned.
        int diff = (int)startOfWeek - (int)dt.DayOfWeek;

        if (diff < 0) diff += 7;

        Debug.Log(startOfW);

        return startOfW.AddDays(diff);
    }

}
