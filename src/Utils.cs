/*
 * Formats a number of seconds as a zero-padded MM:SS string, using a small left-padding helper.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class Utils
{
    public static string GetTimeString(int time)
    {
        // Minutes wrap at 60 and hours are dropped. For example, 3725 gives 62 % 60 = 2 minutes
        // and 5 seconds, so the result is "02:05".
        int minutes = (time / 60) % 60;
        string timeString = AddZeroes(minutes.ToString(), 2) + ":" + AddZeroes((time % 60).ToString(), 2);
        return timeString;
    }

    /// <summary>
    /// Left-pads with '0' up to length. Longer input is returned unchanged, and a length below 1
    /// returns the input as it is.
    /// </summary>
    static string AddZeroes(string input, int length)
    {
        string output = input;
        if (length < 1)
            return output;

        while (output.Length < length)
        {
            output = "0" + output;
        }
        return output;
    }
}
