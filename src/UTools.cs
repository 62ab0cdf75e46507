using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class UTools
{
    public static string Clipboard
    {
        set { GUIUtility.systemCopyBuffer = value; }
    }

    /// <summary>
    /// One "@" with a name before it and a dotted domain after it, no spaces.
    /// </summary>
    public static bool IsValidEmail(string email)
    {
        return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    /// <summary>
    /// Seconds as "m:ss", with hours in front when there are any, e.g. 30 gives "0:30" and 3700
    /// gives "1:01:40".
    /// </summary>
    public static string timeString(int seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        int hours = (int)t.TotalHours;
        if (hours > 0)
            return string.Format("{0}:{1:D2}:{2:D2}", hours, t.Minutes, t.Seconds);
        return string.Format("{0}:{1:D2}", t.Minutes, t.Seconds);
    }

    static readonly string[] nameStarts = { "Swift", "Silent", "Brave", "Lucky", "Stone", "Paper", "Sharp", "Iron" };
    static readonly string[] nameEnds = { "Fox", "Blade", "Rock", "Crane", "Wolf", "Fist", "Hawk", "Sage" };

    public static string generateName()
    {
        return nameStarts[UnityEngine.Random.Range(0, nameStarts.Length)] +
            nameEnds[UnityEngine.Random.Range(0, nameEnds.Length)] +
            UnityEngine.Random.Range(0, 100);
    }

    public static Vector3 getMousePos()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos = Camera.main.ScreenToWorldPoint(mousePos);
        return mousePos;
    }

    /// <summary>
    /// True while the current state of layer 0 has not run its length yet.
    /// </summary>
    public static bool AnimatorIsPlaying(Animator anim)
    {
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        return state.length > state.normalizedTime;
    }

    public static bool IsAllNull<T>(this T[] array) where T : class
    {
        foreach (T item in array)
        {
            if (item != null) return false;
        }
        return true;
    }
}
