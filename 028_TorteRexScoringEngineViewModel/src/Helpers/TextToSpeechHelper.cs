/*
 * Builds the spoken text for the announcer: a speed reading in the configured unit, a lap time
 * phrased the way a race caller says it, and a race call-up that is queued on the global announcer
 * worker. For the call-up, the race, its event, its class, the entries, registrations, drivers,
 * transponders and video frequencies are read from the global data manager. Lines are then
 * appended in entry order, and two announcement type settings choose their content. The race name
 * comes from an overload pair: one unpacks a race record, and the other picks wording by race type
 * and software edition.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Text;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

public static class TextToSpeechHelper
{
    #region event helper

    /// <summary>
    /// Returns empty for a null speed, or for one that converts to zero, so a missing reading
    /// produces no speech. Otherwise it returns the converted value rounded to three decimals plus
    /// the unit name; for example, 57.12345 gives "57.123" and the unit text.
    /// </summary>
    public static string GenerateSpeedTrapSpeechText(decimal? kilometersPerHour)
    {
        if (kilometersPerHour == null)
            return string.Empty;

        // The global measurement unit setting is read here for the conversion and again below to
        // choose the unit words, so the number and its unit name follow the same setting.
        decimal measurementUnitPerHour = TimingEngine.Helpers.SpeedHelper.ConvertKilometersPerHourToMeasurementUnitsPerHour(kilometersPerHour.Value, ScoringEngineGlobal.MeasurementUnitType);

        if (measurementUnitPerHour == 0)
            return string.Empty;

        var text = Math.Round(measurementUnitPerHour, 3).ToString();
        var measurementUnitText = string.Empty;

        // A unit type other than the two listed leaves the unit text empty, so only the number is
        // spoken.
        switch (ScoringEngineGlobal.MeasurementUnitType)
        {
            case MeasurementUnitType.Metric: measurementUnitText = " kilometers per hour"; break;
            case MeasurementUnitType.United_States: measurementUnitText = " miles per hour"; break;
        }

        return text + measurementUnitText;
    }

    /// <summary>
    /// Speaks minutes, then "oh" before single-digit seconds, then seconds, then only the tenths
    /// digit; hundredths and thousandths are dropped rather than rounded. Example: 1:05.432 gives
    /// "1 oh 5 point 4", and 12.000 gives "12 flat". With announceOnlyTenthOfSecond set, only the
    /// tenths part is produced, such as "oh" for 15.0 or "point 3" for 25.3.
    /// </summary>
    public static string GenerateLapTimeSpeechText(TimeSpan lapTime, bool announceOnlyTenthOfSecond = false)
    {
        var text = string.Empty;

        if (!announceOnlyTenthOfSecond) //if announceOnlyTenthOfSecond is true, do NOT add minutes and seconds to speechtext
        {
            // "oh" is inserted only when minutes are spoken; 1:05 gives "1 oh 5", while 0:05 gives
            // just "5".
            if (lapTime.Minutes > 0)
            {
                text = text + lapTime.Minutes.ToString() + " ";

                if (lapTime.Seconds < 10)
                    text = text + "oh ";
            }

            // Zero seconds add nothing, so 2:00.5 gives "2 oh point 5".
            if (lapTime.Seconds > 0)
            {
                text = text + lapTime.Seconds.ToString() + " ";
            }
        }

        // Padding to three digits before taking the first character makes it the tenths digit: 45
        // ms becomes "045", so the result is "0", not "4".
        var millisecondText = lapTime.Milliseconds.ToString().PadLeft(3, '0').Substring(0, 1);

        // A zero tenth becomes "flat" after a full time. In tenth-only mode it becomes "oh" for
        // times under twenty seconds with no minutes, and "point oh" otherwise.
        if (millisecondText == "0")
        {
            if (!announceOnlyTenthOfSecond)
                text = text + "flat";
            else if (lapTime.Minutes == 0 && lapTime.Seconds < 20)
                text = text + "oh";
            else
                text = text + "point oh";
        }
        else if (lapTime.Minutes == 0 && lapTime.Seconds < 20)
        {
            // Under twenty seconds with no minutes, the tenths digit is spoken without "point"; in
            // tenth-only mode, 0:15.7 yields " 7".
            text = text + " " + millisecondText;
        }
        else
        {
            // At twenty seconds or more, or with minutes, "point" introduces the digit; 25.3 gives
            // "25 point 3".
            text = text + "point " + millisecondText;
        }

        return text;
    }



    /// <summary>
    /// Returns without announcing if the race, its event or its class cannot be found. Otherwise it
    /// assembles one text and hands it to the announcer queue, so the prefix, the race information
    /// and all entry lines are spoken as a single item.
    /// </summary>
    public static void AnnounceRaceInformation(
        string upNext, 
        bool announceRaceInformation, 
        RaceInformationAnnouncementType raceInformationAnnouncementType,
        bool isRaceInformationRaceOrderAnnounced,
        RaceInformationRaceOrderAnnouncedType raceInformationRaceOrderAnnouncedType,
        long raceLID)
    {
        var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

        if (race == null)
            return;

        var trackEvent = ScoringEngineGlobal.DataManager.GetEventByRaceLID(raceLID);

        if (trackEvent == null)
            return;

        var raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(race.RaceClassLID);

        if (raceClass == null)
            return;

        // All related lists are fetched once here and matched per entry in memory below. The
        // registration LIDs are the key for drivers, car information and owned transponders, and
        // the event LID is the key for rentals and video frequencies.
        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(raceLID);
        var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByRaceLID(raceLID);
        var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
        var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
        var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(trackEvent.LID);
        var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
        var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(trackEvent.LID);

        var text = new StringBuilder();
        // upNext always leads. If both announcement flags are false, only this prefix is queued.
        text.Append(upNext + ", ");

        if (announceRaceInformation)
        {
            switch (raceInformationAnnouncementType)
            {
                case RaceInformationAnnouncementType.RaceOrderNumber_RaceNameGenerated:
                    // Colons in the class name are replaced by slashes before speaking.
                    text.Append("race number " + race.OrderNumber.ToString() + ". " + raceClass.Name.Replace(":", "/") + ". " + GenerateRaceAnnouncement(race));
                    text.Append("." + Environment.NewLine);
                    break;
                case RaceInformationAnnouncementType.RaceOrderNumberOnly:
                    text.Append("race number " + race.OrderNumber.ToString() + ". ");
                    text.Append("." + Environment.NewLine);
                    break;
            }
        }

        if (isRaceInformationRaceOrderAnnounced)
        {
            // The "Race order is:" header appears only when race information was announced and
            // there is at least one entry.
            if (announceRaceInformation && raceEntries.Count > 0)
                text.Append("Race order is:" + Environment.NewLine);

            foreach (var raceEntry in raceEntries)
            {
                // An entry is skipped, with no line, when its registration, its driver, or the
                // driver's car information for the registration's class is missing. The car
                // information is not read further; it only decides whether the entry is spoken.
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();

                if (eventRegistration != null)
                {
                    var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();

                    if (driver != null)
                    {
                        var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                        if (driverRaceClassCarInformation != null)
                        {
                            var carNumber = raceEntry.CarNumber.ToString();

                            // With permanent car numbers, the registration's permanent number
                            // replaces the car number on the race entry.
                            if (trackEvent.IsUsingPermanentCarNumbers)
                                carNumber = eventRegistration.PermanentNumber;

                            // Primary means the timing lap transponder and secondary means the GPS
                            // lap counter transponder. Each is looked up both as an event rental
                            // and as the driver's own transponder, matched by driver and class.
                            var eventDriverRaceClassTransponderRentalPrimary = eventDriverRaceClassTransponderRentals.Where(x => x.EventLID == trackEvent.LID && x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.TimingLapTransponder).FirstOrDefault();
                            var driverRaceClassTransponderPrimary = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.TimingLapTransponder).FirstOrDefault();
                            var eventDriverRaceClassTransponderRentalSecondary = eventDriverRaceClassTransponderRentals.Where(x => x.EventLID == trackEvent.LID && x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPSLapCounterTransponder).FirstOrDefault();
                            var driverRaceClassTransponderSecondary = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPSLapCounterTransponder).FirstOrDefault();
                            var eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntry.VideoFrequency).FirstOrDefault();

                            switch (raceInformationRaceOrderAnnouncedType)
                            {
                                case RaceInformationRaceOrderAnnouncedType.VehicleNumber_DriverName:
                                    text.Append($"{DisplayHelper.VehicleTypeDisplay(false, false)} {carNumber}");
                                    text.Append(" " + driver.PhoneticName);
                                    break;

                                case RaceInformationRaceOrderAnnouncedType.VehicleNumber_FPVFrequency_TransceiverFrequencyIdentifier_DriverName:
                                    // For each transponder, the order of preference is the rental
                                    // color and number stored on the race entry, then the event
                                    // rental, then the driver's own transponder number. Nothing is
                                    // added if none exists.
                                    if (raceEntry.TransponderRentalColor != null && raceEntry.TransponderRentalNumber != null)
                                        text.Append($"{DisplayHelper.TransponderRentalDisplay(raceEntry.TransponderRentalColor, raceEntry.TransponderRentalNumber)} ");
                                    else if (eventDriverRaceClassTransponderRentalPrimary != null)
                                        text.Append($"{DisplayHelper.TransponderRentalDisplay(eventDriverRaceClassTransponderRentalPrimary.Color, eventDriverRaceClassTransponderRentalPrimary.Number)} ");
                                    else if (driverRaceClassTransponderPrimary != null)
                                        text.Append($"Transponder {driverRaceClassTransponderPrimary.TransponderNumber} ");

                                    if (raceEntry.GPSTransponderRentalColor != null && raceEntry.GPSTransponderRentalNumber != null)
                                        text.Append($"{DisplayHelper.TransponderRentalDisplay(raceEntry.GPSTransponderRentalColor, raceEntry.GPSTransponderRentalNumber)} ");
                                    else if (eventDriverRaceClassTransponderRentalSecondary != null)
                                        text.Append($"{DisplayHelper.TransponderRentalDisplay(eventDriverRaceClassTransponderRentalSecondary.Color, eventDriverRaceClassTransponderRentalSecondary.Number)} ");
                                    else if (driverRaceClassTransponderSecondary != null)
                                        text.Append($"GPS Transponder {driverRaceClassTransponderSecondary.TransponderNumber} ");

                                    // The video frequency is spoken as the event's band and
                                    // channel when the event lists that frequency; otherwise the
                                    // raw frequency is spoken.
                                    if (raceEntry.VideoFrequency != null)
                                    {
                                        if (eventFPVFrequency != null)
                                            text.Append($"{DisplayHelper.EventFPVFrequencyBandChannelDisplay(eventFPVFrequency)} ");
                                        else
                                            text.Append($"Frequency {raceEntry.VideoFrequency} ");
                                    }
                                        
                                    text.Append(" " + driver.PhoneticName);
                                    break;

                                case RaceInformationRaceOrderAnnouncedType.VehicleNumber:
                                    text.Append($"{DisplayHelper.VehicleTypeDisplay(false, false)} {carNumber}");
                                    break;

                                case RaceInformationRaceOrderAnnouncedType.DriverName:
                                    text.Append(driver.PhoneticName);
                                    break;
                            }
                            
                            // Each entry that passes the checks ends with a newline, including an
                            // announced type with no matching case, which adds only the newline.
                            text.Append(Environment.NewLine);
                        }
                    }
                }
            }
        }

        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(text.ToString());
    }

    /// <summary>
    /// A null race yields an empty string; otherwise the race fields are passed to the overload
    /// below.
    /// </summary>
    private static string GenerateRaceAnnouncement(Model.Race? race)
    {
        if (race == null)
            return string.Empty;

        return GenerateRaceAnnouncement(race.Type, race.MainLetter, race.MainNumber, race.MultiMainCount, race.MainLadderFraction, race.MainLadderIsOdd, race.BracketRoundType, race.BracketRoundOrderNumber, race.BracketRaceOrderNumber, race.RaceClassOrderNumber, race.RaceClassTotalNumber);
    }
    #endregion

    #region race helper
    /// <summary>
    /// Wording by race type: qualifying gives "Heat 2 of 5", or "Heat 2" when there is no total. A
    /// ladder gives "Final" at fraction 1, otherwise "1/4 (...)". A bracket final gives "Makeup",
    /// and unlisted types give empty text.
    /// </summary>
    private static string GenerateRaceAnnouncement(RaceType raceType, string raceMainLetter, long? raceMainNumber, long raceMultiMainCount, long? raceMainLadderFraction, bool? raceMainLadderIsOdd, BracketRoundType? raceBracketRoundType, long? raceBracketRoundOrderNumber, long? raceBracketRaceOrderNumber, long raceRaceClassOrderNumber, long? raceRaceClassTotalNumber)
    {
        switch (raceType)
        {
            case RaceType.Qualifying: return raceRaceClassTotalNumber == null ? $"Heat {raceRaceClassOrderNumber}" : $"Heat {raceRaceClassOrderNumber} of {raceRaceClassTotalNumber}";
            case RaceType.Main:
                {
                    switch (ScoringEngineGlobal.SoftwareEdition)
                    {
                        // The Professional edition says "Moto 2" when there is more than one main
                        // and "Main Event" otherwise. Other editions combine the letter, the
                        // number and the main round name, such as "A2 ..." or "A. ...".
                        case SoftwareEdition.Professional: return raceMultiMainCount > 1 ? $"Moto {raceMainNumber}" : "Main Event";
                        default: return raceMultiMainCount > 1 ? $"{raceMainLetter}{raceMainNumber} {DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName)}" : $"{raceMainLetter}. {DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName)}";
                    }
                }
            // When the fraction is not 1, raceMainLadderIsOdd must have a value, because the cast
            // to bool throws on null.
            case RaceType.MainLadder: return raceMainLadderFraction == 1 ? "Final" : $"1/{raceMainLadderFraction} ({DisplayHelper.LadderIsOddDisplay((bool)raceMainLadderIsOdd)})";
            default: return string.Empty;
            // The " R" suffix with the main number is added only when the multi-main count is
            // above one; otherwise the text ends at the round and race numbers, as in "1-3".
            case RaceType.BracketRound: return raceMultiMainCount > 1 ? $"Bracket ({DisplayHelper.BracketRoundTypeDisplay(raceBracketRoundType, false)}) {raceBracketRoundOrderNumber}-{raceBracketRaceOrderNumber} R{raceMainNumber}" : $"Bracket ({DisplayHelper.BracketRoundTypeDisplay(raceBracketRoundType, false)}) {raceBracketRoundOrderNumber}-{raceBracketRaceOrderNumber}";
            case RaceType.BracketFinal: return $"Makeup";
        }
    }
    #endregion
}
