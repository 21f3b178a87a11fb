/*
 * Decides per-account features and behaviour by comparing the caller's username with hard-coded
 * account names. View-model code uses it to switch features, import filters, defaults and
 * endpoints for each account. Most methods are independent predicates that return true only for
 * the listed usernames and a fixed default for everyone else. The estimated-position tab checks
 * build on the others: first the account test, then the round and race shape, then a series lookup
 * through ScoringEngineGlobal.DataManager, so a tab shows only when the event's stored series
 * contain the mapped one. Comparisons are exact and case-sensitive, and a null username matches no
 * listed name.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static class AccountOverrideHelper
{
    public static string GetBroadcastLiveAPIURLReplacement(string username, string uri)
    {
        // Only this one exact URI string is ever rewritten, and only for one account. Any other
        // URI passes through unchanged, including the same address written with a different case
        // or a trailing slash.
        if (uri == "https://livedata.example")
        {
            if (username == "lorlevo")
                return "https://sxdata.example";
            else
                return uri;
        }
        else
            return uri;
    }

    /// <summary>
    /// Returns true for exactly one username. Null or any other name, including the same name in a
    /// different case, yields false; the single-account predicates below follow the same pattern.
    /// </summary>
    public static bool IsNewEventUsingPreEntryList(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    public static bool IsUsingRegions(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns true for every username, including null.
    /// </summary>
    public static bool IsFenteToAvailable(string username)
    {
        return true;
    }

    /// <summary>
    /// This check is inverted compared with most predicates here: every account gets cloud syncing
    /// except the one listed name. A null or unknown username therefore yields true.
    /// </summary>
    public static bool IsFenteToCloudSyncingAvailable(string username)
    {
        if (username == "testms")
            return false;
        else
            return true;
    }

    public static bool IsAlvedorJSONAvailable(string username)
    {
        if (username == "accountb" || username == "lorlevo" || username == "accountc")
            return true;
        else
            return false;
    }

    /// <summary>
    /// The caller's rule is passed back untouched for every account except one, which is forced to
    /// break qualifying-points ties by qualifying race time.
    /// </summary>
    public static MainSeedingTieBreakerRule GetMainSeedingTypeQualPointsTieBreakerDefaultOverride(string username, MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
    {
        if (username == "accountd")
            return MainSeedingTieBreakerRule.QualifyingRaceTime;
        else
            return mainSeedingTieBreakerRule;
    }

    public static bool IsAmericanMotorcyclistAssociationNumberComparisonForDriverUniquenessForImport(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    /// <summary>
    /// Accounts without a whitelist, including a null username, may import any class, even one with
    /// no ID. The two listed accounts accept only the IDs in their own list and reject a missing
    /// ID.
    /// </summary>
    public static bool IsClassAllowedForImport(string username, long? raceClassID)
    {
        if (username == "accountr")
        {
            // A missing class ID can never match a whitelist entry, so it is rejected before the
            // comparisons.
            if (!raceClassID.HasValue)
                return false;

            // Each comparison lifts the constant to a nullable long. For example, 6034 returns
            // true here, while 6035 matches nothing and falls through to the final false.
            if (raceClassID == 6034)
                return true;

            if (raceClassID == 59242)
                return true;

            if (raceClassID == 69264)
                return true;

            if (raceClassID == 59243)
                return true;

            if (raceClassID == 6037)
                return true;

            if (raceClassID == 6044)
                return true;

            if (raceClassID == 6038)
                return true;

            if (raceClassID == 6039)
                return true;

            if (raceClassID == 6040)
                return true;

            if (raceClassID == 6043)
                return true;

            if (raceClassID == 6042)
                return true;

            if (raceClassID == 50798)
                return true;

            if (raceClassID == 69267)
                return true;

            if (raceClassID == 77766)
                return true;

            return false;
        }
        else if (username == "accounto")
        {
            // This list is separate from the one above, so an ID accepted for the other account,
            // such as 6034, is rejected for this one.
            if (!raceClassID.HasValue)
                return false;

            if (raceClassID == 77764)
                return true;

            if (raceClassID == 77765)
                return true;

            if (raceClassID == 44438)
                return true;

            if (raceClassID == 5830)
                return true;

            if (raceClassID == 12611)
                return true;

            if (raceClassID == 5834)
                return true;

            if (raceClassID == 6720)
                return true;

            if (raceClassID == 50799)
                return true;

            if (raceClassID == 18683)
                return true;

            if (raceClassID == 69265)
                return true;

            if (raceClassID == 69266)
                return true;

            if (raceClassID == 18684)
                return true;

            if (raceClassID == 5837)
                return true;

            if (raceClassID == 59247)
                return true;

            return false;
        }
        else
            return true;
    }

    public static bool IsRegistrationTabEditableTextFieldsAvailable(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    /// <summary>
    /// Three usernames get the team name; every other name, and null, does not.
    /// </summary>
    public static bool IsTeamNameAvailable(string username)
    {
        if (username == "accountf" || username == "testms" || username == "lorlevo")
            return true;
        else
            return false;
    }

    /// <summary>
    /// The checks run cheapest first: the username test, then the round shape, and only then the
    /// series lookup, which queries the data manager.
    /// </summary>
    public static bool IsEstimatedPositionFirstSeriesTabVisible(string username, long? eventLID, RoundType? roundType, RaceType? raceType, string mainLetter, long? raceClassLID)
    {
        if (!IsEstimatedPositionSeriesTabsAvailable(username))
            return false;

        if (!IsEstimatedPositionSeriesTabsVisible(roundType, raceType, mainLetter))
            return false;

        // A class with no mapped series in this event hides the tab even when the round qualifies.
        if (GetFirstSeriesForSeriesEstimatedPosition(username, eventLID, roundType, raceClassLID) == null)
            return false;

        return true;
    }

    /// <summary>
    /// Uses the same gates as the first tab but the second series mapping. Classes 2 and 3 both
    /// resolve to series 27, so either class shows this tab when that series exists in the event.
    /// </summary>
    public static bool IsEstimatedPositionSecondSeriesTabVisible(string username, long? eventLID, RoundType? roundType, RaceType? raceType, string mainLetter, long? raceClassLID)
    {
        if (!IsEstimatedPositionSeriesTabsAvailable(username))
            return false;

        if (!IsEstimatedPositionSeriesTabsVisible(roundType, raceType, mainLetter))
            return false;

        if (GetSecondSeriesForSeriesEstimatedPosition(username, eventLID, roundType, raceClassLID) == null)
            return false;

        return true;
    }

    public static bool IsEstimatedPositionThirdSeriesTabVisible(string username, long? eventLID, RoundType? roundType, RaceType? raceType, string mainLetter, long? raceClassLID)
    {
        if (!IsEstimatedPositionSeriesTabsAvailable(username))
            return false;

        if (!IsEstimatedPositionSeriesTabsVisible(roundType, raceType, mainLetter))
            return false;

        // Besides the shared gates, the third tab requires the exact event, round and class
        // combination tested by IsRaceLORLEVOEastWestShowdown before its series is looked up.
        if (!IsRaceLORLEVOEastWestShowdown(username, eventLID, roundType, raceClassLID))
            return false;

        if (GetThirdSeriesForSeriesEstimatedPosition(username, eventLID, roundType, raceClassLID) == null)
            return false;

        return true;
    }

    public static bool IsEstimatedPositionSeriesTabsAvailable(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    /// <summary>
    /// The tabs are visible only for a normal A main. Practice, waiting and every qualifying round,
    /// a null round, and any round type not named in the switch all end at the final false.
    /// </summary>
    public static bool IsEstimatedPositionSeriesTabsVisible(RoundType? roundType, RaceType? raceType, string mainLetter)
    {
        if (roundType.HasValue)
        {
            switch (roundType.Value)
            {
                case RoundType.Practice:
                case RoundType.Qualifying:
                case RoundType.Waiting:
                case RoundType.QualifyingSegment1:
                case RoundType.QualifyingSegment2:
                case RoundType.QualifyingSegment3:
                case RoundType.QualifyingSegment4:
                    return false;

                case RoundType.Main:
                    // raceType is compared as a nullable, so a null race type does not equal
                    // Normal and hides the tabs. mainLetter is compared case-sensitively, so "a"
                    // or null also hides them.
                    if (raceType != RaceType.Normal)
                        return false;

                    if (mainLetter != "A")
                        return false;

                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This returns null when the event is missing, the event has no series, the account is not
    /// lorlevo, the round is not a main, or the class has no mapped series. A null result hides
    /// the first tab.
    /// </summary>
    public static Series GetFirstSeriesForSeriesEstimatedPosition(string username, long? eventLID, RoundType? roundType, long? raceClassLID)
    {
        if (!eventLID.HasValue)
            return null;

        // Series are fetched before the account check, so the data manager is queried even for
        // accounts that will get null.
        List<Series> seriesList = ScoringEngineGlobal.DataManager.GetSeriesByEventLID(eventLID.Value);

        if (seriesList == null || seriesList.Count == 0)
            return null;

        if (username == "lorlevo")
        {
            if (roundType != RoundType.Main)
                return null;

            // Each class maps to one fixed series LID: class 2 to 30, class 3 to 29, class 8 to
            // 32. For example, class 3 in an event holding series 29 returns that series. If the
            // event lacks 29, the result is null rather than some other series.
            if (raceClassLID == 2)
            {
                // If several entries share the LID, the first in list order is returned.
                if (seriesList.Where(x => x.LID == 30).Any())
                    return seriesList.Where(x => x.LID == 30).FirstOrDefault();
                else
                    return null;
            }
            else if (raceClassLID == 3)
            {
                if (seriesList.Where(x => x.LID == 29).Any())
                    return seriesList.Where(x => x.LID == 29).FirstOrDefault();
                else
                    return null;
            }
            else if (raceClassLID == 8)
            {
                if (seriesList.Where(x => x.LID == 32).Any())
                    return seriesList.Where(x => x.LID == 32).FirstOrDefault();
                else
                    return null;
            }
            else
                return null;
        }
        else
            return null;
    }

    public static Series GetSecondSeriesForSeriesEstimatedPosition(string username, long? eventLID, RoundType? roundType, long? raceClassLID)
    {
        if (!eventLID.HasValue)
            return null;

        List<Series> seriesList = ScoringEngineGlobal.DataManager.GetSeriesByEventLID(eventLID.Value);

        if (seriesList == null || seriesList.Count == 0)
            return null;

        if (username == "lorlevo")
        {
            if (roundType != RoundType.Main)
                return null;

            // In the second mapping, classes 2 and 3 both map to series 27, and class 8 has no
            // second series.
            if (raceClassLID == 2)
            {
                if (seriesList.Where(x => x.LID == 27).Any())
                    return seriesList.Where(x => x.LID == 27).FirstOrDefault();
                else
                    return null;
            }
            else if (raceClassLID == 3)
            {
                if (seriesList.Where(x => x.LID == 27).Any())
                    return seriesList.Where(x => x.LID == 27).FirstOrDefault();
                else
                    return null;
            }
            else
                return null;
        }
        else
            return null;
    }

    public static Series GetThirdSeriesForSeriesEstimatedPosition(string username, long? eventLID, RoundType? roundType, long? raceClassLID)
    {
        if (!eventLID.HasValue)
            return null;

        List<Series> seriesList = ScoringEngineGlobal.DataManager.GetSeriesByEventLID(eventLID.Value);

        if (seriesList == null || seriesList.Count == 0)
            return null;

        if (username == "lorlevo")
        {
            switch (roundType)
            {
                default:
                    return null;
            }
        }
        else
            return null;
    }

    /// <summary>
    /// Returns true only when every condition holds: the listed account, event LID 50 or 55, a main
    /// round, and class LID 2. For example, event 50 with a main round and class 2 returns true,
    /// while event 51 or class 3 returns false.
    /// </summary>
    public static bool IsRaceLORLEVOEastWestShowdown(string username, long? eventLID, RoundType? roundType, long? raceClassLID)
    {
        if (username != "lorlevo")
            return false;

        if (!eventLID.HasValue || (eventLID != 50 && eventLID != 55))
            return false;

        if (roundType != RoundType.Main)
            return false;

        if (raceClassLID != 2)
            return false;

        return true;
    }

    public static bool IsSeriesTypeManufacturerAvailable(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    public static bool IsLORLEVOUpdateAvailable(string username)
    {
        if (username == "lorlevo")
            return true;
        else
            return false;
    }

    /// <summary>
    /// Five usernames may push series. The list overlaps with IsAlvedorJSONAvailable but adds two
    /// more accounts, so the two flags are not interchangeable.
    /// </summary>
    public static bool IsPushSeriesEnabled(string username)
    {
        if (username == "testmx" || username == "accountb" || username == "lorlevo" || username == "accountc" || username == "testrc")
            return true;
        else
            return false;
    }
}
