/*
 * Turns a permanent number string into a long sort key by keeping only digits and dots. Null input
 * gives 0, and so does text that won't parse, including any with a dot.
 */
using System.Text.RegularExpressions;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static class SortingHelper
	{
		public static long ConvertPermanentNumberToSortPermanentNumber(string permanentNumber)
		{
			if (permanentNumber == null)
			{
				return 0;
			}

			if (long.TryParse(Regex.Replace(permanentNumber, @"[^.0-9]", ""), out long result))
			{
				return result;
			}

			return 0;
		}
	}
}
