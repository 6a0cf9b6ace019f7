/*
 * Rounds doubles to nine decimal places, either as a number or as text.
 */
using System;

public class Helper{
    public static double Round(double number){
        return System.Math.Round(number,9 );
    }

    public static string RoundToString(double number){
        string ret =  number.ToString("F9");
        // Strips trailing zeros, so 1.5 gives "1.5" and 2.0 gives "2.".
        while (ret.Length > 0 && ret.Substring(ret.Length - 1, 1) == "0"){
            ret = ret.Substring(0, ret.Length-1); 
        }
        return ret;
    }
}
