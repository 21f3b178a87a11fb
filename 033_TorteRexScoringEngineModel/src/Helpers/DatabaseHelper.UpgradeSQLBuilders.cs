/*
 * Builds SQL text by string formatting, as one part of the partial DatabaseHelper class. Two
 * builders expand a points rule into one INSERT per finishing position, deriving each position's
 * points from the one before. Two others return single statements: one fills a fallback time zone
 * into tracks that lack one, and one queues a CloudSync row for every event.
 */
using System.Text;

using Microsoft.Data.Sqlite;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;

using System;
using System.Linq;

namespace TorteRex.ScoringEngine.Model.Helpers
{
	public static partial class DatabaseHelper
	{
		/// <summary>
		/// Rows run from position 1 to pointsRuleStopIncrementingAtPosition, so a stop below 1
		/// gives an empty builder. The builder itself is returned, and totals are never floored at
		/// zero.
		/// </summary>
		private static StringBuilder GenerateEventRoundTypePositionPointsSQLForVersion146(long trackEventLID, long roundTypeID, long sortTypeID, long pointsRuleForFirst, long pointsRuleBonusForFirst, long pointsRuleIncrementValue, long pointsRuleStopIncrementingAtPosition)
		{
			StringBuilder sbMySQL = new StringBuilder();

			long pointsRuleNthPlace = 0;
			for (long k = 1; k <= pointsRuleStopIncrementingAtPosition; k++)
			{
				if (k == 1)
				{
					pointsRuleNthPlace = pointsRuleForFirst;

					sbMySQL.Append(string.Format("INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", trackEventLID, roundTypeID, k, pointsRuleNthPlace));
				}
				else if (k == 2)
				{
					// Position 2 offsets first place by the bonus, which is subtracted when
					// sortTypeID is 2 and added otherwise. Example: first 100, bonus 10, increment
					// 5 and stop 4 give 100, 90, 85, 80 with sortTypeID 2, and 100, 110, 115, 120
					// with any other sortTypeID.
					var addPoints = (sortTypeID == 2) ? (-1 * pointsRuleBonusForFirst) : pointsRuleBonusForFirst;
					pointsRuleNthPlace += addPoints;

					sbMySQL.Append(string.Format("INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", trackEventLID, roundTypeID, k, pointsRuleNthPlace));
				}
				else
				{
					// Later positions apply the increment with the same sign rule.
					var addPoints = (sortTypeID == 2) ? (-1 * pointsRuleIncrementValue) : pointsRuleIncrementValue;
					pointsRuleNthPlace += addPoints;

					sbMySQL.Append(string.Format("INSERT INTO [EventRoundTypePositionPoint] (EventLID, RoundTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", trackEventLID, roundTypeID, k, pointsRuleNthPlace));
				}
			}

			return sbMySQL;
		}

		/// <summary>
		/// Rows run from 1 to noPointsAfterPlace. Positions 2, 3 and 4 drop by the three bonuses
		/// and later ones by decreasePerPosition, each floored at zero.
		/// </summary>
		private static string GenerateSeriesPointTypePositionPointsSQLForVersion165(long seriesLID, long seriesPointTypeID, long pointsForFirst, long bonusForFirst, long bonusForSecond, long bonusForThird, long decreasePerPosition, long noPointsAfterPlace)
		{
			StringBuilder sbMySQL = new StringBuilder();

			long pointsNthPlace = 0;
			for (long k = 1; k <= noPointsAfterPlace; k++)
			{
				if (k == 1)
				{
					pointsNthPlace = pointsForFirst;

					sbMySQL.Append(string.Format("INSERT INTO [SeriesPointTypePositionPoint] (SeriesLID, SeriesPointTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", seriesLID, seriesPointTypeID, k, pointsNthPlace));
				}
				else if (k == 2)
				{
					pointsNthPlace = pointsNthPlace - bonusForFirst;
					if (pointsNthPlace < 0)
					{
						pointsNthPlace = 0;
					}

					sbMySQL.Append(string.Format("INSERT INTO [SeriesPointTypePositionPoint] (SeriesLID, SeriesPointTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", seriesLID, seriesPointTypeID, k, pointsNthPlace));
				}
				else if (k == 3)
				{
					pointsNthPlace = pointsNthPlace - bonusForSecond;
					if (pointsNthPlace < 0)
					{
						pointsNthPlace = 0;
					}

					sbMySQL.Append(string.Format("INSERT INTO [SeriesPointTypePositionPoint] (SeriesLID, SeriesPointTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", seriesLID, seriesPointTypeID, k, pointsNthPlace));
				}
				else if (k == 4)
				{
					pointsNthPlace = pointsNthPlace - bonusForThird;
					if (pointsNthPlace < 0)
					{
						pointsNthPlace = 0;
					}

					sbMySQL.Append(string.Format("INSERT INTO [SeriesPointTypePositionPoint] (SeriesLID, SeriesPointTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", seriesLID, seriesPointTypeID, k, pointsNthPlace));
				}
				else
				{
					// Example: 50 for first, bonuses 5, 3 and 2, decrease 1 and cut-off 6 give 50,
					// 45, 42, 40, 39, 38.
					pointsNthPlace -= decreasePerPosition;
					if (pointsNthPlace < 0)
					{
						pointsNthPlace = 0;
					}

					sbMySQL.Append(string.Format("INSERT INTO [SeriesPointTypePositionPoint] (SeriesLID, SeriesPointTypeID, Position, Points) VALUES ({0}, {1}, {2}, {3});", seriesLID, seriesPointTypeID, k, pointsNthPlace));
				}
			}

			return sbMySQL.ToString();
		}

		private static string GenerateEventTimeZoneIDForTrackTimeZoneIDNullSQLForVersion313()
		{
            // Doubling single quotes keeps the zone Id inside the SQL string literal.
            var fallbackTimeZoneId = TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana().Id.Replace("'", "''");

            string sqlString = $"UPDATE [Track] SET TimeZoneID = '{fallbackTimeZoneId}' WHERE TimeZoneID IS NULL;";

            return sqlString;
        }

		private static string GenerateEventCloudSyncForAllEventsForVersion313()
		{
			// TypeID 5 is the CloudSyncType value for Event, and DATETIME('now') gives SQLite's
			// current UTC time.
			string sqlString = string.Format("INSERT INTO CloudSync(UTCDateTime, TypeID, RowLID) SELECT DATETIME('now'), 5, LID FROM Event");

			return sqlString;
		}
	}
}
