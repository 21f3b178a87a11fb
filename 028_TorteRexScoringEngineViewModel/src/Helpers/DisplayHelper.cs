/*
 * Turns scoring-engine model values into the text that views and reports show: enum labels, driver
 * names, race and round titles, lap and time strings, and a few colour, version and age helpers.
 * The class is static and keeps no state of its own. Many methods read settings from
 * ScoringEngineGlobal, such as vehicle, staff and driver wording, name order, date and time style,
 * units, round names and edition, so the same input can render differently after a setting
 * changes. Time values flow through the ToSecondsString overloads, and the result, gap and
 * adjustment helpers build on them. Round names pass through ApplySmartCapitalization.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;
using X2Sport = TorteRex.Decoder.Objects.Enums.X2Sport;
using TopRaceEntryTimesSortType = TorteRex.Reporting.Objects.Enums.TopRaceEntryTimesSortType;
using TopSplitTimesSortType = TorteRex.Reporting.Objects.Enums.TopSplitTimesSortType;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// A ViewModel helper that supports displaying various model properties in a display format.
/// </summary>
public static class DisplayHelper
{
    #region Enums

    /// <summary>
    /// Returns the display string from passed SoftwareEdition.
    /// </summary>
    public static string SoftwareEditionAbbreviationDisplay(SoftwareEdition softwareEdition)
    {
        // Labels are written out per value rather than taken from the enum names, so Marine shows
        // as MS and MotorCycle as SCALE DRAG. An edition with no case here shows N/A.
        switch (softwareEdition)
        {
            case SoftwareEdition.RC:
                return "RC";
            case SoftwareEdition.FPV:
                return "FPV";
            case SoftwareEdition.MX:
                return "MX";
            case SoftwareEdition.KART:
                return "KART";
            case SoftwareEdition.Marine:
                return "MS";
            case SoftwareEdition.MotorCycle:
                return "SCALE DRAG";
            case SoftwareEdition.Drag:
                return "DRAG";
            default:
                return "N/A";
        }
    }
    
    /// <summary>
    /// Returns the display string of library variable AlternateNameType based on its value.
    /// </summary>
    public static string AlternateNameTypeDisplay()
    {
        // Reads the global AlternateNameType setting rather than a parameter, so the label follows
        // whatever the setting holds at call time. A value without its own case falls back to the
        // same Nick Name text as NickName.
        switch (ScoringEngineGlobal.AlternateNameType)
        {
            case AlternateNameType.NickName:
                return "Nick Name";
            case AlternateNameType.CallSign:
                return "Call Sign";
            default:
                return "Nick Name";
        }
    }
    
    /// <summary>
    /// Returns the display string of a Region variable.
    /// </summary>
    public static string RegionDisplay(Region? region)
    {
        // A null region and any value without a case here both produce an empty string, so callers
        // can concatenate the result without checking for null.
        if (region.HasValue)
        {
            switch (region.Value)
            {
                case Region.East:
                    return "East";
                case Region.West:
                    return "West";
                case Region.North:
                    return "North";
                case Region.South:
                    return "South";
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the one letter display string of a Region variable.
    /// </summary>
    public static string RegionDisplayOneLetter(Region? region)
    {
        // Same mapping as RegionDisplay cut to one letter; for example North gives N. Null and
        // unmapped values also give an empty string.
        if (region.HasValue)
        {
            switch (region.Value)
            {
                case Region.East:
                    return "E";
                case Region.West:
                    return "W";
                case Region.North:
                    return "N";
                case Region.South:
                    return "S";
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns a vehicle's number after the capitalized vehicle type, as "Car 12" or "Bike 7".
    /// </summary>
    public static string WithVehicleTypePrefix(string number)
    {
        // Passes true for isCapitalized and leaves isPlural at its default, so the prefix is
        // always the capitalized singular noun. With the global vehicle type set to Drone, the
        // number 12 becomes Drone 12.
        return $"{VehicleTypeDisplay(true)} {number}";
    }

    /// <summary>
    /// Returns the display string of library variable VehicleType based on its value.
    /// </summary>
    public static string VehicleTypeDisplay(bool isCapitalized = false, bool isPlural = false)
    {
        // The Car case shares its block with default, so any vehicle type without its own case
        // renders as a car. Each block picks one of four forms from the two flags: capitalized
        // plural, capitalized singular, lower plural or lower singular. For example, Kart with
        // isCapitalized true and isPlural false gives Kart.
        switch (ScoringEngineGlobal.VehicleType)
        {
            case VehicleType.Car:
            default:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Cars";
                    }

                    return "Car";
                }

                if (isPlural)
                {
                    return "cars";
                }

                return "car";
            }
            // Each remaining type repeats the Car pattern with its own noun and adds s for the
            // plural.
            case VehicleType.Drone:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Drones";
                    }

                    return "Drone";
                }

                if (isPlural)
                {
                    return "drones";
                }

                return "drone";
            }
            case VehicleType.Kart:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Karts";
                    }

                    return "Kart";
                }

                if (isPlural)
                {
                    return "karts";
                }

                return "kart";
            }
            case VehicleType.Bike:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Bikes";
                    }

                    return "Bike";
                }

                if (isPlural)
                {
                    return "bikes";
                }

                return "bike";
            }
            case VehicleType.Boat:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Boats";
                    }

                    return "Boat";
                }

                if (isPlural)
                {
                    return "boats";
                }

                return "boat";
            }
            case VehicleType.Quad:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Quads";
                    }

                    return "Quad";
                }

                if (isPlural)
                {
                    return "quads";
                }

                return "quad";
            }
            case VehicleType.Wing:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Wings";
                    }

                    return "Wing";
                }

                if (isPlural)
                {
                    return "wings";
                }

                return "wing";
            }

        }
    }
    
    /// <summary>
    /// Returns the display string of library variable StaffType based on its value.
    /// </summary>
    public static string StaffTypeDisplay(bool isCapitalized, bool isPlural)
    {
        // Works like VehicleTypeDisplay, but here both flags are required. Spotter has its own
        // wording. Marshall and any other value share the marshall forms, so an unlisted staff
        // type reads as Marshall or marshalls.
        switch (ScoringEngineGlobal.StaffType)
        {
            case StaffType.Marshall:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Marshalls";
                    }

                    return "Marshall";
                }

                if (isPlural)
                {
                    return "marshalls";
                }

                return "marshall";

            }
            case StaffType.Spotter:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Spotters";
                    }

                    return "Spotter";
                }

                if (isPlural)
                {
                    return "spotters";
                }

                return "spotter";
            }
                
            // Repeats the Marshall forms, so an unlisted staff type still yields a readable word
            // rather than an empty string.
            default:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Marshalls";
                    }

                    return "Marshall";
                }

                if (isPlural)
                {
                    return "marshalls";
                }

                return "marshall";
            }
        }
    }
    
    /// <summary>
    /// Returns the display string of PlanType variable.
    /// </summary>
    public static string PlanTypeDisplay(PlanType planType)
    {
        // Each edition's plans are listed as expired first, then basic where that edition has one,
        // then standard and premium. Both broadcast variants return the same text, so the label
        // alone does not tell them apart. Anything unmapped shows Unknown.
        switch (planType)
        {
            case PlanType.RCExpired:
                return "RC (Expired)";
            case PlanType.RCBasic:
                return "RC Basic Edition";
            case PlanType.RCStandard:
                return "RC Standard Edition";
            case PlanType.RCPremium:
                return "RC Premium Edition";
            case PlanType.FPVExpired:
                return "FPV (Expired)";
            case PlanType.FPVBasic:
                return "FPV Basic Edition";
            case PlanType.FPVStandard:
                return "FPV Standard Edition";
            case PlanType.FPVPremium:
                return "FPV Premium Edition";
            case PlanType.FPVBroadcast:
                return "FPV Broadcast Edition";
            case PlanType.FPVBroadcastNoDeviceCenter:
                return "FPV Broadcast Edition";
            case PlanType.MXExpired:
                return "MX (Expired)";
            case PlanType.MXStandard:
                return "MX Standard Edition";
            case PlanType.MXPremium:
                return "MX Premium Edition";
            case PlanType.KARTExpired:
                return "KART (Expired)";
            case PlanType.KARTStandard:
                return "KART Standard Edition";
            case PlanType.KARTPremium:
                return "KART Premium Edition";
            case PlanType.MSExpired:
                return "MS (Expired)";
            case PlanType.MSBasic:
                return "MS Basic Edition";
            case PlanType.MSStandard:
                return "MS Standard Edition";
            case PlanType.MSPremium:
                return "MS Premium Edition";
            case PlanType.SCALEDRAGExpired:
                return "Scale Drag (Expired)";
            case PlanType.SCALEDRAGStandard:
                return "Scale Drag Standard Edition";
            case PlanType.SCALEDRAGPremium:
                return "Scale Drag Premium Edition";
            case PlanType.DRAGExpired:
                return "Drag (Expired)";
            case PlanType.DRAGStandard:
                return "Drag Standard Edition";
            case PlanType.DRAGPremium:
                return "Drag Premium Edition";
            default:
                return "Unknown";
        }
    }
    
    /// <summary>
    /// Returns the display string of an EventType variable.
    /// </summary>
    public static string EventTypeDisplay(EventType eventType)
    {
        // Only the Qualify label depends on settings. It embeds the global main round name after
        // ApplySmartCapitalization, so a main round name of main gives Qualify to Main. Event
        // types without a case give an empty string.
        switch (eventType)
        {
            case EventType.Qualify:
                return $"Qualify to {ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName)}";
            case EventType.BestQualifierCombinedClasses:
                return "Best Qualifier Combined Classes";
            case EventType.BestQualifierPerClass:
                return $"Best Qualifier Per Class";
            case EventType.OpenPractice:
                return  $"Open Practice";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a MainType variable.
    /// </summary>
    public static string MainTypeDisplay(MainType mainType)
    {
        // Unmapped main types give Unknown rather than an empty string. The tie-breaker helpers
        // below return an empty string instead.
        switch (mainType)
        {
            case MainType.Letter:
                return "Letter";
            case MainType.Ladder:
                return "Ladder";
            case MainType.Bracket:
                return "Bracket";
            default:
                return "Unknown";
        }
    }
    
    /// <summary>
    /// Returns the display string of a MainSeedingType variable.
    /// </summary>
    public static string MainSeedingTypeDisplay(MainSeedingType mainSeedingType)
    {
        // Maps each seeding method to a spaced title; for example Top5Average becomes Top 5
        // Average and SecondFastestLap becomes Second Fastest Lap. Any value without a case shows
        // Unknown.
        switch (mainSeedingType)
        {
            case MainSeedingType.Results:
                return "Results";
            case MainSeedingType.Top2Consecutive:
                return "Top 2 Consecutive";
            case MainSeedingType.Top3Consecutive:
                return "Top 3 Consecutive";
            case MainSeedingType.Top5Average:
                return "Top 5 Average";
            case MainSeedingType.FastestLap:
                return "Fastest Lap";
            case MainSeedingType.QualPoints:
                return "Qual Points";
            case MainSeedingType.RacePoints:
                return "Race Points";
            case MainSeedingType.RandomOrder:
                return "Random Order";
            case MainSeedingType.PillNumber:
                return "Pill Number";
            case MainSeedingType.CompetedEventFinalResults:
                return "Completed Event Final Results";
            case MainSeedingType.ActiveSeriesPosition:
                return "Active Series Position";
            case MainSeedingType.OnlineRegistrationDate:
                return "Online Registration Date";
            case MainSeedingType.SecondFastestLap:
                return "Second Fastest Lap";
            default:
                return "Unknown";
        }
    }
    
    /// <summary>
    /// Returns the display string of a MainSeedingTieBreakerRule variable.
    /// </summary>
    public static string MainSeedingTieBreakerRuleDisplay(MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
    {
        // Labels for the tie-breaker rules used when seeding mains. Several labels add a scope in
        // parentheses, such as All Classes, Used or Any, to separate variants of the same rule.
        // Unmapped rules give an empty string.
        switch (mainSeedingTieBreakerRule)
        {
            case MainSeedingTieBreakerRule.NextBestResult:
                return "Next Best Result";
            case MainSeedingTieBreakerRule.IFMARWeb:
                return "IFMAR (2026)";
            case MainSeedingTieBreakerRule.IFMAR:
                return "IFMAR (All Classes)";
            case MainSeedingTieBreakerRule.ROAR:
                return "ROAR (All Classes)";
            case MainSeedingTieBreakerRule.BestThrowoutsThenBestResultUsed:
                return "Best Throwout Then Best Result (Used)";
            case MainSeedingTieBreakerRule.BestThrowoutsThenBestResultAny:
                return "Best Throwout Then Best Result (Any)";
            case MainSeedingTieBreakerRule.BestTop3ConsecutiveUsed:
                return "Best Top 3 Consecutive (Used)";
            case MainSeedingTieBreakerRule.BestThrowoutsThenBestTop3ConsecutiveAny:
                return "Best Throwouts Then Best Top 3 Consecutive (Any)";
            case MainSeedingTieBreakerRule.Traditional:
                return "Traditional";
            case MainSeedingTieBreakerRule.AllRoundsCombinedLapsTime:
                return "All Rounds Combined Laps/Time";
            case MainSeedingTieBreakerRule.BestIndividualResult:
                return "Best Individual Result";
            case MainSeedingTieBreakerRule.MostWinsInHighestPositionThenSeedingTop3Consecutive:
                return "Most Wins In Highest Position Then Seeding Top 3 Consecutive";
            case MainSeedingTieBreakerRule.MostWinsInHighestPositionThenSeedingTop5Average:
                return "Most Wins In Highest Position Then Seeding Top 5 Average";
            case MainSeedingTieBreakerRule.CountedRoundsCombinedLapsTime:
                return "Counted Rounds Combined Laps/Time";
            case MainSeedingTieBreakerRule.FastestLap:
                return "Fastest Lap";
            case MainSeedingTieBreakerRule.PillNumber:
                return "Pill Number";
            case MainSeedingTieBreakerRule.HeatNumber:
                return "Heat Number";
            case MainSeedingTieBreakerRule.FastestHeat:
                return "Fastest Heat";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a CombinedClassesTieBreakerRule variable.
    /// </summary>
    public static string CombinedClassesTieBreakerRuleDisplay(CombinedClassesTieBreakerRule combinedClassesTieBreakerRule)
    {
        // Only the two surface rules have labels, Off-Road and On-Road. Anything else gives an
        // empty string.
        switch (combinedClassesTieBreakerRule)
        {
            case CombinedClassesTieBreakerRule.SurfaceOffRoad:
                return "Off-Road";
            case CombinedClassesTieBreakerRule.SurfaceOnRoad:
                return "On-Road";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a LetterDoubleMainResultTieBreakerRule variable.
    /// </summary>
    public static string LetterDoubleMainResultTieBreakerRuleDisplay(LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule)
    {
        // Labels for resolving ties between results of double mains. Unmapped rules give an empty
        // string.
        switch (letterDoubleMainResultTieBreakerRule)
        {
            case LetterDoubleMainResultTieBreakerRule.OlympicMX:
                return "Olympic (MX)";
            case LetterDoubleMainResultTieBreakerRule.ProMotocross:
                return "Pro Motocross";
            case LetterDoubleMainResultTieBreakerRule.CombinedPositions:
                return "Best Combined Positions";
            case LetterDoubleMainResultTieBreakerRule.SingleResult:
                return "Best Single Result";
            case LetterDoubleMainResultTieBreakerRule.CombinedResults:
                return "Best Combined Result";
            case LetterDoubleMainResultTieBreakerRule.IFMAR:
                return "IFMAR";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a LetterTripleMainResultTieBreakerRule variable.
    /// </summary>
    public static string LetterTripleMainResultTieBreakerRuleDisplay(LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule)
    {
        // Labels for resolving ties between results of triple mains; one label carries a year
        // qualifier in parentheses to separate it from a later rule. Unmapped rules give an empty
        // string.
        switch (letterTripleMainResultTieBreakerRule)
        {
            case LetterTripleMainResultTieBreakerRule.IFMARROAR:
                return "IFMAR/ROAR";
            case LetterTripleMainResultTieBreakerRule.ROARPre2025:
                return "ROAR (Pre 2025)";
            case LetterTripleMainResultTieBreakerRule.Traditional:
                return "Traditional";
            case LetterTripleMainResultTieBreakerRule.Total:
                return "Total";
            case LetterTripleMainResultTieBreakerRule.OlympicMX:
                return "Olympic (MX)";
            case LetterTripleMainResultTieBreakerRule.IHRAWatercraft:
                return "IHRA Personal Watercraft";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a BracketLastMainResultTieBreakerRule variable.
    /// </summary>
    public static string BracketLastMainResultTieBreakerRuleDisplay(BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule)
    {
        // Labels for deciding the last bracket main; the No Ironman and with Reset wording
        // separates variants of the same format. Unmapped rules give an empty string.
        switch (bracketLastMainResultTieBreakerRule)
        {
            case BracketLastMainResultTieBreakerRule.SingleRace:
                return "Single Race";
            case BracketLastMainResultTieBreakerRule.ChaseTheAce:
                return "Chase the Ace";
            case BracketLastMainResultTieBreakerRule.ChaseTheAceNoIronman:
                return "Chase the Ace (No Ironman)";
            case BracketLastMainResultTieBreakerRule.SingleRaceWithReset:
                return "Single Race with Reset";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a SeriesType variable.
    /// </summary>
    public static string SeriesTypeDisplay(SeriesType seriesType)
    {
        // The driver series label is not fixed text. It comes from DriverDisplay, capitalized and
        // singular, so it reads Driver, Pilot or Rider depending on the global driver display
        // setting.
        switch (seriesType)
        {
            case SeriesType.Driver:
                return DriverDisplay(true, false);
            case SeriesType.Manufacturer:
                return "Manufacturer";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a SeriesTieBreakerRule variable.
    /// </summary>
    public static string SeriesTieBreakerRuleDisplay(SeriesTieBreakerRule seriesTieBreakerRule)
    {
        // Labels for series standings tie-breakers. Unmapped values give an empty string.
        switch (seriesTieBreakerRule)
        {
            case SeriesTieBreakerRule.BestPositionTotal:
                return "Best Position Total";
            case SeriesTieBreakerRule.ThrowoutTotal:
                return "Throwout Total";
            case SeriesTieBreakerRule.AverageTimeAheadOfNext:
                return "Average Time Ahead of Next";
            case SeriesTieBreakerRule.LastEventPosition:
                return "Last Event Position";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string of a SeriesFilterType variable.
    /// </summary>
    public static string SeriesFilterTypeDisplay(SeriesFilterType seriesFilterType)
    {
        // Labels for the ways a series can be filtered. Unmapped values give an empty string.
        switch (seriesFilterType)
        {
            case SeriesFilterType.RaceClass:
                return "Race Class";
            case SeriesFilterType.Region:
                return "Region";
            case SeriesFilterType.FENNELIXSkillLevel:
                return "FENNELIX Skill Level";
            case SeriesFilterType.FENNELIXYoungJunior:
                return "FENNELIX Young Junior";
            case SeriesFilterType.FENNELIXJunior:
                return "FENNELIX Junior";
            case SeriesFilterType.FENNELIXMasters:
                return "FENNELIX Masters";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the display string of a LengthType variable.
    /// </summary>
    public static string LengthTypeDisplay(LengthType lengthType)
    {
        // None has its own None label. Only values outside the three cases give an empty string.
        switch (lengthType)
        {
            case LengthType.Time:
                return "Time";
            case LengthType.Laps:
                return "Laps";
            case LengthType.None:
                return "None";
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Returns the display string based on the race length and race length type.
    /// </summary>
    public static string RaceLengthDisplay(long length, LengthType lengthType)
    {
        // Builds on RaceLengthNumericDisplay and adds the Length: prefix only when there is
        // something to show, so a None length type gives an empty string rather than a bare
        // prefix. For example, 300 with Time gives Length: 5:00, and 20 with Laps gives Length:
        // 20.
        var raceLengthNumericDisplay = RaceLengthNumericDisplay(length, lengthType);
        if (string.IsNullOrWhiteSpace(raceLengthNumericDisplay))
        {
            return string.Empty;
        }

        return $"Length: {raceLengthNumericDisplay}";
    }
    
    /// <summary>
    /// Returns the display string based on the race length and race length type.
    /// </summary>
    public static string RaceLengthNumericDisplay(long length, LengthType lengthType)
    {
        // For Time the length is a count of seconds. For Laps it is a lap count printed as is.
        switch (lengthType)
        {
            case LengthType.Time:
            {
                // The hour component decides the layout. 3900 seconds has Hours 1 and prints
                // 1:05:00, while 300 seconds has Hours 0 and prints 5:00 with the minutes
                // unpadded. The backslashes escape the colons, which TimeSpan custom formats
                // require.
                if (TimeSpan.FromSeconds(length).Hours > 0)
                {
                    return TimeSpan.FromSeconds(length).ToString("h\\:mm\\:ss");
                }

                return TimeSpan.FromSeconds(length).ToString("m\\:ss");
            }
            case LengthType.Laps:
            {
                return length.ToString();
            }
            case LengthType.None:
            {
                return string.Empty;
            }
        }

        // Reached only for length types outside the three cases.
        return string.Empty;
    }
    
    /// <summary>
    /// Returns the rounded down time span.
    /// </summary>
    public static TimeSpan RoundDownTimeSpan(TimeSpan timeSpanInput, int precisionDigits)
    {
        //10 000 000 ticks = 1 second
        var ticksPerStep = (int)Math.Pow(10, 7 - precisionDigits);
        // ticksPerStep is the size of one unit in the last kept digit; precisionDigits 3 gives
        // 10^4 ticks, which is one millisecond. Subtracting the remainder drops the rest, so
        // 12,345,678 ticks (1.2345678 s) loses 5,678 ticks and becomes 1.234 s. The C# remainder
        // keeps the dividend's sign, so negative spans move toward zero.
        return new TimeSpan(timeSpanInput.Ticks - (timeSpanInput.Ticks % ticksPerStep));
    }

    /// <summary>
    /// Returns the rounded up time span.
    /// </summary>
    public static TimeSpan RoundUpTimeSpan(TimeSpan timeSpanInput, int precisionDigits)
    {
        //10 000 000 ticks = 1 second
        var ticksPerStep = (int)Math.Pow(10, 7 - precisionDigits);
        // Multiplying by 1.0 forces double division, so Math.Ceiling sees the fraction; the
        // ceiling count of steps is then multiplied back into ticks. With precisionDigits 3,
        // 12,340,100 ticks / 10,000 = 1234.01, whose ceiling is 1235, giving 12,350,000 ticks or
        // 1.235 s. A value already on a step boundary is unchanged.
        var ticksRoundedUp = (Int64)Math.Ceiling(1.0 * timeSpanInput.Ticks / ticksPerStep) * ticksPerStep;
        return new TimeSpan(ticksRoundedUp);
    }

    /// <summary>
    /// Returns the display string of a StatisticType variable.
    /// </summary>
    public static string StatisticTypeReportDisplay(StatisticType statisticType)
    {
        // Short, column-header style labels. Private has an explicit case returning an empty
        // string, the same result as unmapped values, so that statistic gets a blank heading.
        switch (statisticType)
        {
            case StatisticType.Private:
                return string.Empty;
            case StatisticType.HoleShot:
                return "Hole Shot";
            case StatisticType.Result:
                return "Result";
            case StatisticType.FastLap:
                return "Fast Lap";
            case StatisticType.SecondFastLap:
                return "2nd Fastest Lap";
            case StatisticType.ThirdFastLap:
                return "3rd Fastest Lap";
            case StatisticType.AvgLap:
                return "Avg Lap";
            case StatisticType.Top5Avg:
                return "Top 5 Avg";
            case StatisticType.Top10Avg:
                return "Top 10 Avg";
            case StatisticType.Top15Avg:
                return "Top 15 Avg";
            case StatisticType.Top2Con:
                return "Top 2 Con";
            case StatisticType.Top3Con:
                return "Top 3 Con";
            case StatisticType.StdDev:
                return "Std Dev";
            case StatisticType.Consistency:
                return "Consistency";
            case StatisticType.Joker:
                return "Joker #";
            case StatisticType.FastTrap:
                return "Fast Trap";
            case StatisticType.FastLine:
                return "Fast Line";
            case StatisticType.FromLead:
                return "From Lead";
            case StatisticType.FromNext:
                return "From Next";
            case StatisticType.Seed:
                return "Seed #";
            case StatisticType.Points:
                return "Points";
            case StatisticType.Class:
                return "Class";
            case StatisticType.Sponsors:
                return "Sponsors";
            case StatisticType.DialIn:
                return "Dial-In";
            case StatisticType.Reaction:
                return "Reaction";
            case StatisticType.SixtyFt:
                return "60 Ft";
            case StatisticType.Mid:
                return "Mid";
            case StatisticType.Final:
                return "Final";
            default:
                return string.Empty;
        }
    }

    #endregion // Enums
    
    #region Helper Methods

    /// <summary>
    /// Returns the display when checking for null or white space.
    /// </summary>
    public static string StringIsNullOrWhitespaceToNADisplay(string? stringInput)
    {
        // The null test and the whitespace test both return N/A, so null, empty and blanks-only
        // input all read N/A. Any other string is returned unchanged, including leading or
        // trailing spaces.
        if (stringInput == null)
        {
            return "N/A";
        }

        if (string.IsNullOrWhiteSpace(stringInput))
        {
            return "N/A";
        }

        return stringInput;
    }
    
    /// <summary>
    /// Returns the display when checking for null or white space.
    /// </summary>
    public static string StringIsNullOrWhitespaceToQuestionMarkDisplay(string? stringInput)
    {
        // Same rules as StringIsNullOrWhitespaceToNADisplay, with a question mark as the
        // placeholder.
        if (stringInput == null)
        {
            return "?";
        }

        if (string.IsNullOrWhiteSpace(stringInput))
        {
            return "?";
        }

        return stringInput;
    }

    /// <summary>
    /// Returns the display when checking for null.
    /// </summary>
    public static string LongNullToNADisplay(long? longInput)
    {
        // A missing value reads N/A. A present value uses the default long format with no digit
        // grouping, so 12000 prints as 12000.
        if (!longInput.HasValue)
        {
            return "N/A";
        }

        return longInput.Value.ToString();
    }

    /// <summary>
    /// Returns the display when formatting common.
    /// </summary>
    public static string DateTimeDisplay(DateTime dateTime, bool isSecondsVisible = false, bool isMillisecondsVisible = false, bool isMicrosecondsAvailable = false)
    {
        // Delegates the layout to DateTimeFormatString, so the date order and the 12 or 24 hour
        // style come from the global settings at call time. Seconds are off by default, so a time
        // of 14:05:09 shows only hours and minutes.
        return dateTime.ToString(DisplayHelper.DateTimeFormatString(isSecondsVisible, isMillisecondsVisible, isMicrosecondsAvailable));
    }
    
    /// <summary>
    /// Returns the display when formatting common.
    /// </summary>
    public static string DateDisplay(DateTime dateTime)
    {
        // Date only, ordered by the global date display setting.
        return dateTime.ToString(DisplayHelper.DateFormatString());
    }
    
    /// <summary>
    /// Returns the display when formatting common.
    /// </summary>
    public static string TimeDisplay(DateTime dateTime, bool isSecondsVisible, bool isMillisecondsVisible = false, bool isMicrosecondsAvailable = false)
    {
        // isSecondsVisible has no default here, unlike in DateTimeDisplay, so every caller chooses
        // it.
        return dateTime.ToString(DisplayHelper.TimeFormatString(isSecondsVisible, isMillisecondsVisible, isMicrosecondsAvailable));
    }
    
    /// <summary>
    /// Returns the standard date time format string used for display.
    /// </summary>
    public static string DateTimeFormatString(bool isSecondsVisible, bool isMillisecondsVisible, bool isMicrosecondsAvailable)
    {
        // Joins the date and time patterns with one space, giving M/d/yyyy h:mm tt under the
        // default settings with no extra precision.
        return $"{DateFormatString()} {TimeFormatString(isSecondsVisible, isMillisecondsVisible, isMicrosecondsAvailable)}";
    }
    
    /// <summary>
    /// Returns the standard date format string used for display.
    /// </summary>
    public static string DateFormatString()
    {
        // In .NET custom date formats the slash is replaced by the current culture's date
        // separator, so the output may not contain slashes. Single-digit days and months are not
        // zero padded. An unlisted setting falls back to month first.
        switch (ScoringEngineGlobal.DateDisplayType)
        {
            case Model.Enums.DateDisplayType.MonthDayYear:
                return "M/d/yyyy";
            case Model.Enums.DateDisplayType.DayMonthYear:
                return "d/M/yyyy";
            default:
                return "M/d/yyyy";
        }
    }
    
    /// <summary>
    /// Returns the standard time format string used for display.
    /// </summary>
    public static string TimeFormatString(bool isSecondsVisible, bool isMillisecondsVisible, bool isMicrosecondsAvailable)
    {
        // The flags are checked in the order microseconds, milliseconds, seconds, so a true
        // microseconds flag wins even when the others are false. Microseconds add six fraction
        // digits and milliseconds add three. For 14:05:09.123 in an English culture, the 12-hour
        // form with milliseconds gives 2:05:09.123 PM.
        switch (ScoringEngineGlobal.TimeDisplayType)
        {
            case TimeDisplayType.Default12HourAmPm:
            default:
            {
                if (isMicrosecondsAvailable)
                {
                    return "h:mm:ss.ffffff tt";
                }
                
                if (isMillisecondsVisible)
                {
                    return "h:mm:ss.fff tt";
                }

                if (isSecondsVisible)
                {
                    return "h:mm:ss tt";
                }

                return "h:mm tt";
            }
            // The 24-hour patterns pad the hour to two digits while the 12-hour ones do not, so
            // 09:05 here compares with 9:05 AM above. The colon is replaced by the culture's time
            // separator.
            case TimeDisplayType.Alternate24Hour:
            {
                if (isMicrosecondsAvailable)
                {
                    return "HH:mm:ss.ffffff";
                }
                
                if (isMillisecondsVisible)
                {
                    return "HH:mm:ss.fff";
                }

                if (isSecondsVisible)
                {
                    return "HH:mm:ss";
                }

                return "HH:mm";
            }
        }
    }
    
    /// <summary>
    /// Shows a gap either in laps or in time. Laps win whenever lapsBehind is above zero; a null
    /// lapsBehind makes that lifted comparison false, so the time path is used. Both values null
    /// gives an empty string.
    /// </summary>
    public static string ToLapsOrTimeBehind(decimal? lapsBehind, decimal? timeBehind)
    {
        const int oneLap = 1;
        
        if (lapsBehind == null && timeBehind == null)
        {
            return string.Empty;
        }
        else if (lapsBehind > 0)
        {
            // The decimal prints with its own scale, so 1 gives 1 Lap while 2.0 gives 2.0 Laps. A
            // value of 1.0 still equals oneLap and reads 1 Lap.
            if (lapsBehind == oneLap)
            {
                return $"{oneLap} Lap";
            }

            return $"{lapsBehind} Laps";
        }
        else
        {
            // Covers zero or negative laps and a null lapsBehind. A null timeBehind here formats
            // to an empty string through the default nullReplacement.
            return ToSecondsString(timeBehind);
        }
    }
    
    /// <summary>
    /// Returns the converted time in seconds string.
    /// </summary>
    public static string ToSecondsString(this decimal? time, int decimalPlaces = 3, string nullReplacement = "")
    {
        // Treats null and the two decimal extremes as no value and returns nullReplacement, which
        // defaults to an empty string. The extremes are too large for TimeSpan.FromSeconds, which
        // would throw.
        if (time == null || time == decimal.MinValue || time == decimal.MaxValue)
        {
            return nullReplacement;
        }

        try
        {
            // Converts through double and delegates to the TimeSpan overload, which rounds up to
            // decimalPlaces and formats. forceShowHours, forceShowMinutes and the sign threshold
            // keep their defaults on this path.
            return ToSecondsString(TimeSpan.FromSeconds((double)time), decimalPlaces);
        }
        catch
        {
            // Any conversion failure, such as a value beyond the TimeSpan range, yields the same
            // replacement as a null time.
            return nullReplacement;
        }
    }
    
    /// <summary>
    /// Returns the converted time in seconds empty if zero string.
    /// </summary>
    public static string ToSecondsEmptyIfZeroString(decimal seconds, int decimalPlaces = 3, bool forceShowHours = false, bool forceShowMinutes = false, double negativeSymbolThreshold = 0)
    {
        // Only an exact zero is blank. A small value such as 0.0015 is not zero, and after the
        // round-up in the TimeSpan overload it shows as 0.002.
        if (seconds == 0)
        {
            return string.Empty;
        }

        return ToSecondsString(seconds, decimalPlaces, forceShowHours, forceShowMinutes, negativeSymbolThreshold);
    }
    
    /// <summary>
    /// Returns the converted time in seconds forcing two characters to the left of the decimal.
    /// </summary>
    public static string ToSecondsStringForcingTwoLeftCharacters(decimal seconds, int decimalPlaces = 3, bool forceShowHours = false, bool forceShowMinutes = false, double negativeSymbolThreshold = 0)
    {
        // Pads only the part before the first colon, and only when that part is one character:
        // 1:05.433 becomes 01:05.433 and 1:02:05.500 becomes 01:02:05.500. Strings without a
        // colon, such as 5.400 for a time under a minute, come back unchanged. Longer heads such
        // as -1 or a day prefix are also left alone.
        var secondsString = ToSecondsString(seconds, decimalPlaces, forceShowHours, forceShowMinutes, negativeSymbolThreshold);
        var indexOfColon = secondsString.IndexOf(':');

        if (indexOfColon > 0)
        {
            var leftString = secondsString.Substring(0, indexOfColon);
            var rightString = secondsString.Substring(indexOfColon);

            if (leftString.Length < 2)
            {
                leftString = leftString.PadLeft(2, '0');
            }
            
            return leftString + rightString;
        }

        return secondsString;
    }
    
    /// <summary>
    /// Returns the converted time in seconds string.
    /// </summary>
    public static string ToSecondsString(decimal seconds, int decimalPlaces = 3, bool forceShowHours = false, bool forceShowMinutes = false, double negativeSymbolThreshold = 0)
    {
        // decimal.MaxValue is the only value treated as empty here. Everything else goes through
        // double into the TimeSpan overload, with all formatting options passed on.
        if (seconds == decimal.MaxValue)
        {
            return string.Empty;
        }

        return ToSecondsString(TimeSpan.FromSeconds((double)seconds), decimalPlaces, forceShowHours, forceShowMinutes, negativeSymbolThreshold);
    }
    
    /// <summary>
    /// Returns the converted time in seconds string.
    /// </summary>
    public static string ToSecondsString(TimeSpan timeSpan, int decimalPlaces = 3, bool forceShowHours = false, bool forceShowMinutes = false, double negativeSymbolThreshold = 0)
    {
        // TimeSpan.MaxValue is treated as no time and gives an empty string.
        if (timeSpan == TimeSpan.MaxValue)
        {
            return string.Empty;
        }
        
        var returnValue = string.Empty;
        
        // Rounds up at decimalPlaces digits instead of to the nearest value: it scales, takes the
        // decimal ceiling and scales back. With 3 places, 65.4321 seconds becomes 65432.1, then
        // 65433 after the ceiling, then 65.433. For negative values the ceiling moves toward zero,
        // so -1.2345 becomes -1.234.
        timeSpan = TimeSpan.FromSeconds((double)(Math.Ceiling((decimal)timeSpan.TotalSeconds * (decimal)Math.Pow(10, decimalPlaces)) / (decimal)Math.Pow(10, decimalPlaces)));

        // The sign is decided before the value is made positive, and it is compared against
        // negativeSymbolThreshold rather than zero. With the default of 0 any negative time gets a
        // minus sign. A threshold of -0.5 leaves -0.2 printed as 0.200.
        if (timeSpan.TotalSeconds < negativeSymbolThreshold)
        {
            returnValue += "-";
        }

        // From here on only the magnitude is formatted, so every branch below sees non-negative
        // components.
        timeSpan = timeSpan.Duration();

        // The layout is chosen by the largest non-zero unit: days, then hours, then minutes.
        // forceShowHours or forceShowMinutes promote a shorter time to that layout. For example,
        // 3725.5 seconds gives 1:02:05.500.
        if (timeSpan.Days > 0)
        {
            // The day count comes first, followed by a space and the unpadded hour component,
            // which stays between 0 and 23. For example, 90061 seconds gives 1 1:01:01.000.
            returnValue += timeSpan.Days.ToString() + " ";
            returnValue += timeSpan.ToString("%h") + ":";
            returnValue += timeSpan.ToString("mm") + ":";
            returnValue += timeSpan.ToString("ss");
            
            // Fraction digits are appended only for 1 to 6 places. With 0 or any other count the
            // seconds have no decimal point. The f specifiers truncate rather than round.
            switch (decimalPlaces)
            {
                case 1:
                    returnValue += "." + timeSpan.ToString("%f");
                    break;
                case 2:
                    returnValue += "." + timeSpan.ToString("ff");
                    break;
                case 3:
                    returnValue += "." + timeSpan.ToString("fff");
                    break;
                case 4:
                    returnValue += "." + timeSpan.ToString("ffff");
                    break;
                case 5:
                    returnValue += "." + timeSpan.ToString("fffff");
                    break;
                case 6:
                    returnValue += "." + timeSpan.ToString("ffffff");
                    break;
            }
        }
        else if ((timeSpan.Hours > 0) || (forceShowHours))
        {
            // The hour is unpadded while minutes and seconds always have two digits.
            // forceShowHours turns 65.433 seconds into 0:01:05.433.
            returnValue += timeSpan.ToString("%h") + ":";
            returnValue += timeSpan.ToString("mm") + ":";
            returnValue += timeSpan.ToString("ss");

            switch (decimalPlaces)
            {
                case 1:
                    returnValue += "." + timeSpan.ToString("%f");
                    break;
                case 2:
                    returnValue += "." + timeSpan.ToString("ff");
                    break;
                case 3:
                    returnValue += "." + timeSpan.ToString("fff");
                    break;
                case 4:
                    returnValue += "." + timeSpan.ToString("ffff");
                    break;
                case 5:
                    returnValue += "." + timeSpan.ToString("fffff");
                    break;
                case 6:
                    returnValue += "." + timeSpan.ToString("ffffff");
                    break;
            }
        }
        else if ((timeSpan.Minutes > 0) || (forceShowMinutes))
        {
            // Minutes are unpadded and seconds are padded, so 65.433 gives 1:05.433.
            // forceShowMinutes turns 5.4 seconds into 0:05.400.
            returnValue += timeSpan.ToString("%m") + ":";
            returnValue += timeSpan.ToString("ss");

            switch (decimalPlaces)
            {
                case 1:
                    returnValue += "." + timeSpan.ToString("%f");
                    break;
                case 2:
                    returnValue += "." + timeSpan.ToString("ff");
                    break;
                case 3:
                    returnValue += "." + timeSpan.ToString("fff");
                    break;
                case 4:
                    returnValue += "." + timeSpan.ToString("ffff");
                    break;
                case 5:
                    returnValue += "." + timeSpan.ToString("fffff");
                    break;
                case 6:
                    returnValue += "." + timeSpan.ToString("ffffff");
                    break;
            }
        }
        else
        {
            // Under a minute with no forced unit, only the unpadded seconds remain, so 5.4 seconds
            // gives 5.400 with the default 3 places.
            returnValue += timeSpan.ToString("%s");

            switch (decimalPlaces)
            {
                case 1:
                    returnValue += "." + timeSpan.ToString("%f");
                    break;
                case 2:
                    returnValue += "." + timeSpan.ToString("ff");
                    break;
                case 3:
                    returnValue += "." + timeSpan.ToString("fff");
                    break;
                case 4:
                    returnValue += "." + timeSpan.ToString("ffff");
                    break;
                case 5:
                    returnValue += "." + timeSpan.ToString("fffff");
                    break;
                case 6:
                    returnValue += "." + timeSpan.ToString("ffffff");
                    break;
            }

        }

        return returnValue;
    }

    /// <summary>
    /// Returns the X2 Timer sport display string that matches the passed .
    /// </summary>
    public static string X2SportDisplay(X2Sport x2Sport)
    {
        // Underscored enum names become spaced titles, for example Rental_Karting becomes Rental
        // Karting. Values without a case show a question mark.
        switch (x2Sport)
        {
            case X2Sport.Car_Racing:
                return "Car Racing";
            case X2Sport.Bike_Racing:
                return "Bike Racing";
            case X2Sport.Competition_Karting:
                return "Competition Karting";
            case X2Sport.Rental_Karting:
                return "Rental Karting";
            case X2Sport.Stock_Car_Racing:
                return "Stock Car Racing";
            case X2Sport.Motocross:
                return "Motocross";
            case X2Sport.Ice_Skating:
                return "Ice Skating";
            case X2Sport.Inline_Skating:
                return "Inline Skating";
            case X2Sport.Cycling:
                return "Cycling";
            case X2Sport.Running:
                return "Running";
            default:
                return "?";
        }
    }

    /// <summary>
    /// Returns the DecoderType display title.
    /// </summary>
    public static string DecoderTypeDisplay(DecoderType decoderType)
    {
        // Maps each supported timing decoder to its display title, which sometimes adds the
        // protocol or model in parentheses. Values without a case give an empty string.
        switch (decoderType)
        {
            case DecoderType.Test:
                return "Test Decoder";
            case DecoderType.MYLAPS_P3:
                return "MYLAPS (P3 Protocol)";
            case DecoderType.MYLAPS_Enhanced:
                return "MYLAPS (Enhanced Protocol)";
            case DecoderType.ILap:
                return "I-Lap";
            case DecoderType.Trackmate:
                return "Trackmate";
            case DecoderType.Miberen:
                return "Miberen";
            case DecoderType.ImmersionRC:
                return "ImmersionRC (Classic)";
            case DecoderType.ImmersionRC_2:
                return "ImmersionRC LapRF";
            case DecoderType.TBS_Crossfire_TRACE:
                return "TBS EventTracker";
            case DecoderType.DELTA_5:
                return "Delta 5";
            case DecoderType.Chorus_RF:
                return "Chorus RF Laptimer";
            case DecoderType.MYLAPS_DRONE:
                return "MYLAPS (Drone)";
            case DecoderType.MYLAPS_X2:
                return "MYLAPS X2";
            case DecoderType.MYLAPS_TranX3:
                return "MYLAPS TranX-3";
            case DecoderType.MYLAPS_TranX2:
                return "MYLAPS TranX-2";
            case DecoderType.EasyLap:
                return "EasyLAP";
            case DecoderType.GPS:
                return "GPS Decoder";
            case DecoderType.TorteRex_Drag_Race:
                return "TorteRex Drag Race Decoder";
            case DecoderType.RaceResult:
                return "Race Result";
            case DecoderType.Portatree:
                return "Portatree";
            case DecoderType.Vostok:
                return "Vostok";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the Voltage display string.
    /// </summary>
    public static string VoltageDisplay(decimal? voltage)
    {
        // Prints the decimal with its own scale and a V suffix, so 12.60 shows as 12.60V. Null
        // gives an empty string.
        if (!voltage.HasValue)
        {
            return string.Empty;
        }

        return $"{voltage.Value}V";
    }

    /// <summary>
    /// Returns the converted temperature string.
    /// </summary>
    public static string TemperatureConvertDisplay(long? temperatureCelcius)
    {
        // Input is whole degrees Celsius. Null shows nothing, whatever the display setting.
        if (!temperatureCelcius.HasValue)
        {
            return string.Empty;
        }

        // Fahrenheit shares its block with default, so any unlisted setting also converts.
        switch (ScoringEngineGlobal.TemperatureDisplayType)
        {
            case TemperatureDisplayType.Fahrenheit:
            default:
            {
                // The long is multiplied by 9 as an integer, then divided by 5.0 as a double and
                // rounded. For 21 that is 189 / 5.0 + 32 = 69.8, shown as 70°F; 25 gives exactly
                // 77°F.
                var fahrenheit = (long)Math.Round(temperatureCelcius.Value * 9 / 5.0 + 32);
                return $"{fahrenheit}°F";
            }
            case TemperatureDisplayType.Celcius:
            {
                return $"{temperatureCelcius.Value}°C";
            }
        }
    }
    
    /// <summary>
    /// Returns the MeasurementUnitType display title.
    /// </summary>
    public static string MeasurementUnitTypeDisplay()
    {
        // Unit for lengths. Metric is also the fallback for unlisted settings.
        switch (ScoringEngineGlobal.MeasurementUnitType)
        {
            case MeasurementUnitType.Metric:
                return "m";
            case MeasurementUnitType.Imperial:
                return "ft";
            default:
                return "m";
        }
    }
    
    /// <summary>
    /// Returns the MeasurementUnitType display title.
    /// </summary>
    public static string MeasurementUnitTypeSpeedDisplay()
    {
        // Speed unit matching the same setting, with metric as the fallback.
        switch (ScoringEngineGlobal.MeasurementUnitType)
        {
            case MeasurementUnitType.Metric:
                return "kph";
            case MeasurementUnitType.Imperial:
                return "mph";
            default:
                return "kph";
        }
    }
    
    /// <summary>
    /// Returns the MeasurementUnitType display title.
    /// </summary>
    public static string MeasurementUnitTypeDistanceDisplay()
    {
        // Distance unit matching the same setting, with metric as the fallback.
        switch (ScoringEngineGlobal.MeasurementUnitType)
        {
            case MeasurementUnitType.Metric:
                return "km";
            case MeasurementUnitType.Imperial:
                return "mi";
            default:
                return "km";
        }
    }
    
    /// <summary>
    /// Returns the DragLaneType display title.
    /// </summary>
    public static string DragLaneTypeToLeftLaneDisplay(DragLaneType? dragLaneType)
    {
        // Null and Center both give Left Lane; only Inside switches to Inside Lane.
        // DragLaneTypeToRightLaneDisplay tests the same cases, so the two labels form a matching
        // pair for each lane scheme.
        if (dragLaneType.HasValue)
        {
            switch (dragLaneType.Value)
            {
                case DragLaneType.Center:
                    return "Left Lane";
                case DragLaneType.Inside:
                    return "Inside Lane";
            }
        }

        return "Left Lane";
    }
    
    /// <summary>
    /// Returns the DragLaneType display title.
    /// </summary>
    public static string DragLaneTypeToRightLaneDisplay(DragLaneType? dragLaneType)
    {
        // Pairs with the left-lane label: Inside gives Outside Lane, and every other input, null
        // included, gives Right Lane.
        if (dragLaneType.HasValue)
        {
            switch (dragLaneType.Value)
            {
                case DragLaneType.Center:
                    return "Right Lane";
                case DragLaneType.Inside:
                    return "Outside Lane";
            }
        }

        return "Right Lane";
    }

    /// <summary>
    /// Returns pilot, rider, or driver depending on the local setting.
    /// </summary>
    public static string DriverDisplay(bool isCapitalized = false, bool isPlural = false, bool isAccessText = false)
    {
        switch (ScoringEngineGlobal.DriverDisplayType)
        {
            case DriverDisplayType.Driver:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return isAccessText ? "_Drivers" : "Drivers";
                    }
                    else
                    {
                        return isAccessText ? "_Driver" : "Driver";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return isAccessText ? "_drivers" : "drivers";
                    }
                    else
                    {
                        return isAccessText ? "_driver" : "driver";
                    }
                }
            }
            case DriverDisplayType.Pilot:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return isAccessText ? "P_ilots" : "Pilots";
                    }
                    else
                    {
                        return isAccessText ? "P_ilot" : "Pilot";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return isAccessText ? "p_ilots" : "pilots";
                    }
                    else
                    {
                        return isAccessText ? "p_ilot" : "pilot";
                    }
                }
            }
            case DriverDisplayType.Rider:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return isAccessText ? "R_iders" : "Riders";
                    }
                    else
                    {
                        return isAccessText ? "R_ider" : "Rider";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return isAccessText ? "r_iders" : "riders";
                    }
                    else
                    {
                        return isAccessText ? "r_ider" : "rider";
                    }
                }
            }

            // Identical to the Driver case, so an unlisted setting still reads as driver.
            default:
            {
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return isAccessText ? "_Drivers" : "Drivers";
                    }
                    else
                    {
                        return isAccessText ? "_Driver" : "Driver";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return isAccessText ? "_drivers" : "drivers";
                    }
                    else
                    {
                        return isAccessText ? "_driver" : "driver";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the driver display based off of nick name or last name.
    /// </summary>
    public static string DriverNameLastOrNick(Driver driver, Country country = null)
    {
        // A null driver gives Unknown plus the configured driver word, for example Unknown Pilot.
        if (driver == null)
        {
            return $"Unknown {DriverDisplay(true, false)}";
        }

        // The nickname replaces the last name when it has any non-blank text; otherwise the last
        // name is used even if it is blank.
        var shortName = driver.LastName;

        if (!string.IsNullOrWhiteSpace(driver.NickName))
        {
            shortName = driver.NickName;
        }

        string countryAbbreviation = string.Empty;

        if (country != null)
        {
            // The country is wrapped in parentheses here, as in Last (USA), whereas
            // DriverNameDisplay appends the code without them.
            countryAbbreviation = $" ({country.AbbreviationThreeLetter})";
        }

        return $"{shortName}{countryAbbreviation}";
    }

    /// <summary>
    /// Returns the driver display based off of the first last name depending on settings.
    /// </summary>
    public static string DriverNameFirstLast(Driver driver, Country country = null, string registrationNumber = null,
        string frameNumber = null, bool isTQ = false, bool isHS = false)
    {
        // Only NickName, NickNameFirstNameLastName and FirstNameLastNameNickName pass through
        // unchanged. Every other setting, including the last-name-first ones, is rendered as
        // FirstNameLastName. The country, number and marker arguments are forwarded as given.
        switch (ScoringEngineGlobal.NameDisplayOrder)
        {
            case NameDisplayOrder.NickName:
            {
                return DriverNameDisplay(driver, country, registrationNumber, frameNumber, isTQ, isHS, NameDisplayOrder.NickName);
            }
            case NameDisplayOrder.NickNameFirstNameLastName:
            {
                return DriverNameDisplay(driver, country, registrationNumber, frameNumber, isTQ, isHS, NameDisplayOrder.NickNameFirstNameLastName);
            }
            case NameDisplayOrder.FirstNameLastNameNickName:
            {
                return DriverNameDisplay(driver, country, registrationNumber, frameNumber, isTQ, isHS, NameDisplayOrder.FirstNameLastNameNickName);
            }
        }

        return DriverNameDisplay(driver, country, registrationNumber, frameNumber, isTQ, isHS, NameDisplayOrder.FirstNameLastName);
    }

    /// <summary>
    /// Returns the driver display based off of the last name first name depending on settings.
    /// </summary>
    public static string DriverNameLastFirst(Driver driver)
    {
        // Passes through the last-name-led orders and Team; any other setting becomes
        // LastNameFirstName. This path always sends null country and numbers and false flags, so
        // those suffixes never appear.
        switch (ScoringEngineGlobal.NameDisplayOrder)
        {
            case NameDisplayOrder.NickNameLastName:
            {
                return DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.NickNameLastName);
            }
            case NameDisplayOrder.NickNameLastNameFirstName:
            {
                return DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.NickNameLastNameFirstName);
            }
            case NameDisplayOrder.LastNameFirstNameNickName:
            {
                return DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.LastNameFirstNameNickName);
            }
            case NameDisplayOrder.Team:
            {
                return DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.Team);
            }
        }

        return DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.LastNameFirstName);
    }

    /// <summary>
    /// Returns the DriverNameDisplay depending with the driver, country, registrationNumberPrefixColon, and nameDisplayOrder parameters.
    /// </summary>
    public static string DriverNameDisplay(Driver driver, Country country = null, string registrationNumber = null, string frameNumber = null, bool isTQ = false, bool isHS = false, NameDisplayOrder? nameDisplayOrder = null)
    {
        // Builds a prefix, the shown name and the suffixes separately, then joins them at the end.
        // A null driver short-circuits to Unknown plus the configured driver word and ignores
        // every other argument.
        if (driver == null)
        {
            return $"Unknown {DriverDisplay(true, false)}";
        }

        string registrationNumberPrefixColon = string.Empty;

        if (!string.IsNullOrWhiteSpace(registrationNumber))
        {
            // The registration number goes in square brackets before the name, with its own
            // trailing space, and appears only when it has non-blank text.
            registrationNumberPrefixColon = $"[{registrationNumber}] ";
        }

        if (!nameDisplayOrder.HasValue)
        {
            // Without an explicit order the global setting is used. DriverNameFirstLast and
            // DriverNameLastFirst always pass an order that they map from that setting.
            nameDisplayOrder = ScoringEngineGlobal.NameDisplayOrder;
        }

        var callSignOrNickName = string.Empty;

        // callSignOrNickName holds the nickname with a trailing space for orders where it leads,
        // or with a leading space where it trails. It stays empty for the other orders and
        // whenever the nickname is blank.
        switch (nameDisplayOrder.Value)
        {
            case NameDisplayOrder.FirstNameLastName:
            case NameDisplayOrder.LastNameFirstName:
            case NameDisplayOrder.NickNameFirstNameLastName:
            case NameDisplayOrder.NickNameLastNameFirstName:
            {
                if (!string.IsNullOrWhiteSpace(driver.NickName))
                {
                    callSignOrNickName = $"{driver.NickName} ";
                }
                break;
            }
            case NameDisplayOrder.FirstNameLastNameNickName:
            case NameDisplayOrder.LastNameFirstNameNickName:
            {
                if (!string.IsNullOrWhiteSpace(driver.NickName))
                {
                    callSignOrNickName = $" {driver.NickName}";
                }
                break;
            }
        }
        
        var displayNameFirstNameLastName = string.Empty;
        // Last-name-led orders use Last, First with a comma. All others, including Team and
        // NickName, use First Last.
        switch (nameDisplayOrder.Value)
        {
            case NameDisplayOrder.LastNameFirstName:
            case NameDisplayOrder.NickNameLastName:
            case NameDisplayOrder.NickNameLastNameFirstName:
            case NameDisplayOrder.LastNameFirstNameNickName:
            {
                displayNameFirstNameLastName = $"{driver.LastName}, {driver.FirstName}"; break;
            }
            default:
            {
                displayNameFirstNameLastName = $"{driver.FirstName} {driver.LastName}"; 
                break;
            }
        }

        // For the two plain orders, a non-blank nickname clears the composed name.
        if (!string.IsNullOrWhiteSpace(callSignOrNickName))
        {
            switch (nameDisplayOrder.Value)
            {
                case NameDisplayOrder.FirstNameLastName:
                case NameDisplayOrder.LastNameFirstName:
                {
                    displayNameFirstNameLastName = string.Empty;
                    break;
                }
            }
        }

        var mainDisplayValue = string.Empty;

        // Picks the shown name. For first name F, last name L and nickname N: FirstNameLastName
        // and LastNameFirstName show just N, or F L and L, F without a nickname. NickName shows F
        // L, and NickNameLastName shows L, F. NickNameFirstNameLastName shows N F L, and
        // LastNameFirstNameNickName shows L, F N.
        switch (nameDisplayOrder.Value)
        {
            case NameDisplayOrder.FirstNameLastName:
            {
                if (!string.IsNullOrWhiteSpace(driver.NickName))
                {
                    mainDisplayValue = driver.NickName;
                }
                else
                {
                    mainDisplayValue = $"{driver.FirstName} {driver.LastName}";
                }
                break;
            }
            case NameDisplayOrder.LastNameFirstName:
            {
                if (!string.IsNullOrWhiteSpace(driver.NickName))
                {
                    mainDisplayValue = driver.NickName;
                }
                else
                {
                    mainDisplayValue = $"{driver.LastName}, {driver.FirstName}";
                }
                break;
            }
            case NameDisplayOrder.NickName:
            {
                mainDisplayValue = $"{driver.FirstName} {driver.LastName}"; break;
            }
            case NameDisplayOrder.NickNameLastName:
            {
                mainDisplayValue = $"{driver.LastName}, {driver.FirstName}"; break;
            }
            case NameDisplayOrder.NickNameFirstNameLastName:
            {
                mainDisplayValue = $"{driver.NickName} {driver.FirstName} {driver.LastName}"; break;
            }
            case NameDisplayOrder.NickNameLastNameFirstName:
            {
                mainDisplayValue = $"{driver.NickName} {driver.LastName}, {driver.FirstName}"; break;
            }
            case NameDisplayOrder.FirstNameLastNameNickName:
            {
                mainDisplayValue = $"{driver.FirstName} {driver.LastName} {driver.NickName}"; break;
            }
            case NameDisplayOrder.LastNameFirstNameNickName:
            {
                mainDisplayValue = $"{driver.LastName}, {driver.FirstName} {driver.NickName}"; break;
            }
            // Team uses the team name when it is non-empty. Otherwise it falls back to the
            // composed values, which for this order come out as F L with no nickname part.
            case NameDisplayOrder.Team:
            {
                if (!string.IsNullOrEmpty(driver.TeamName))
                {
                    mainDisplayValue = driver.TeamName; 
                }
                else
                {
                    mainDisplayValue = $"{displayNameFirstNameLastName}{callSignOrNickName}";
                }
                break;
            }
        }

        var countryAbbreviation = string.Empty;

        if (country != null)
        {
            // The country is appended as its three-letter code after a single space, with no
            // brackets.
            countryAbbreviation = $" {country.AbbreviationThreeLetter}";
        }

        var timeQualifierString = string.Empty;
        
        if (isTQ)
        {
            timeQualifierString = " [TQ]";
        }

        var handShakeString = string.Empty;
        
        if (isHS)
        {
            handShakeString = " [HS]";
        }

        var frameNumberString = string.Empty;
        
        if (!string.IsNullOrWhiteSpace(frameNumber))
        {
            frameNumberString = $" [{frameNumber}]";
        }

        // The parts are joined in a fixed order: registration, name, country, [TQ], [HS], frame
        // number. For example, a FirstNameLastName driver with nickname N, registration 123,
        // country USA, the TQ flag and frame 7 gives [123] N USA [TQ] [7].
        return $"{registrationNumberPrefixColon}{mainDisplayValue}{countryAbbreviation}{timeQualifierString}{handShakeString}{frameNumberString}";
    }

    /// <summary>
    /// Returns the display strings for the result difference columns, that is for example result with laps behind or time behind.
    /// </summary>
    public static string ResultDifferenceDisplay(long? lapsBehind, decimal? timeBehind)
    {
        // A positive lap gap is shown as L followed by the count, for example L2. Otherwise the
        // time gap goes through ToSecondsString with 3 places, and a null time yields an empty
        // string.
        if ((lapsBehind != null) && (lapsBehind > 0))
        {
            return $"L{lapsBehind.Value}";
        }
        else
        {
            return ToSecondsString(timeBehind, 3);
        }
    }

    /// <summary>
    /// Returns the display strings for the time result which is time with appended DQ, DNS, FS, and DNF.
    /// </summary>
    public static string? TimeResult(bool isDisqualified, decimal? time, bool isDidNotStart, bool isFalseStart, bool isDidNotFinish)
    {
        // Disqualification overrides everything, even a null time. Otherwise a missing time yields
        // null, not an empty string.
        if (isDisqualified)
        {
            return "DQ";
        }
        else
        {
            if (time == null)
            {
                return null;
            }

            var addSpace = string.Empty;
            var showDns = string.Empty;
            var showFs = string.Empty;
            var showDnf = string.Empty;

            // The separating space is added only for DNS or DNF, so a false start alone gives
            // 12.345(FS) while a non-start gives 12.345 (DNS).
            if (isDidNotStart || isDidNotFinish)
            {
                addSpace = " ";
            }

            if (isDidNotStart)
            {
                showDns = "(DNS)";
            }

            if (isFalseStart)
            {
                showFs = "(FS)";
            }

            // DNF is suppressed when DNS is set, so the two never appear together. FS can appear
            // with either, as in 12.345 (DNS)(FS).
            if (!isDidNotStart && isDidNotFinish)
            {
                showDnf = "(DNF)";
            }

            // The time is formatted with three places, rounded up by ToSecondsString.
            return $"{ToSecondsString(time, 3)}{addSpace}{showDns}{showFs}{showDnf}";
        }
    }

    /// <summary>
    /// Returns the display strings for the race result which is laps/time result with appended DQ/DNS/FS/DNF and round or order number text.
    /// </summary>
    public static string? RaceResult(bool isDisqualified, long laps, decimal time, bool isDidNotStart, bool isFalseStart, bool isDidNotFinish, string roundTypeOrRaceOrderNumber = null, bool addSingleParenthesisOnRoundOrderNumber = true)
    {
        // Converts laps with long.ToString and the time with the decimal ToSecondsString defaults,
        // then delegates. A time of decimal.MaxValue formats as empty, so the string overload
        // returns null for it.
        return RaceResult(isDisqualified, laps.ToString(), ToSecondsString(time), isDidNotStart, isFalseStart, isDidNotFinish, roundTypeOrRaceOrderNumber, addSingleParenthesisOnRoundOrderNumber);
    }
    
    /// <summary>
    /// Returns the display strings for the race result which is laps/time result with appended DQ/DNS/FS/DNF and round or order number text.
    /// </summary>
    public static string? RaceResult(bool isDisqualified, string laps, string time, bool isDidNotStart, bool isFalseStart, bool isDidNotFinish, string? roundTypeOrRaceOrderNumber = null, bool addSingleParenthesisOnRoundOrderNumber = true)
    {
        // Blank laps or time give null before the disqualification check, so a DQ without a result
        // also yields null.
        if (string.IsNullOrWhiteSpace(laps) || string.IsNullOrWhiteSpace(time))
        {
            return null;
        }

        if (isDisqualified)
        {
            return "DQ";
        }
        else
        {
            var addSpace = string.Empty;
            var showDns = string.Empty;
            var showFs = string.Empty;
            var showDnf = string.Empty;

            // Any of the three markers adds the space here, so a false start alone gives
            // 12/5:03.123 (FS).
            if (isDidNotStart || isFalseStart || isDidNotFinish)
            {
                addSpace = " ";
            }

            if (isDidNotStart)
            {
                showDns = "(DNS)";
            }

            if (isFalseStart)
            {
                showFs = "(FS)";
            }

            if (!isDidNotStart && isDidNotFinish)
            {
                showDnf = "(DNF)";
            }

            // Round or order text is appended after a space, in parentheses by default. That gives
            // 12/5:03.123 (DNF) (A1), or 12/5:03.123 (DNF) A1 when
            // addSingleParenthesisOnRoundOrderNumber is false.
            if (string.IsNullOrWhiteSpace(roundTypeOrRaceOrderNumber))
            {
                return $"{laps}/{time}{addSpace}{showDns}{showFs}{showDnf}";
            }
            else if (addSingleParenthesisOnRoundOrderNumber)
            {
                return $"{laps}/{time}{addSpace}{showDns}{showFs}{showDnf} ({roundTypeOrRaceOrderNumber})";
            }
            else
            {
                return $"{laps}/{time}{addSpace}{showDns}{showFs}{showDnf} {roundTypeOrRaceOrderNumber}";
            }
        }
    }

    /// <summary>
    /// Returns the display string of a pace, laps/time. With paceOnly the pace is shown as it stands, without the DQ check.
    /// </summary>
    public static string? RaceResult(bool isDisqualified, long laps, decimal time, bool paceOnly = false)
    {
        // paceOnly forces the disqualified flag off, and this path never passes DNS, FS or DNF.
        // The result is laps/time, DQ, or null when the time formats as empty.
        return RaceResult(!paceOnly && isDisqualified, laps, time, false, false, false);
    }

    /// <summary>
    /// Returns the display string of a run over a track length: DNP/DQ/DNS, else the result with (DNF), followed by the track
    /// length reached when the run did not finish or when the full track length is asked for, for example "5.123 (660)".
    /// </summary>
    public static string? RaceResult(string trackLengthString, string resultString, bool isDidNotParticipate, bool isDidNotFinish, bool isDisqualified, bool isDidNotStart, string? disqualifiedReason, bool isInlcudeFullTrackLength = false)
    {
        // Status checks run in a fixed priority: DNP first, then DQ with an optional reason such
        // as DQ (jump start), then DNS. Only after those is a blank result string treated as no
        // result.
        if (isDidNotParticipate)
        {
            return "DNP";
        }

        if (isDisqualified)
        {
            return string.IsNullOrWhiteSpace(disqualifiedReason) ? "DQ" : $"DQ ({disqualifiedReason})";
        }

        if (isDidNotStart)
        {
            return "DNS";
        }

        if (string.IsNullOrWhiteSpace(resultString))
        {
            return null;
        }

        // The track length is added only when it is non-blank and either the run did not finish or
        // the full length is requested. An unfinished run gives 5.123 (DNF) (660), and a finished
        // one gives just 5.123 by default.
        var result = isDidNotFinish ? $"{resultString} (DNF)" : resultString;
        if (string.IsNullOrWhiteSpace(trackLengthString) || (!isDidNotFinish && !isInlcudeFullTrackLength))
        {
            return result;
        }

        return $"{result} ({trackLengthString})";
    }

    /// <summary>
    /// Returns the race number list of round race number 1 and 2.
    /// </summary>
    public static string RoundRaceNumberList(long? roundTypeOrRaceOrderNumber1, long? roundTypeOrRaceOrderNumber2)
    {
        // A null first number hides both numbers, whatever the second holds. Otherwise the numbers
        // are joined with a comma and no space, for example 3,5, or the first is shown alone.
        if (roundTypeOrRaceOrderNumber1 == null)
        {
            return string.Empty;
        }
        else if ((roundTypeOrRaceOrderNumber1 != null) && (roundTypeOrRaceOrderNumber2 == null))
        {
            return roundTypeOrRaceOrderNumber1.Value.ToString();
        }
        else
        {
            return $"{roundTypeOrRaceOrderNumber1},{roundTypeOrRaceOrderNumber2}";
        }
    }

    /// <summary>
    /// Returns the display string of round type order number based on the input numbers.
    /// </summary>
    public static string RoundTypeOrderNumberListing(long? roundTypeOrderNumber1, long? roundTypeOrderNumber2 = null)
    {
        // Like RoundRaceNumberList but wrapped in parentheses, giving (3) or (3,5). Both null
        // gives an empty string.
        if ((roundTypeOrderNumber1 == null) && (roundTypeOrderNumber2 == null))
        {
            return string.Empty;
        }
        else if ((roundTypeOrderNumber1 != null) && (roundTypeOrderNumber2 == null))
        {
            return $"({roundTypeOrderNumber1.ToString()})";
        }
        else
        {
            return $"({roundTypeOrderNumber1.ToString()},{roundTypeOrderNumber2.ToString()})";
        }
    }

    /// <summary>
    /// Returns the AdjustmentType display.
    /// </summary>
    public static string AdjustmentTypeDisplay(AdjustmentType adjustmentType, long longNumber, decimal? decimalNumber)
    {
        // Plus reads as Subtract when either number is negative, so longNumber 0 with
        // decimalNumber -1.5 reads Subtract. A null decimalNumber is ignored in that test. Types
        // other than Plus and Override show a question mark.
        switch (adjustmentType)
        {
            case AdjustmentType.Plus:
            {
                if ((longNumber < 0) || ((decimalNumber != null) && (decimalNumber < 0)))
                {
                    return "Subtract";
                }
                else
                {
                    return "Add";
                }
            }
            case AdjustmentType.Override:
            {
                return "Override";
            }
        }

        return "?";
    }

        /// <summary>
    /// Returns the AdjustmentFieldType display.
    /// </summary>
    public static string AdjustmentFieldTypeDisplay(AdjustmentFieldType adjustmentFieldType)
    {
        // Spelled-out field names for adjustment lists. Field types without a case give a question
        // mark rather than an empty string.
        switch (adjustmentFieldType)
        {
            case AdjustmentFieldType.Result:
            {
                return "Result";
            }
            case AdjustmentFieldType.SectorResult:
            {
                return "Sector Result";
            }
            case AdjustmentFieldType.SplitResult:
            {
                return "Split Result";
            }
            case AdjustmentFieldType.FastestLap:
            {
                return "Fastest Lap";
            }
            case AdjustmentFieldType.SecondFastestLap:
            {
                return "Second Fastest Lap";
            }
            case AdjustmentFieldType.ThirdFastestLap:
            {
                return "Third Fastest Lap";
            }
            case AdjustmentFieldType.Top2Consecutive:
            {
                return "Top 2 Consecutive";
            }
            case AdjustmentFieldType.Top3Consecutive:
            {
                return "Top 3 Consecutive";
            }
            case AdjustmentFieldType.Top5Average:
            {
                return "Top 5 Average";
            }
            case AdjustmentFieldType.PositionOverall:
            {
                return "Position Overall";
            }
            case AdjustmentFieldType.PositionInClass:
            {
                return "Position In Class";
            }
            case AdjustmentFieldType.Points:
            {
                return "Points";
            }
            case AdjustmentFieldType.DialIn:
            {
                return "Dial-In Time";
            }
            case AdjustmentFieldType.Reaction:
            {
                return "Reaction Time";
            }
            case AdjustmentFieldType.SixtyFt:
            {
                return "60 Foot Time";
            }
            case AdjustmentFieldType.MidElapsedTime:
            {
                return "Mid Elapsed Time";
            }
            case AdjustmentFieldType.ElapsedTime:
            {
                return "Elapsed Time";
            }
            case AdjustmentFieldType.ChargedYellow:
            {
                return "Charged Yellow";
            }
            case AdjustmentFieldType.FastestLapPenalty:
            {
                return "Fastest Lap Penalty";
            }
        }

        return "?";
    }

    /// <summary>
    /// Returns the AdjustmentFieldType display.
    /// </summary>
    public static string AdjustmentFieldTypeLongNumberDisplay(AdjustmentFieldType adjustmentFieldType)
    {
        // Unit label for the whole-number part of an adjustment. Only the three result fields have
        // one, reading Lap(s), Sector(s) or Split(s); every other field gives an empty string.
        switch (adjustmentFieldType)
        {
            case AdjustmentFieldType.Result:
            {
                return "Lap(s)";
            }
            case AdjustmentFieldType.SectorResult:
            {
                return "Sector(s)";
            }
            case AdjustmentFieldType.SplitResult:
            {
                return "Split(s)";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the AdjustmentNumberDisplay display.
    /// </summary>
    public static string AdjustmentNumberDisplay(AdjustmentFieldType adjustmentFieldType, long longNumber, decimal? decimalNumber)
    {
        // Formats the adjusted value by field type. Time-like fields use ToSecondsString with 3
        // places, count-like fields print longNumber as is, and fields without a case give an
        // empty string.
        switch (adjustmentFieldType)
        {
            case AdjustmentFieldType.Result:
            {
                // For result-style fields, a null decimal means there is nothing to show. With no
                // laps the value is a time, so 12.5 gives 12.500. With laps it becomes laps/time,
                // so 12 and 300.5 give 12/5:00.500.
                if (decimalNumber == null)
                {
                    return string.Empty;
                }

                if (longNumber == 0)
                {
                    return $"{ToSecondsString(decimalNumber.Value, 3)}";
                }
                else
                {
                    return $"{RaceResult(false, longNumber, decimalNumber.Value, false, false, false)}";
                }
            }
            case AdjustmentFieldType.SectorResult:
            case AdjustmentFieldType.SplitResult:
            {
                if (decimalNumber == null)
                {
                    return string.Empty;
                }

                if (longNumber == 0)
                {
                    return $"{ToSecondsString(decimalNumber.Value, 3)}";
                }
                else
                {
                    return $"{RaceResult(false, longNumber, decimalNumber.Value, false, false, false)}";
                }
            }
            case AdjustmentFieldType.AverageLap:
            case AdjustmentFieldType.FastestLap:
            case AdjustmentFieldType.SecondFastestLap:
            case AdjustmentFieldType.ThirdFastestLap:
            case AdjustmentFieldType.Top2Consecutive:
            case AdjustmentFieldType.Top3Consecutive:
            case AdjustmentFieldType.Top5Average:
            {
                // These cases require decimalNumber: they read its Value directly, and Value on a
                // null nullable throws InvalidOperationException.
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.PositionOverall:
            {
                return longNumber.ToString();
            }
            case AdjustmentFieldType.PositionInClass:
            {
                return longNumber.ToString();
            }
            case AdjustmentFieldType.Points:
            {
                // Points go through the same seconds formatting as times, so 45 points show as
                // 45.000.
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.DialIn:
            {
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.Reaction:
            {
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.SixtyFt:
            {
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.MidElapsedTime:
            {
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.ElapsedTime:
            {
                return $"{ToSecondsString(decimalNumber.Value, 3)}";
            }
            case AdjustmentFieldType.ChargedYellow:
            {
                return longNumber.ToString();
            }
            case AdjustmentFieldType.FastestLapPenalty:
            {
                return longNumber.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the smart string capitalization display used in this or in for display file details.
    /// </summary>
    public static string? ApplySmartCapitalization(this string? input)
    {
        // Works as an extension method on nullable strings. Null stays null and an empty string
        // stays empty, before any splitting.
        string output = string.Empty;
        string word = string.Empty;

        if (input == null)
        {
            return null;
        }

        if (input == string.Empty)
        {
            return string.Empty;
        }

        // Splits on single spaces only. A run of spaces gives empty words, which are skipped but
        // still add their separating space, so the original spacing is kept: a  b becomes A  B.
        string[] words = input.Split(' ');

        for (int i = 0; i < words.Count(); i++)
        {
            if (i != 0)
            {
                output += " ";
            }

            if (words[i] != string.Empty)
            {
                // Each word gets an upper-case first character and a lower-case rest before the
                // special rules run, so the rules below see title case: MCBRIDE is first turned
                // into Mcbride. Both case changes use the current culture.
                word = words[i].Substring(0, 1).ToUpper() + words[i].Substring(1, words[i].Length - 1).ToLower();

                // Restores fixed mixed-case spellings of two specific words, whether or not the
                // word was capitalized.
                word = word.Replace("calnomex", "CalnoMex");
                word = word.Replace("Calnomex", "CalnoMex");

                word = word.Replace("torterex", "TorteRex");
                word = word.Replace("Torterex", "TorteRex");

                // Mac and Mc prefixes get their next letter capitalized when the word is long
                // enough: Macdonald becomes MacDonald and Mcbride becomes McBride. The length
                // checks leave shorter words such as Mack alone.
                if (word.StartsWith("Mac") && (word.Length >= 5))
                {
                    word = word.Substring(0, 3) + word.Substring(3, 1).ToUpper() + word.Substring(4, word.Length - 4);
                }

                if (word.StartsWith("Mc") && (word.Length >= 4))
                {
                    word = word.Substring(0, 2) + word.Substring(2, 1).ToUpper() + word.Substring(3, word.Length - 3);
                }

                // Words that start with Ob or Od and are at least three characters long get both
                // prefix letters capitalized, so Obrien becomes OBrien.
                if (word.StartsWith("Ob") && (word.Length >= 3))
                {
                    word = word.Substring(0, 2).ToUpper() + word.Substring(2, word.Length - 2);
                }

                if (word.StartsWith("Od") && (word.Length >= 3))
                {
                    word = word.Substring(0, 2).ToUpper() + word.Substring(2, word.Length - 2);
                }

                // Any run of f, p and v letters in that order, in any case, collapses to FPV: both
                // Fpv and Ffppv become FPV. The Regex objects are built anew for each word.
                Regex fpvRegex = new Regex("([fF])+([pP])+([vV])");
                word = fpvRegex.Replace(word, "FPV");

                // Capitalizes the letter right after one or more dashes, so Smith-jones becomes
                // Smith-Jones. The match indexes refer to the unchanged word, so the edits go into
                // a separate char array and the word is rebuilt afterwards.
                Regex dashRegex = new Regex("[-]+([a-z])");
                var dashMatches = dashRegex.Matches(word);
                char[] tmpDash = word.ToCharArray();

                foreach (Match match in dashMatches)
                    tmpDash[match.Groups[1].Index] = char.ToUpper(tmpDash[match.Groups[1].Index]);

                word = new string(tmpDash);

                // Uses the same technique for a letter after an opening parenthesis, so (pro)
                // becomes (Pro). Title casing only changed the parenthesis itself, so this step is
                // what capitalizes a bracketed word.
                Regex parenthesisRegex = new Regex("[(]+([a-z])");
                var parenthesisMatches = parenthesisRegex.Matches(word);
                char[] tmpParenthesis = word.ToCharArray();

                foreach (Match match in parenthesisMatches)
                    tmpParenthesis[match.Groups[1].Index] = char.ToUpper(tmpParenthesis[match.Groups[1].Index]);

                word = new string(tmpParenthesis);

                output += word;
            }
        }

        return output;
    }

    /// <summary>
    /// Returns the TransponderTypeDisplay.
    /// </summary>
    public static string TransponderTypeToTransponderTypeDisplay(TransponderType transponderType)
    {
        // Only Standard and GPS have labels; any other value shows Unknown.
        switch (transponderType)
        {
            case TransponderType.Standard:
                return "Standard";
            case TransponderType.GPS:
                return "GPS";
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// Returns the DriverTransponderDisplay based on if carInTransponder or transponder has value.
    /// </summary>
    public static string DriverTransponderOrVideoFrequencyDisplay(long? transponderNumber, long? carID, long? videoFrequency)
    {
        // The transponder number wins when present, even if a video frequency is also given.
        // Otherwise the frequency is printed, for example 5800.
        if (transponderNumber.HasValue)
        {
            return DriverTransponderDisplay(transponderNumber, carID);
        }
        else if (videoFrequency.HasValue)
        {
            return videoFrequency.Value.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the DriverTransponderDisplay for two values nullable longs transponder and carInTransponder.
    /// </summary>
    public static string DriverTransponderDisplay(long? transponderNumber, long? carID)
    {
        // A car ID that is null or 0 counts as absent, and only the transponder shows. Otherwise
        // both are joined with a slash, for example 1234567/2.
        if (!transponderNumber.HasValue)
        {
            return string.Empty;
        }

        if (transponderNumber.HasValue && !carID.HasValue)
        {
            return transponderNumber.ToString();
        }

        if (transponderNumber.HasValue && (carID == 0))
        {
            return transponderNumber.ToString();
        }

        return $"{transponderNumber}/{carID}";
    }

    /// <summary>
    /// Returns the TransponderRentalDisplay.
    /// </summary>
    public static string TransponderRentalDisplay(TransponderRentalColor? transponderRentalColor, long? transponderRentalNumber)
    {
        // The number drives the display. Without a number nothing shows, even if a colour is set;
        // with both it reads, for example, Red 12.
        if (transponderRentalNumber.HasValue)
        {
            return TransponderRentalColorDisplay(transponderRentalColor) + " " + transponderRentalNumber.ToString();
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Returns the TransponderRentalColorDisplay.
    /// </summary>
    public static string TransponderRentalColorDisplay(TransponderRentalColor? color)
    {
        // Null and unmapped colours give an empty string.
        if (color.HasValue)
        {
            switch (color)
            {
                case TransponderRentalColor.Red:
                    return "Red";
                case TransponderRentalColor.Black:
                    return "Black";
                case TransponderRentalColor.Blue:
                    return "Blue";
                case TransponderRentalColor.Green:
                    return "Green";
                case TransponderRentalColor.Yellow:
                    return "Yellow";
                case TransponderRentalColor.Purple:
                    return "Purple";
                case TransponderRentalColor.Orange:
                    return "Orange";
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the event FPV frequecy band channel display string based on variables.
    /// </summary>
    public static string EventFPVFrequencyBandChannelDisplay(EventFPVFrequency eventFPVFrequency)
    {
        // Falls back to the raw frequency when there is no band name or no channel, so a frequency
        // without band data still shows, for example 5800. Otherwise band and channel are joined
        // without a space, for example R1.
        if (eventFPVFrequency == null)
        {
            return string.Empty;
        }

        if (string.IsNullOrWhiteSpace(eventFPVFrequency.Band))
        {
            return eventFPVFrequency.Frequency.ToString();
        }

        if (eventFPVFrequency.Channel == null)
        {
            return eventFPVFrequency.Frequency.ToString();
        }
        
        return $"{eventFPVFrequency.Band}{eventFPVFrequency.Channel}";
    }
    
    /// <summary>
    /// Returns the event FPV frequecy band channel display string based on variables.
    /// </summary>
    public static string EventFPVFrequencyFullDisplay(EventFPVFrequency eventFPVFrequency)
    {
        // Uses the same fallbacks as EventFPVFrequencyBandChannelDisplay, but the band and channel
        // are followed by the frequency, for example R1 5800.
        if (eventFPVFrequency == null)
        {
            return string.Empty;
        }

        if (string.IsNullOrWhiteSpace(eventFPVFrequency.Band))
        {
            return eventFPVFrequency.Frequency.ToString();
        }

        if (eventFPVFrequency.Channel == null)
        {
            return eventFPVFrequency.Frequency.ToString();
        }
        
        return $"{eventFPVFrequency.Band}{eventFPVFrequency.Channel} {eventFPVFrequency.Frequency}";
    }
    
    /// <summary>
    /// Returns the FlagType display.
    /// </summary>
    public static string FlagTypeDisplay(FlagType flagType)
    {
        // Each flag state gets a label. None has its own No Flag text, and unmapped values show
        // Unknown.
        switch (flagType)
        {
            case FlagType.None:
                return "No Flag";
            case FlagType.Purple:
                return "Purple Flag";
            case FlagType.Green:
                return "Green Flag";
            case FlagType.Yellow:
                return "Yellow Flag";
            case FlagType.Red:
                return "Red Flag";
            case FlagType.White:
                return "White Flag";
            case FlagType.Checkered:
                return "Checkered Flag";
            default:
                return "Unknown";
        }
    }
    
    /// <summary>
    /// Returns the FlagType color.
    /// </summary>
    public static string FlagTypeColor(FlagType flagType)
    {
        // Returns colour names rather than labels: green maps to LightGreen and checkered to Gray.
        // None has no case and, like unmapped values, gives Unknown.
        switch (flagType)
        {
            case FlagType.Purple:
                return "Purple";
            case FlagType.Green:
                return "LightGreen";
            case FlagType.Yellow:
                return "Yellow";
            case FlagType.Red:
                return "Red";
            case FlagType.White:
                return "White";
            case FlagType.Checkered:
                return "Gray";
            default:
                return "Unknown";
        }
    }
    
    /// <summary>
    /// Returns the EventTimeTableItemType display.
    /// </summary>
    public static string EventTimeTableItemTypeDisplay(EventTimeTableItemType eventTimeTableItemType)
    {
        // The meeting label uses the configured driver word in possessive form, for example
        // Pilot's Meeting. Unmapped items show N/A.
        switch (eventTimeTableItemType)
        {
            case EventTimeTableItemType.Race:
                return "Race";
            case EventTimeTableItemType.RaceWarmUp:
                return "Race Warm-Up";
            case EventTimeTableItemType.Delay:
                return "Delay";
            case EventTimeTableItemType.MealBreak:
                return "Meal Break";
            case EventTimeTableItemType.DriverMeeting:
                return $"{DriverDisplay(true, false)}'s Meeting";
            case EventTimeTableItemType.TrophyPresentation:
                return "Trophy Presentation";
            case EventTimeTableItemType.CountdownToStart:
                return "Countdown to Start";
            case EventTimeTableItemType.Practice:
                return "Practice";
            case EventTimeTableItemType.ReSeeding:
                return "Re-Seeding";
            case EventTimeTableItemType.DriverIntroduction:
                return "Driver Introductions";
            default:
                return "N/A";
        }
    }

    /// <summary>
    /// Returns the display lineup title based off of the passed in round object.
    /// </summary>
    public static string LineupTitle(SoftwareEdition softwareEdition, Round round)
    {
        // Practice, qualifying and seeding titles carry the round's TypeOrderNumber; with a
        // qualifying round name of qualifier, round 2 reads Qualifier Round 2 Lineup. Super pole
        // and last chance titles have no number. The MX edition names its main Main Event, while
        // other editions use the configured main round name. Any other round type gives an empty
        // string.
        switch (round.Type)
        {
            case RoundType.Practice:
            case RoundType.Qualifying:
            case RoundType.Seeding:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Round {round.TypeOrderNumber} Lineup";
            }
            case RoundType.SuperPole:
            case RoundType.LastChanceQualifier:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Lineup";
            }
            case RoundType.Main:
            {
                if (softwareEdition == SoftwareEdition.MX)
                {
                    return $"Main Event Lineup";
                }
                else
                {
                    return $"{RoundTypeLineupDisplay(round.Type)} Lineup";
                }
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the display staging title based off of the passed in round object.
    /// </summary>
    public static string StagingTitle(SoftwareEdition softwareEdition, Round round)
    {
        // Applies the same round-type rules as LineupTitle, with Staging in place of Lineup.
        switch (round.Type)
        {
            case RoundType.Practice:
            case RoundType.Qualifying:
            case RoundType.Seeding:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Round {round.TypeOrderNumber} Staging";
            }
            case RoundType.SuperPole:
            case RoundType.LastChanceQualifier:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Staging";
            }
            case RoundType.Main:
            {
                if (softwareEdition == SoftwareEdition.MX)
                {
                    return $"Main Event Staging";
                }
                else
                {
                    return $"{RoundTypeLineupDisplay(round.Type)} Staging";
                }
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the display race result title based off of the passed in round object.
    /// </summary>
    public static string RaceResultTitle(SoftwareEdition softwareEdition, Round round)
    {
        // No round number is shown for any round type, and the closing word is the singular
        // Result. MX mains read Main Event Result.
        switch (round.Type)
        {
            case RoundType.Practice:
            case RoundType.Qualifying:
            case RoundType.SuperPole:
            case RoundType.LastChanceQualifier:
            case RoundType.Seeding:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Result";
            }
            case RoundType.Main:
            {
                if (softwareEdition == SoftwareEdition.MX)
                {
                    return $"Main Event Result";
                }
                else
                {
                    return $"{RoundTypeLineupDisplay(round.Type)} Result";
                }
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the display round result based off of the passed in round object.
    /// </summary>
    public static string RoundResultTitle(SoftwareEdition softwareEdition, Round round)
    {
        // Applies the same rules as LineupTitle, ending in Results.
        switch (round.Type)
        {
            case RoundType.Practice:
            case RoundType.Qualifying:
            case RoundType.Seeding:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Round {round.TypeOrderNumber} Results";
            }
            case RoundType.SuperPole:
            case RoundType.LastChanceQualifier:
            {
                return $"{RoundTypeLineupDisplay(round.Type)} Results";
            }
            case RoundType.Main:
            {
                if (softwareEdition == SoftwareEdition.MX)
                {
                    return $"Main Event Results";
                }
                else
                {
                    return $"{RoundTypeLineupDisplay(round.Type)} Results";
                }
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the race class display of the passed parameters .
    /// </summary>
    public static string RaceClassDisplay(Round round, RaceClass raceClass, Race race)
    {
        // The race's own name takes priority over the class name. Race information is added in
        // parentheses when it has non-blank text, for example Buggy (Heat 3/8).
        var raceInformationDisplay = RaceInformationDisplay(race);

        if (!string.IsNullOrWhiteSpace(raceInformationDisplay))
        {
            raceInformationDisplay = $" ({raceInformationDisplay})";
        }

        return $"{(race.Name ?? raceClass.Name)}{raceInformationDisplay}";
    }

    /// <summary>
    /// Returns the SortingType display.
    /// </summary>
    public static string SortingTypeDisplay(SortingType sortingType)
    {
        // Labels for the sort orders of result lists. Unmapped values give an empty string.
        switch (sortingType)
        {
            case SortingType.Result:
                return "Result";
            case SortingType.Top3Consecutive:
                return "Top 3 Consecutive";
            case SortingType.FastestLap:
                return "Fastest Lap";
            case SortingType.CarNumber:
                return "Car Number";
            case SortingType.Top2Consecutive:
                return "Top 2 Consecutive";
            case SortingType.OrderNumber:
                return "Order Number";
            case SortingType.Top5Average:
                return "Top 5 Average";
            case SortingType.DragRaceResult:
                return "Drag Race Result";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the TopRaceEntryTimesSortType display.
    /// </summary>
    public static string TopRaceEntryTimesSortTypeDisplay(TopRaceEntryTimesSortType topRaceEntryTimesSortType)
    {
        // Uses the reporting enum brought in by the alias at the top of the file. LapAndTime shows
        // as Laps/Time, and unmapped values give an empty string.
        switch (topRaceEntryTimesSortType)
        {
            case TopRaceEntryTimesSortType.FastestLap:
                return "Fastest Lap";
            case TopRaceEntryTimesSortType.SecondFastestLap:
                return "2nd Fastest Lap";
            case TopRaceEntryTimesSortType.ThirdFastestLap:
                return "3rd Fastest Lap";
            case TopRaceEntryTimesSortType.Top2Consecutive:
                return "Top 2 Consecutive";
            case TopRaceEntryTimesSortType.Top3Consecutive:
                return "Top 3 Consecutive";
            case TopRaceEntryTimesSortType.LapAndTime:
                return "Laps/Time";
            case TopRaceEntryTimesSortType.HoleShot:
                return "Hole Shot";
            case TopRaceEntryTimesSortType.AverageLap:
                return "Average Lap";
            case TopRaceEntryTimesSortType.Top5Average:
                return "Top 5 Average";
            case TopRaceEntryTimesSortType.ReactionTime:
                return "Reaction Time";
            case TopRaceEntryTimesSortType.SixtyFootTime:
                return "60 Foot Time";
            case TopRaceEntryTimesSortType.MidElapsedTime:
                return "Mid Elapsed Time";
            case TopRaceEntryTimesSortType.ElapsedTime:
                return "Elapsed Time";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the TopSplitTimesSortType display.
    /// </summary>
    public static string TopSplitTimesSortTypeDisplay(TopSplitTimesSortType topSplitTimesSortType)
    {
        // Split is labelled Segment, not Split. Unmapped values give an empty string.
        switch (topSplitTimesSortType)
        {
            case TopSplitTimesSortType.Sector:
                return "Sector";
            case TopSplitTimesSortType.Split:
                return "Segment";
            case TopSplitTimesSortType.SpeedTrap:
                return "Speed Trap";
            case TopSplitTimesSortType.PitStopTime:
                return "Pit Stop Time";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the round race display of the passed parameters.
    /// </summary>
    public static string RoundRaceDisplay(Round round, Race race, RaceClass raceClass)
    {
        // Joins the round code, race number, name and race information with single spaces, for
        // example Q2 R5 Buggy Heat 3/8 when the qualifying abbreviation is q. The race information
        // is not put in parentheses here.
        return $"{RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber)} R{race.OrderNumber.ToString()} {(race.Name ?? raceClass.Name)} {RaceInformationDisplay(race)}";
    }

    /// <summary>
    /// Returns the RoundType display.
    /// </summary>
    public static string RoundTypeDisplay(RoundType? roundType)
    {
        // Round names come from the global settings and are title-cased. Null or unmapped types
        // give Unknown, whereas RoundTypeLineupDisplay gives an empty string.
        if (roundType.HasValue)
        {
            switch (roundType.Value)
            {
                case RoundType.Practice:
                    return ApplySmartCapitalization(ScoringEngineGlobal.PracticeRoundName);
                case RoundType.Seeding:
                    return ApplySmartCapitalization(ScoringEngineGlobal.SeedingRoundName);
                case RoundType.Qualifying:
                    return ApplySmartCapitalization(ScoringEngineGlobal.QualifyingRoundName);
                case RoundType.SuperPole:
                    return ApplySmartCapitalization(ScoringEngineGlobal.SuperPoleRoundName);
                case RoundType.LastChanceQualifier:
                    return ApplySmartCapitalization(ScoringEngineGlobal.LastChanceQualifierRoundName);
                case RoundType.Main:
                    return ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName);
            }
        }

        return "Unknown";
    }

    /// <summary>
    /// Returns the RoundTypeLineup display.
    /// </summary>
    public static string RoundTypeLineupDisplay(RoundType roundType)
    {
        // Performs the same lookup for a non-nullable type; the title builders above rely on it.
        switch (roundType)
        {
            case RoundType.Practice:
                return ApplySmartCapitalization(ScoringEngineGlobal.PracticeRoundName);
            case RoundType.Seeding:
                return ApplySmartCapitalization(ScoringEngineGlobal.SeedingRoundName);
            case RoundType.Qualifying:
                return ApplySmartCapitalization(ScoringEngineGlobal.QualifyingRoundName);
            case RoundType.SuperPole:
                return ApplySmartCapitalization(ScoringEngineGlobal.SuperPoleRoundName);
            case RoundType.LastChanceQualifier:
                return ApplySmartCapitalization(ScoringEngineGlobal.LastChanceQualifierRoundName);
            case RoundType.Main:
                return ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the round letter type order number display.
    /// </summary>
    public static string RoundLetterTypeOrderNumberDisplay(Round round)
    {
        // A null round gives an empty string before any of its fields are read.
        if (round == null)
        {
            return string.Empty;
        }

        return RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
    }

    /// <summary>
    /// Returns the round letter type order number display.
    /// </summary>
    public static string RoundLetterTypeOrderNumberDisplay(RoundType? roundType, long? roundTypeOrderNumber)
    {
        // Abbreviations are upper-cased, and only practice, seeding and qualifying append the
        // order number. Qualifying round 3 with abbreviation q gives Q3, while a main gives just
        // its abbreviation. A null order number appends nothing.
        if (roundType == null)
        {
            return string.Empty;
        }

        switch (roundType)
        {
            case RoundType.Practice:
                return $"{ScoringEngineGlobal.PracticeRoundAbbreviation.ToUpper()}{roundTypeOrderNumber}";
            case RoundType.Seeding:
                return $"{ScoringEngineGlobal.SeedingRoundAbbreviation.ToUpper()}{roundTypeOrderNumber}";
            case RoundType.Qualifying:
                return $"{ScoringEngineGlobal.QualifyingRoundAbbreviation.ToUpper()}{roundTypeOrderNumber}";
            case RoundType.SuperPole:
                return $"{ScoringEngineGlobal.SuperPoleRoundAbbreviation.ToUpper()}";
            case RoundType.LastChanceQualifier:
                return $"{ScoringEngineGlobal.LastChanceQualifierRoundAbbreviation.ToUpper()}";
            case RoundType.Main:
                return $"{ScoringEngineGlobal.MainRoundAbbreviation.ToUpper()}";
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Returns the race information place holder.
    /// </summary>
    public static string RaceInformationDisplay(Race race, bool isShowingLevelDetails = true)
    {
        // A non-null Information string overrides the computed text, even when it is empty.
        // Otherwise the race's fields are handed to the detailed overload.
        if (race == null)
        {
            return string.Empty;
        }

        if (race.Information != null)
        {
            return race.Information;
        }

        return RaceInformationDisplay(race.Type, 
                                      race.MainLetter, 
                                      race.MainNumber, 
                                      race.MultiMainCount, 
                                      race.MainLadderFraction,
                                      race.MainLadderIsOdd, 
                                      race.BracketRoundType, 
                                      race.BracketRoundOrderNumber, 
                                      race.BracketRaceOrderNumber,
                                      race.RaceClassOrderNumber, 
                                      race.RaceClassTotalNumber,
                                      isShowingLevelDetails);
    }

    /// <summary>
    /// Returns the race information place holder.
    /// </summary>
    public static string RaceInformationDisplay(RaceType raceType, string raceMainLetter, long? raceMainNumber, long raceMultiMainCount, long? raceMainLadderFraction, bool? raceMainLadderIsOdd, BracketRoundType? raceBracketRoundType, long? raceBracketRoundOrderNumber, long? raceBracketRaceOrderNumber, long raceRaceClassOrderNumber, long? raceRaceClassTotalNumber, bool isShowingLevelDetails = true)
    {
        // A heat shows its position within the class, adding the total when known: Heat 3 or Heat
        // 3/8.
        switch (raceType)
        {
            case RaceType.Heat:
            {
                if (raceRaceClassTotalNumber == null)
                {
                    return $"Heat {raceRaceClassOrderNumber}";
                }
                else
                {
                    return $"Heat {raceRaceClassOrderNumber}/{raceRaceClassTotalNumber}";
                }
            }
            case RaceType.Main:
            {
                // The edition comes from the global setting, not from a parameter. MX mains read
                // Moto 2 when there are several motos and level details are wanted, Moto without
                // details, and Main Event for a single main.
                if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.MX)
                {
                    if ((raceMultiMainCount > 1) && isShowingLevelDetails)
                    {
                        return $"Moto {raceMainNumber}";
                    }
                    else if (raceMultiMainCount > 1)
                    {
                        return $"Moto";
                    }

                    return "Main Event";
                }
                else
                {
                    // Other editions combine the main letter, the main number when there are
                    // several mains and details are wanted, and the configured main round name.
                    // With a main round name of main that gives A2 Main or A Main.
                    if ((raceMultiMainCount > 1) && isShowingLevelDetails)
                    {
                        return $"{raceMainLetter}{raceMainNumber} {ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName)}";
                    }
                    else
                    {
                        return $"{raceMainLetter} {ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName)}";
                    }
                }
            }
            case RaceType.MainLadder:
            {
                // A ladder fraction of 1 is the final. Otherwise it shows as 1/4, and with details
                // the side follows in parentheses, such as 1/4 (Odd) or 1/4 (A) depending on
                // LadderMainDisplayType. The detailed form reads raceMainLadderIsOdd.Value, so
                // that value has to be set when details are shown.
                if (raceMainLadderFraction == 1)
                {
                    return $"Final";
                }
                else
                {
                    if (isShowingLevelDetails)
                    {
                        return $"1/{raceMainLadderFraction} ({LadderIsOddDisplay(raceMainLadderIsOdd.Value)})";
                    }
                    else
                    {
                        return $"1/{raceMainLadderFraction}";
                    }
                }
            }
            case RaceType.Bracket:
            {
                // Bracket labels ignore isShowingLevelDetails. They always give the full side
                // name, round and race order, and add the main number only when there are several
                // mains: Bracket (Winners) 2-3 R1.
                if (raceMultiMainCount > 1)
                {
                    return $"Bracket ({BracketRoundTypeDisplay(raceBracketRoundType, false)}) {raceBracketRoundOrderNumber}-{raceBracketRaceOrderNumber} R{raceMainNumber}";
                }
                else
                {
                    return $"Bracket ({BracketRoundTypeDisplay(raceBracketRoundType, false)}) {raceBracketRoundOrderNumber}-{raceBracketRaceOrderNumber}";
                }
            }
            case RaceType.Makeup:
            {
                return $"Makeup";
            }
        }

        // Race types without a case give an empty string.
        return string.Empty;
    }

    /// <summary>
    /// Returns the LadderIsOdd display.
    /// </summary>
    public static string LadderIsOddDisplay(bool isOdd)
    {
        // Odd sides show Odd or A, and even sides show Even or B, depending on the ladder display
        // setting. Settings without a case fall back to Odd and Even.
        if (isOdd)
        {
            switch (ScoringEngineGlobal.LadderMainDisplayType)
            {
                case LadderMainDisplayType.OddEven:
                    return $"Odd";
                case LadderMainDisplayType.ABC:
                    return $"A";
            }
            return $"Odd";

        }
        else
        {
            switch (ScoringEngineGlobal.LadderMainDisplayType)
            {
                case LadderMainDisplayType.OddEven:
                    return $"Even";
                case LadderMainDisplayType.ABC:
                    return $"B";
            }
            return $"Even";
        }
    }
    
    /// <summary>
    /// Returns the BracketRoundType display.
    /// </summary>
    public static string BracketRoundTypeDisplay(BracketRoundType? bracketRoundType, bool isAbbreviated = false)
    {
        // isAbbreviated selects W or L instead of Winners or Losers. Null and unmapped values give
        // an empty string.
        if (bracketRoundType == null)
        {
            return string.Empty;
        }

        switch (bracketRoundType.Value)
        {
            case BracketRoundType.Winners:
            {
                if (isAbbreviated)
                {
                    return $"W";
                }
                else
                {
                    return $"Winners";
                }
            }
            case BracketRoundType.Losers:
            {
                if (isAbbreviated)
                {
                    return $"L";
                }
                else
                {
                    return $"Losers";
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the number with its English ordinal suffix.
    /// </summary>
    public static string AddOrdinal(long number)
    {
        // Zero and negative numbers are returned without a suffix. The last two digits are tested
        // first, so 11, 12, 13 and numbers ending in them, such as 112, get th. Then the last
        // digit picks st, nd or rd, giving 21st, 102nd, 23rd and 111th.
        if (number <= 0)
        {
            return number.ToString();
        }
        
        switch (number % 100)
        {
            case 11:
            case 12:
            case 13:
                return $"{number}th";
        }

        switch (number % 10)
        {
            case 1:
                return $"{number}st";
            case 2:
                return $"{number}nd";
            case 3:
                return $"{number}rd";
            default:
                return $"{number}th";
        }
    }

    /// <summary>
    /// Returns the display of NumberOfDropsType display.
    /// </summary>
    public static string NumberOfDropsTypeDisplay(NumberOfDropsType numberOfDropsType)
    {
        // Lowercase phrases such as from each track, which read as the end of a sentence. Unmapped
        // values give an empty string.
        switch (numberOfDropsType)
        {
            case NumberOfDropsType.AllEvents:
            {
                return "from all events";
            }
            case NumberOfDropsType.PerTrack:
            {
                return "from each track";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the black or white color based off the background color.
    /// </summary>
    public static string GetReadableForegroundColor(string hexadecimalRgb)
    {
        try
        {
            // ColorConverter accepts hex strings such as #RRGGBB or #AARRGGBB as well as named
            // colours, and the alpha channel plays no part below. Pure red gives a luma near 139
            // and gets white text. Yellow gives about 240 and gets black. Mid grey 128,128,128
            // gives 128, since the weights sum to 1, and gets white.
            var color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hexadecimalRgb);

            // calculate the perceptive luminance (aka luma) - human eye favors green color... 
            double luma = Math.Sqrt(color.R * color.R * .299 + color.G * color.G * .587 + color.B * color.B * .114);

            // return white for dark colors, black for bright colors
            return luma > 150 ? "#000000" : "#FFFFFF";
        }
        catch
        {
            // Any parse failure, including null or malformed input, falls back to black text.
            return "#000000";
        }
    }

    /// <summary>
    /// Returns the Windows version display string.
    /// </summary>
    public static string GetWindowsVersionDisplay(System.Version windowsVersion)
    {
        // Maps Major.Minor pairs to release names, with 5.1 and 5.2 both shown as Windows XP.
        // Unlisted majors or minors break out to Unknown.
        switch (windowsVersion.Major)
        {
            case 5:
            {
                switch (windowsVersion.Minor)
                {
                    case 0:
                        return "Windows 2000";
                    case 1:
                        return "Windows XP";
                    case 2:
                        return "Windows XP";
                }
                break;
            }
            case 6:
            {
                switch (windowsVersion.Minor)
                {
                    case 0:
                        return "Windows Vista";
                    case 1:
                        return "Windows 7";
                    case 2:
                        return "Windows 8";
                    case 3:
                        return "Windows 8.1";
                }
                break;
            }
            case 10:
            {
                // Major 10 is split by build number: 22000 and above is Windows 11, 10240 up to
                // 21999 is Windows 10, and lower builds read Unknown.
                if (windowsVersion.Build >= 22000)
                {
                    return "Windows 11";
                }
                
                if (windowsVersion.Build >= 10240)
                {
                    return "Windows 10";
                }
                break;
            }
        }

        return "Unknown";
    }
    
    /// <summary>
    /// Returns the age in years from the birthday year.
    /// </summary>
    public static int? GetAgeFromBirthday(DateTime? birthday)
    {
        // Subtracts the birthday's calendar year from today's. Month and day are not compared, so
        // the result is the age reached during the current year.
        if (birthday == null)
        {
            return null;
        }
        
        return DateTime.Today.Year - birthday.Value.Year;
    }
    
    /// <summary>
    /// Returns the FENNELIXSkillLevel display.
    /// </summary>
    public static string FENNELIXSkillLevelDisplay(FENNELIXSkillLevel? fennelixSkillLevel)
    {
        // Only the two levels with a case have labels, Clubman and Expert. Null and other values
        // give an empty string.
        if (fennelixSkillLevel.HasValue)
        {
            switch (fennelixSkillLevel)
            {
                case FENNELIXSkillLevel.Clubman:
                    return "Clubman";
                case FENNELIXSkillLevel.Expert:
                    return "Expert";
            }
        }
        
        return string.Empty;
    }

    #endregion // Helper Methods
}
