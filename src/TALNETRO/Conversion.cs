using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TALNETRO
{
    /// <summary>
    /// Text forms of numbers, names and times for the UI.
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// 1234567 gives "1,234,567".
        /// </summary>
        public static string AddCommas(long number)
        {
            return number.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "john" gives "John"; the rest is kept as it is.
        /// </summary>
        public static string FirstCapLetter(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// "DaringDescent" gives "Daring Descent".
        /// </summary>
        public static string SeperateByCapLetter(string text)
        {
            return Regex.Replace(text, "(?<=[a-z0-9])([A-Z])", " $1");
        }

        /// <summary>
        /// 3725.4 seconds give "01:02:05".
        /// </summary>
        public static string TimeSecToHoursNoMilisec(double seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// 125.7 seconds give "2:05".
        /// </summary>
        public static string TimeSecToMinNoMilisec(float seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
        }
    }
}
