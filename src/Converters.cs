using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Number and time texts shown by the views.
/// </summary>
public static class Converters
{
    private static readonly string[] NumberUnits = { "", "K", "M", "B", "T", "Qa", "Qi" };
    private static readonly int[] TimeUnitSeconds = { 86400, 3600, 60, 1 };
    private static readonly string[] TimeUnits = { "d", "h", "m", "s" };

    /// <summary>
    /// Below 1000 the number itself; above, thousands steps with one decimal, cut rather than
    /// rounded so an amount never reads more than it is: 999, 1K, 1.5K, 12.3K, 2.3M, 1.2B, 4T.
    /// </summary>
    public static string ShortenNumberText(long number)
    {
        if (number < 0)
        {
            return "-" + ShortenNumberText(-number);
        }
        int unit = 0;
        long divisor = 1;
        while (unit < NumberUnits.Length - 1 && number / divisor >= 1000)
        {
            divisor *= 1000;
            unit++;
        }
        if (unit == 0)
        {
            return number.ToString();
        }
        long tenths = number / (divisor / 10);
        return (tenths / 10) + (tenths % 10 != 0 ? "." + (tenths % 10) : "") + NumberUnits[unit];
    }

    /// <summary>
    /// A number with at most two decimals: 12.5, 85, 0.33.
    /// </summary>
    public static string FloatText(float value)
    {
        return value.ToString("0.##");
    }

    /// <summary>
    /// A duration in days, hours, minutes and seconds, from the largest unit that is not zero
    /// and at most unitCount units, the later ones two digits wide: 45s, 2m 25s, 1h 05m, 3d 04h.
    /// The units left out are cut off, or with roundUp counted as one more of the last unit shown,
    /// so a countdown never reads less than is left: 3599 s with one unit gives 59m, or 1h.
    /// Negative times read 0s.
    /// </summary>
    public static string UnitTimerText(int seconds, bool roundUp = false, int unitCount = 2)
    {
        seconds = Math.Max(seconds, 0);
        int first = 0;
        while (first < TimeUnits.Length - 1 && seconds < TimeUnitSeconds[first])
        {
            first++;
        }
        int last = Math.Min(first + unitCount, TimeUnits.Length) - 1;
        if (roundUp)
        {
            int step = TimeUnitSeconds[last];
            seconds = (seconds + step - 1) / step * step;
            if (first > 0 && seconds >= TimeUnitSeconds[first - 1])
            {
                first--;
                last--;
            }
        }
        List<string> parts = new List<string>();
        for (int i = first; i <= last; i++)
        {
            int value = seconds / TimeUnitSeconds[i];
            seconds %= TimeUnitSeconds[i];
            parts.Add((i == first ? value.ToString() : value.ToString("00")) + TimeUnits[i]);
        }
        return string.Join(" ", parts);
    }

    /// <summary>
    /// The size that fits the sprite into a maxWidth by maxHeight box, keeping its shape. A blank
    /// placeholder has no size and fills the box.
    /// </summary>
    public static Vector2 GetSpriteResize(Sprite sprite, float maxWidth, float maxHeight)
    {
        Rect rect = sprite.rect;
        if (rect.width <= 0 || rect.height <= 0)
        {
            return new Vector2(maxWidth, maxHeight);
        }
        float scale = Mathf.Min(maxWidth / rect.width, maxHeight / rect.height);
        return new Vector2(rect.width * scale, rect.height * scale);
    }
}
