/*
 * String helpers that parse a date, measure it from the Unix epoch, and cut a name at its first
 * space.
 */
using System;
using System.Linq;

using UnityEngine;

public static class StringExtensions
{
    public static DateTime ToDateTime(this string value)
    {
        return DateTime.Parse(value);
    }
    
    public static TimeSpan ToTimeSpan(this string value)
    {
        // "1970-01-02" gives a span of one day.
        return value.ToDateTime().Subtract(new DateTime(1970, 1, 1));
    }

    public static string TrimCloneName(this string value)
    {
        var names = value.Split(' ');
        return names.FirstOrDefault() ?? value;
    }
}
