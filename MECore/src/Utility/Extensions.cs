using System;

namespace MECore.Utility
{
    /// <summary>
    /// Helpers for the editor's cells and texts.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// ToString that gives "" for null.
        /// </summary>
        public static string ToSafeString(this object value)
        {
            return value == null ? "" : value.ToString();
        }

        public static decimal Round0(this decimal value)
        {
            return Math.Round(value, 0);
        }

        public static decimal Round1(this decimal value)
        {
            return Math.Round(value, 1);
        }

        public static decimal Round2(this decimal value)
        {
            return Math.Round(value, 2);
        }
    }
}
