/*
 * Formats C# values as text for hand-built SQLite statements and parses date text back. Booleans
 * become 0 or 1, empty nullable numbers become the SQL word null, and dates become a trimming
 * expression.
 */
using System;
using System.Globalization;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static class SQLiteHelper
    {
        public static string BooleanToSQLString(bool boolInput)
        {
            if (boolInput == false)
            {
                // false
                return "0"; 
            }
            else
            {
                // true
                return "1"; 
            }
        }

        public static string NullableLongToSQLString(long? longInput)
        {
            if (longInput == null)
            {
                return "null";
            }
            else
            {
                return longInput.ToString();
            }
        }

        /// <summary>
        /// ToString follows the current culture, so under a culture whose decimal separator is a
        /// comma, 1,5 becomes 1.5.
        /// </summary>
        public static string DecimalToSQLString(decimal decimalInput) => decimalInput.ToString().Replace(",", ".");

        public static string NullableDecimalToSQLString(decimal? decimalInput)
        {
            if (decimalInput == null)
            {
                return "null";
            }

            return decimalInput.Value.ToString().Replace(",", ".");
        }

        public static DateTime? StringToDateTimeNullable(string dataRowString)
        {
            if (dataRowString == null)
                return null;

            if (!DateTime.TryParse(dataRowString, out var result))
                return null;

            return result;
        }

        public static string DateTimeToSQLString(DateTime dateTimeInput)
        {
            // SQLite stores the DateTimes as "YYYY-MM-DD HH:MM:SS.SSS" (.SSS being millisecond)
            string yearMonthDayHoursMinutesSecondsUniversal = dateTimeInput.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);

            // Returns an SQL expression, not a plain literal. SQLite strips trailing zeros and
            // then a bare dot, so a time part of 12:30:05.5000000 ends as 12:30:05.5 and
            // 12:30:10.0000000 ends as 12:30:10, because the dot stops the zero trim.
            return $"RTRIM(RTRIM('{yearMonthDayHoursMinutesSecondsUniversal}', '0'), '.')";
        }

        /// <summary>
        /// Doubles single quotes and wraps the text in quotes, so it's becomes 'it''s'. Null gives
        /// C# null, not the word null.
        /// </summary>
        public static string VerbatimStringLiteralToSQLString(string stringInput) => stringInput is null ? null : $"\'{stringInput.Replace("'", "''")}\'";
    }
}
