/*
 * Turns a number into short display text, scaling values above 999 to thousands (K),
 * hundred-thousands (L) or ten-millions (Cr) and appending that suffix.
 */
using UnityEngine;

public class FormattedString
{
    public static string FromDouble(double number, bool useCommas = false, bool useK = false)
    {
        string n = string.Empty;
        // Values of 999 or less, negatives included, are printed unscaled; 1000 to 99999 divide by
        // 1000, up to 9999999 by 100000, and larger by 10000000, so 250000 becomes "2.5 L".
        if (number > 999)
        {
            if (number > 99999)
            {
                if (number > 9999999)
                {
                    number /= 10000000;
                    n = " Cr";
                }
                else
                {
                    number /= 100000;
                    n = " L";
                }
            }
            else
            {
                number /= 1000;
                n = " K";
            }
        }
        else
        {
            n = string.Empty;
        }
        string result = string.Empty;
        if (useCommas)
        {
            // A whole scaled value prints with no decimals and any other with one rounded decimal,
            // so 123456 gives 1.23456 and then "1.2 L"; the N formats add group separators, which
            // show only once the scaled value reaches 1000.
            if (number % 1 == 0)
                result = number.ToString("N0");
            else
                result = number.ToString("N1");
        }
        else
        {
            if (number % 1 == 0)
                result = number.ToString("F0");
            else
                result = number.ToString("F1");
        }
        result += n;
        return result;
    }

    /// <summary>
    /// Takes a double and repeats FromDouble's steps, giving the same text for the same value.
    /// </summary>
    public static string FromInt(double number, bool useCommas = false, bool useK = false)
    {
        string n = string.Empty;
        if (number > 999)
        {
            if (number > 99999)
            {
                if (number > 9999999)
                {
                    number /= 10000000;
                    n = " Cr";
                }
                else
                {
                    number /= 100000;
                    n = " L";
                }
            }
            else
            {
                number /= 1000;
                n = " K";
            }
        }
        else
        {
            n = string.Empty;
        }
        string result = string.Empty;
        if (useCommas)
        {
            if (number % 1 == 0)
                result = number.ToString("N0");
            else
                result = number.ToString("N1");
        }
        else
        {
            if (number % 1 == 0)
                result = number.ToString("F0");
            else
                result = number.ToString("F1");
        }
        result += n;
        return result;
    }
}
