using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TALNETRO
{
    /// <summary>
    /// Small shared helpers: a curve point, UTC time stamps, an e-mail check and a list shuffle.
    /// </summary>
    public static class Utilities
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The point at t (0..1) on the quadratic Bezier curve from p0 to p2 pulled toward p1.
        /// </summary>
        public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            float u = 1f - t;
            return u * u * p0 + 2f * u * t * p1 + t * t * p2;
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long GetUTCTimeStampMilliseconds()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC at the start of the current hour.
        /// </summary>
        public static long GetUTCTimeStampOnlyHour()
        {
            long seconds = (long)(DateTime.UtcNow - Epoch).TotalSeconds;
            return seconds - seconds % 3600;
        }

        public static bool IsEmailValid(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Shuffles the list in place (Fisher-Yates).
        /// </summary>
        public static void ShuffleFast<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
