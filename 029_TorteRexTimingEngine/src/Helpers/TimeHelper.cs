/*
 * Converts between DateTime values and long counts of microseconds since the Unix epoch, and
 * between microsecond, millisecond and second amounts. Local conversions pass through UTC first.
 * Each nullable overload returns null for null and otherwise calls its non-nullable twin.
 * MicrosecondsUTCNow and the decoder adjustment read the system clock, so each call gives a fresh
 * value.
 */
using System;

namespace TorteRex.TimingEngine.Helpers
{
    /// <summary>
    /// Conversions for the timing engine's clock: every MicrosecondsUTC value is whole microseconds
    /// since the Unix epoch in UTC, so one second is 1,000,000.
    /// </summary>
    public static class TimeHelper
    {
        #region Member variables

        /// <summary>
        /// A DateTime tick is 100 nanoseconds, so ten ticks make one microsecond.
        /// </summary>
        private const long TICKS_PER_MICROSECOND = 10;

        private static readonly DateTime _unixEpochUTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #endregion

        #region Properties

        public static long MicrosecondsUTCNow
        {
            get
            {
                return ConvertDateTimeUTCToMicrosecondsUTC(DateTime.UtcNow);
            }
        }

        #endregion

        #region Methods

        public static long ConvertDateTimeUTCToMicrosecondsUTC(DateTime dateTimeUTC)
        {
            // SpecifyKind only relabels the value without shifting it, so a Local or Unspecified
            // input is read as if it were already UTC. Integer division truncates toward zero,
            // dropping sub-microsecond ticks: 15 ticks after the epoch gives 1.
            return (DateTime.SpecifyKind(dateTimeUTC, DateTimeKind.Utc).Ticks - _unixEpochUTC.Ticks) / TICKS_PER_MICROSECOND;
        }

        public static long ConvertDateTimeLocalToMicrosecondsUTC(this DateTime dateTimeLocal)
        {
            // Relabeling as Local before ToUniversalTime means an Unspecified input is shifted by
            // the machine's offset, and so is an input already marked Utc.
            return ConvertDateTimeUTCToMicrosecondsUTC(DateTime.SpecifyKind(dateTimeLocal, DateTimeKind.Local).ToUniversalTime());
        }

        public static DateTime ConvertMicrosecondsUTCToDateTimeUTC(this long microsecondsUTC)
        {
            // The result keeps the epoch's Utc kind, which is what lets ToLocalTime below convert
            // it; a result outside the DateTime range makes AddTicks throw.
            return _unixEpochUTC.AddTicks(microsecondsUTC * TICKS_PER_MICROSECOND);
        }

        public static DateTime? ConvertMicrosecondsUTCToDateTimeUTC(this long? microsecondsUTC)
        {
            if (microsecondsUTC == null)
            {
                return null;
            }

            return ConvertMicrosecondsUTCToDateTimeUTC(microsecondsUTC.Value);
        }

        public static DateTime ConvertMicrosecondsUTCToDateTimeLocal(this long microsecondsUTC)
        {
            return ConvertMicrosecondsUTCToDateTimeUTC(microsecondsUTC).ToLocalTime();
        }

        public static DateTime? ConvertMicrosecondsUTCToDateTimeLocal(this long? microsecondsUTC)
        {
            if (microsecondsUTC == null)
            {
                return null;
            }

            return ConvertMicrosecondsUTCToDateTimeLocal(microsecondsUTC.Value);
        }

        /// <summary>
        /// The local wall-clock time, marked Unspecified so that no UTC offset travels with it when
        /// it is written out.
        /// </summary>
        public static DateTime ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(long microsecondsUTC)
        {
            return DateTime.SpecifyKind(ConvertMicrosecondsUTCToDateTimeLocal(microsecondsUTC), DateTimeKind.Unspecified);
        }

        public static DateTime? ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(long? microsecondsUTC)
        {
            if (microsecondsUTC == null)
            {
                return null;
            }

            return ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(microsecondsUTC.Value);
        }

        public static decimal ConvertMicrosecondsToSeconds(this long microseconds)
        {
            // Decimal division keeps the fraction exactly: 1,500,000 gives 1.5.
            return microseconds / 1000000M;
        }

        public static decimal? ConvertMicrosecondsToSeconds(this long? microseconds)
        {
            if (microseconds == null)
            {
                return null;
            }

            return ConvertMicrosecondsToSeconds(microseconds.Value);
        }

        public static decimal ConvertMicrosecondsToMilliseconds(this long microseconds)
        {
            return microseconds / 1000M;
        }

        public static decimal ConvertMillisecondsToSeconds(this decimal milliseconds)
        {
            return milliseconds / 1000M;
        }

        public static long ConvertSecondsToMicroseconds(decimal seconds)
        {
            // Math.Round on a decimal rounds halves to even, so half a microsecond (0.0000005 s)
            // gives 0 and 0.0000015 s gives 2.
            return (long)Math.Round(seconds * 1000000M);
        }

        public static long ConvertMillisecondsToMicroseconds(long milliseconds)
        {
            return milliseconds * 1000;
        }

        /// <summary>
        /// The amount to add to a decoder's own clock reading to get MicrosecondsUTC now, so a
        /// decoder that counts from 0 gets the current UTC time as its adjustment.
        /// </summary>
        public static long CalculateDecoderMicrosecondsUTCAdjustment(long decoderMicroseconds)
        {
            return MicrosecondsUTCNow - decoderMicroseconds;
        }

        #endregion
    }
}
