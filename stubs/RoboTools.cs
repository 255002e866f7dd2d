// Stand-in for RoboTools, an outside library that no registry here serves: only the member that
// src/ calls, written from its callers.
using System;
using System.Globalization;

namespace RoboTools
{
    /// <summary>
    /// Unit conversions.
    /// </summary>
    public static class UnitConvert
    {
        /// <summary>
        /// Turns a time text of a number, a space and a unit ("500 ms", "10 s", "2 min") into
        /// microseconds.
        /// </summary>
        public static long Time(string text)
        {
            string[] parts = text.Trim().Split(' ');
            double value = double.Parse(parts[0], CultureInfo.InvariantCulture);
            switch (parts[parts.Length - 1])
            {
                case "ms":
                    return (long)(value * 1E3);
                case "s":
                    return (long)(value * 1E6);
                case "min":
                    return (long)(value * 60E6);
                default:
                    throw new FormatException("Unknown time unit in '" + text + "'.");
            }
        }
    }
}
