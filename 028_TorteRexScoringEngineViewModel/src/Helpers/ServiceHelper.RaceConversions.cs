/*
 * Turns model-layer scoring records (practice sessions, race classes, laps, race entries, rounds
 * and races) into the objects of TorteRex.DeviceCenter.Objects.Methods. Each method builds fresh
 * output objects field by field and never changes its inputs. Related records are either looked up
 * by LID inside the method or passed in already resolved by the caller. Display strings come from
 * DisplayHelper, and this part of the class keeps no state, so the conversions can run in any
 * order.
 */
using TorteRex.DeviceCenter.Objects.Methods;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static partial class ServiceHelper
	{
		/// <summary>
		/// Builds one service practice session per model session, resolving its driver and race
		/// class by LID and copying the timing statistics across unchanged.
		/// </summary>
		private static List<PracticeSession> ConvertModelPracticeSessionsToServicePracticeSessions(List<Model.PracticeSession> modelPracticeSessions, List<Model.Driver> drivers, List<Model.RaceClass> raceClasses)
		{
			List<PracticeSession> servicePracticeSessions = new List<PracticeSession>();
			// A null session list gives an empty list, not null, so callers can enumerate the
			// result without checking.
			if (modelPracticeSessions == null) { return servicePracticeSessions; }
			// Drivers are converted once, before the loop, so each session only searches the
			// converted list instead of converting again.
			List<LocalDriver> localDrivers = ConvertDriversIntoLocalDrivers(drivers);
			foreach (Model.PracticeSession modelPracticeSession in modelPracticeSessions)
			{
				// If no driver matches, LocalDriver stays null. If several share a DriverLID, the
				// first in list order wins.
				LocalDriver localDriver = localDrivers.Where(x => x.DriverLID == modelPracticeSession.DriverLID).FirstOrDefault();
				// raceClasses is searched without a null check, so callers must pass a list, even
				// an empty one.
				Model.RaceClass modelRaceClass = raceClasses.Where(x => x.LID == modelPracticeSession.RaceClassLID).FirstOrDefault();
				PracticeSession servicePracticeSession = new DeviceCenter.Objects.Methods.PracticeSession();
				servicePracticeSession.LID = modelPracticeSession.LID;
				servicePracticeSession.LocalDriver = localDriver;
				servicePracticeSession.TransponderNumber = modelPracticeSession.TransponderNumber;
				servicePracticeSession.VideoFrequency = modelPracticeSession.VideoFrequency;
				servicePracticeSession.MinimumLapTimeSeconds = modelPracticeSession.MinimumLapTimeSeconds;
				servicePracticeSession.MaximumLapTimeSeconds = modelPracticeSession.MaximumLapTimeSeconds;
				// The null-conditional operators let a session whose class was not found keep null
				// name and color instead of throwing.
				servicePracticeSession.RaceClassName = modelRaceClass?.Name;
				servicePracticeSession.RaceClassColor = modelRaceClass?.Color;
				servicePracticeSession.StartMicrosecondsUTC = modelPracticeSession.StartMicrosecondsUTC;
				servicePracticeSession.EndMicrosecondsUTC = modelPracticeSession.EndMicrosecondsUTC;
				servicePracticeSession.IsComplete = modelPracticeSession.IsComplete;
				servicePracticeSession.FinalPositionOverall = modelPracticeSession.FinalPositionOverall;
				servicePracticeSession.FinalPositionInClass = modelPracticeSession.FinalPositionInClass;
				// The names differ between the two layers: CompletedLaps becomes NumberOfLaps, and
				// CompletedTime becomes SessionLength.
				servicePracticeSession.NumberOfLaps = modelPracticeSession.CompletedLaps;
				servicePracticeSession.SessionLength = modelPracticeSession.CompletedTime;
				// All four status flags (disqualified, did not start, false start, did not finish)
				// are passed as false, so a practice result text depends only on completed laps
				// and completed time.
				servicePracticeSession.Result = DisplayHelper.RaceResult(false, modelPracticeSession.CompletedLaps, modelPracticeSession.CompletedTime, false, false, false);
				servicePracticeSession.FastestLap = modelPracticeSession.FastestLap;
				servicePracticeSession.AverageLap = modelPracticeSession.AverageLap;
				servicePracticeSession.Top5Average = modelPracticeSession.Top5Average;
				servicePracticeSession.Top10Average = modelPracticeSession.Top10Average;
				servicePracticeSession.Top15Average = modelPracticeSession.Top15Average;
				servicePracticeSession.Top2Consecutive = modelPracticeSession.Top2Consecutive;
				servicePracticeSession.Top3Consecutive = modelPracticeSession.Top3Consecutive;
				servicePracticeSession.StandardDeviation = modelPracticeSession.StandardDeviation;
				servicePracticeSession.ConsistencyPercent = modelPracticeSession.ConsistencyPercent;
				servicePracticeSessions.Add(servicePracticeSession);
			}
			return servicePracticeSessions;
		}

		/// <summary>
		/// Copies the five race-class fields into new service objects. A null input gives an empty
		/// list.
		/// </summary>
		private static List<RaceClass> ConvertModelRaceClassesToServiceRaceClasses(List<Model.RaceClass> modelRaceClasses)
		{
			List<RaceClass> serviceRaceClasses = new List<RaceClass>();
			if (modelRaceClasses == null) { return serviceRaceClasses; }
			foreach (Model.RaceClass modelRaceClass in modelRaceClasses)
			{
				var serviceRaceClass = new DeviceCenter.Objects.Methods.RaceClass()
				{
					LID = modelRaceClass.LID,
					IsActive = modelRaceClass.IsActive,
					Name = modelRaceClass.Name,
					Color = modelRaceClass.Color,
					Notes = modelRaceClass.Notes
				};
				serviceRaceClasses.Add(serviceRaceClass);
			}
			return serviceRaceClasses;
		}

		/// <summary>
		/// Copies each lap and adds a formatted pace text. There is no null check, so modelRaceLaps
		/// must not be null or the foreach throws.
		/// </summary>
		private static List<RaceLap> ConvertModelRaceLapsToServiceRaceLaps(List<Model.RaceLap> modelRaceLaps)
		{
			List<RaceLap> serviceRaceLaps = new List<RaceLap>();
			foreach (Model.RaceLap modelRaceLap in modelRaceLaps)
			{
				RaceLap serviceRaceLap = new RaceLap();
				{
					serviceRaceLap.RaceEntryLID = modelRaceLap.RaceEntryLID;
					serviceRaceLap.LapNumber = modelRaceLap.LapNumber;
					serviceRaceLap.LapTimeSeconds = modelRaceLap.LapTimeSeconds;
					serviceRaceLap.ElapsedTimeSeconds = modelRaceLap.ElapsedTimeSeconds;
					serviceRaceLap.PaceLaps = modelRaceLap.PaceLaps;
					// The model property is PaceTotalTimeSeconds, while the service property is
					// PaceTimeTotalSeconds.
					serviceRaceLap.PaceTimeTotalSeconds = modelRaceLap.PaceTotalTimeSeconds;
					// Pace uses the same result formatter as a practice session, fed with the pace
					// laps and pace time, with every status flag false.
					serviceRaceLap.Pace = DisplayHelper.RaceResult(false, modelRaceLap.PaceLaps, modelRaceLap.PaceTotalTimeSeconds, false, false, false);
					serviceRaceLap.Position = modelRaceLap.Position;
				}
				serviceRaceLaps.Add(serviceRaceLap);
			}
			return serviceRaceLaps;
		}

		/// <summary>
		/// Builds one display-ready race entry from the entry and its resolved relations.
		/// modelEvent, modelRound, modelRace, modelRaceRaceClass, modelDriver and
		/// modelEventRegistrationRaceClass are dereferenced directly and must be non-null. Country,
		/// registration, transponders and rentals may be null, but when modelEventRegistration is
		/// null, modelDriverRaceClassCarInformation must be present for the colors.
		/// </summary>
		private static RaceEntry ConvertModelRaceEntryToServiceRaceEntry(Model.RaceEntry modelRaceEntry, Model.Event modelEvent, Model.Round modelRound, Model.Race modelRace, Model.RaceClass modelRaceRaceClass, Model.Driver modelDriver, Model.RaceClass modelEventRegistrationRaceClass, Model.Country modelCountry, Model.DriverRaceClassCarInformation modelDriverRaceClassCarInformation, Model.EventRegistration modelEventRegistration, List<Model.EventFPVFrequency> eventFPVFrequencies, Model.DriverRaceClassTransponder modelDriverRaceClassTransponder, Model.EventDriverRaceClassTransponderRental modelEventDriverRaceClassTransponderRental, Model.DriverRaceClassTransponder? modelDriverRaceClassGPSTransponder, Model.EventDriverRaceClassTransponderRental modelEventDriverRaceClassGPSTransponderRental)
		{
			// By default the entry's own car number is shown as text.
			string carNumberDisplay = modelRaceEntry.CarNumber.ToString();
			// A permanent number replaces it only when the event uses permanent numbers and car
			// information exists. The registration's number is preferred over the car
			// information's.
			if (modelEvent.IsUsingPermanentCarNumbers && modelDriverRaceClassCarInformation != null)
			{
				carNumberDisplay = modelEventRegistration == null ? modelDriverRaceClassCarInformation.PermanentNumber : modelEventRegistration.PermanentNumber;
			}
			long? transponderNumber = null;
			long? transponderVideoFrequency = null;
			if (modelDriverRaceClassTransponder != null)
			{
				transponderNumber = modelDriverRaceClassTransponder.TransponderNumber;
				// A CarID of 0 is treated as no value, so only a nonzero CarID reaches the
				// transponder display.
				transponderVideoFrequency = modelDriverRaceClassTransponder.CarID == 0 ? null : modelDriverRaceClassTransponder.CarID;
			}
			long? gpsTransponderNumber = null;
			if (modelDriverRaceClassGPSTransponder != null)
			{
				gpsTransponderNumber = modelDriverRaceClassGPSTransponder.TransponderNumber;
			}

			RaceEntry serviceRaceEntry = new RaceEntry();
			{
				serviceRaceEntry.LID = modelRaceEntry.LID;
				serviceRaceEntry.RaceLID = modelRaceEntry.RaceLID;
				serviceRaceEntry.EventName = modelEvent.Name;
				// Example: a race with OrderNumber 3 in a class named Stock gives the round
				// letter/type text followed by " Race 3 Stock".
				serviceRaceEntry.RoundDisplay = string.Format("{0} Race {1} {2}", DisplayHelper.RoundLetterTypeOrderNumberDisplay(modelRound.Type, modelRound.TypeOrderNumber), modelRace.OrderNumber, modelRaceRaceClass.Name);
				serviceRaceEntry.RaceInformation = DisplayHelper.RaceInformationDisplay(modelRace, true);
				serviceRaceEntry.OrderNumber = modelRaceEntry.OrderNumber;
				serviceRaceEntry.Number = carNumberDisplay;
				// The registration, when present, supplies both colors; otherwise the driver's
				// class car information does.
				serviceRaceEntry.PrimaryColor = modelEventRegistration == null ? modelDriverRaceClassCarInformation.PrimaryColor : modelEventRegistration.PrimaryColor;
				serviceRaceEntry.SecondaryColor = modelEventRegistration == null ? modelDriverRaceClassCarInformation.SecondaryColor : modelEventRegistration.SecondaryColor;
				serviceRaceEntry.DriverLID = modelDriver.LID;
				serviceRaceEntry.DriverName = DisplayHelper.DriverNameDisplay(modelDriver);
				serviceRaceEntry.DriverLastName = modelDriver.LastName;
				serviceRaceEntry.DriverPicture = modelDriver.Picture;
				// A missing country gives an empty name rather than null.
				serviceRaceEntry.DriverCountryName = modelCountry == null ? string.Empty : modelCountry.Name;
				// The class name and color come from the registration's race class, not from
				// modelRaceRaceClass, which only feeds RoundDisplay above.
				serviceRaceEntry.RaceClassName = modelEventRegistrationRaceClass.Name;
				serviceRaceEntry.RaceClassColor = modelEventRegistrationRaceClass.Color;
				// These defaults, an empty name and white, remain when the entry has no video
				// frequency or no event frequency matches it.
				string frequencyName = string.Empty;
				string frequencyColor = "#FFFFFF";
				serviceRaceEntry.IsVideoFrequencyChanged = modelRaceEntry.IsVideoFrequencyChanged;
				if (modelRaceEntry.VideoFrequency != null)
				{
					// The frequency must match both this event's LID and the entry's frequency
					// value. The first match is used.
					Model.EventFPVFrequency modelEventFPVFrequency = eventFPVFrequencies.Where(x => x.EventLID == modelEvent.LID && x.Frequency == modelRaceEntry.VideoFrequency.Value).FirstOrDefault();
					if (modelEventFPVFrequency != null)
					{
						frequencyName = DisplayHelper.EventFPVFrequencyFullDisplay(modelEventFPVFrequency);
						frequencyColor = modelEventFPVFrequency.Color;
					}
				}
				serviceRaceEntry.FrequencyName = frequencyName;
				serviceRaceEntry.FrequencyColor = frequencyColor;
				// Transponder text is chosen in priority order. Rental details stored on the entry
				// come first, and any of the three fields being non-null selects this branch,
				// though only color and number are shown. The event's rental for the driver and
				// class comes next, then the driver's own transponder.
				if (modelRaceEntry.TransponderRentalColor != null || modelRaceEntry.TransponderRentalNumber != null || modelRaceEntry.TransponderRentalTransponderNumber != null)
				{
					serviceRaceEntry.TransponderDisplay = DisplayHelper.TransponderRentalDisplay(modelRaceEntry.TransponderRentalColor, modelRaceEntry.TransponderRentalNumber);
				}
				else
				{
					if (modelEventDriverRaceClassTransponderRental != null)
					{
						serviceRaceEntry.TransponderDisplay = DisplayHelper.TransponderRentalDisplay(modelEventDriverRaceClassTransponderRental.Color, modelEventDriverRaceClassTransponderRental.Number);
					}
					else
					{
						serviceRaceEntry.TransponderDisplay = DisplayHelper.DriverTransponderDisplay(transponderNumber, transponderVideoFrequency);
					}
				}
                // GPS text follows the same priority order as the transponder above, but the
                // driver's own GPS transponder is shown with no second value.
                if (modelRaceEntry.GPSTransponderRentalColor != null || modelRaceEntry.GPSTransponderRentalNumber != null || modelRaceEntry.GPSTransponderRentalTransponderNumber != null)
                {
                    serviceRaceEntry.GPSTransponderDisplay = DisplayHelper.TransponderRentalDisplay(modelRaceEntry.GPSTransponderRentalColor, modelRaceEntry.GPSTransponderRentalNumber);
                }
                else
                {
                    if (modelEventDriverRaceClassGPSTransponderRental != null)
                    {
                        serviceRaceEntry.GPSTransponderDisplay = DisplayHelper.TransponderRentalDisplay(modelEventDriverRaceClassGPSTransponderRental.Color, modelEventDriverRaceClassGPSTransponderRental.Number);
                    }
                    else
                    {
                        serviceRaceEntry.GPSTransponderDisplay = DisplayHelper.DriverTransponderDisplay(gpsTransponderNumber, null);
                    }
                }
				// A missing seed position shows as an empty string.
				serviceRaceEntry.SeedPosition = modelRaceEntry.SeedPosition == null ? string.Empty : modelRaceEntry.SeedPosition.ToString();
				serviceRaceEntry.SeedResult = modelRaceEntry.SeedResult;
				// Results, positions and lap statistics are copied only once the race has a start
				// time. For a race not yet started, these properties are left unset here.
				if (modelRace.StartMicrosecondsUTC != null)
				{
					serviceRaceEntry.StartMicrosecondsUTC = modelRace.StartMicrosecondsUTC.Value;
					serviceRaceEntry.FinalPositionOverall = modelRaceEntry.FinalPositionOverall;
					serviceRaceEntry.FinalPositionInClass = modelRaceEntry.FinalPositionInClass;
					serviceRaceEntry.CompletedLaps = modelRaceEntry.CompletedLaps;
					serviceRaceEntry.CompletedTime = modelRaceEntry.CompletedTime;
					serviceRaceEntry.Result = DisplayHelper.RaceResult(modelRaceEntry.IsDisqualified, modelRaceEntry.CompletedLaps, modelRaceEntry.CompletedTime, modelRaceEntry.IsDidNotStart, modelRaceEntry.IsFalseStart, modelRaceEntry.IsDidNotFinish);
					serviceRaceEntry.FastestLap = modelRaceEntry.FastestLap;
					serviceRaceEntry.AverageLap = modelRaceEntry.AverageLap;
					serviceRaceEntry.Top5Average = modelRaceEntry.Top5Average;
					serviceRaceEntry.Top10Average = modelRaceEntry.Top10Average;
					serviceRaceEntry.Top15Average = modelRaceEntry.Top15Average;
					serviceRaceEntry.Top2Consecutive = modelRaceEntry.Top2Consecutive;
					serviceRaceEntry.Top3Consecutive = modelRaceEntry.Top3Consecutive;
				}
			}
			return serviceRaceEntry;
		}


		/// <summary>
		/// Copies rounds in input order. modelRounds must not be null.
		/// </summary>
		private static List<Round> ConvertModelRoundsToServiceRounds(List<Model.Round> modelRounds)
		{
			List<Round> serviceRounds = new List<Round>();
			foreach (Model.Round modelRound in modelRounds)
			{
				var serviceRound = new DeviceCenter.Objects.Methods.Round();

				serviceRound.LID = modelRound.LID;
				// Name, Type and Abbreviation are each derived from the model round type by a
				// separate conversion helper.
				serviceRound.Name = ConvertModelRoundTypeToServiceRoundName(modelRound.Type);
				serviceRound.Type = ConvertModelRoundTypeToServiceRoundType(modelRound.Type);
				serviceRound.Abbreviation = ConvertModelRoundTypeToServiceRoundAbbreviation(modelRound.Type);
				serviceRound.OrderNumber = modelRound.OrderNumber;
				serviceRound.TypeOrderNumber = modelRound.TypeOrderNumber;
				serviceRound.IsComplete = modelRound.IsComplete;

				serviceRounds.Add(serviceRound);
			}
			return serviceRounds;
		}

		/// <summary>
		/// Builds a service race with a formatted length and an optional scheduled start time.
		/// modelRound, modelRace, modelRaceClass and modelEventTimeTableDetailedItems are
		/// dereferenced directly. The two setting objects may be null.
		/// </summary>
		private static Race ConvertModelRaceToServiceRace(Model.Race modelRace, Model.Round modelRound, Model.RaceClass modelRaceClass, Model.EventRaceClassSetting modelEventRaceClassSetting, Model.EventRaceClassMainSetting modelEventRaceClassMainSetting, List<Model.EventTimeTableDetailedItem> modelEventTimeTableDetailedItems)
		{
			// Without a class setting, the length stays 0 and the display stays empty. The same
			// happens for any round type not handled below.
			long raceLength = 0;
			string raceLengthDisplay = string.Empty;
			if (modelEventRaceClassSetting != null)
			{
				// Each round type reads its own length type and its matching seconds or laps
				// field. Unlimited, or any other length type, leaves 0, and the display helper is
				// still called with that type. Example: a Qualifying round with length type Laps
				// and QualifyingLengthLaps of 12 calls RaceLengthDisplay(12, Laps).
				if (modelRound.Type == Model.Enums.RoundType.Practice)
				{
					if (modelEventRaceClassSetting.PracticeLengthType == TimingEngine.Enums.LengthType.Seconds)
					{
						raceLength = modelEventRaceClassSetting.PracticeLengthSeconds;
					}
					else if (modelEventRaceClassSetting.PracticeLengthType == TimingEngine.Enums.LengthType.Laps)
					{
						raceLength = modelEventRaceClassSetting.PracticeLengthLaps;
					}
					else if (modelEventRaceClassSetting.PracticeLengthType == TimingEngine.Enums.LengthType.Unlimited)
					{
						raceLength = 0;
					}
					raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, modelEventRaceClassSetting.PracticeLengthType);
				}
				else if (modelRound.Type == Model.Enums.RoundType.Seeding)
				{
					if (modelEventRaceClassSetting.SeedingLengthType == TimingEngine.Enums.LengthType.Seconds)
					{
						raceLength = modelEventRaceClassSetting.SeedingLengthSeconds;
					}
					else if (modelEventRaceClassSetting.SeedingLengthType == TimingEngine.Enums.LengthType.Laps)
					{
						raceLength = modelEventRaceClassSetting.SeedingLengthLaps;
					}
					else if (modelEventRaceClassSetting.SeedingLengthType == TimingEngine.Enums.LengthType.Unlimited)
					{
						raceLength = 0;
					}
					raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, modelEventRaceClassSetting.SeedingLengthType);

				}
				else if (modelRound.Type == Model.Enums.RoundType.Qualifying)
				{
					if (modelEventRaceClassSetting.QualifyingLengthType == TimingEngine.Enums.LengthType.Seconds)
					{
						raceLength = modelEventRaceClassSetting.QualifyingLengthSeconds;
					}
					else if (modelEventRaceClassSetting.QualifyingLengthType == TimingEngine.Enums.LengthType.Laps)
					{
						raceLength = modelEventRaceClassSetting.QualifyingLengthLaps;
					}
					else if (modelEventRaceClassSetting.QualifyingLengthType == TimingEngine.Enums.LengthType.Unlimited)
					{
						raceLength = 0;
					}
					raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, modelEventRaceClassSetting.QualifyingLengthType);

				}
				else if (modelRound.Type == Model.Enums.RoundType.SuperPole)
				{
					if (modelEventRaceClassSetting.SuperPoleLengthType == TimingEngine.Enums.LengthType.Seconds)
					{
						raceLength = modelEventRaceClassSetting.SuperPoleLengthSeconds;
					}
					else if (modelEventRaceClassSetting.SuperPoleLengthType == TimingEngine.Enums.LengthType.Laps)
					{
						raceLength = modelEventRaceClassSetting.SuperPoleLengthLaps;
					}
					else if (modelEventRaceClassSetting.SuperPoleLengthType == TimingEngine.Enums.LengthType.Unlimited)
					{
						raceLength = 0;
					}
					raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, modelEventRaceClassSetting.SuperPoleLengthType);
				}
				else if (modelRound.Type == Model.Enums.RoundType.LastChanceQualfier)
				{
					if (modelEventRaceClassSetting.LastChanceQualifierLengthType == TimingEngine.Enums.LengthType.Seconds)
					{
						raceLength = modelEventRaceClassSetting.LastChanceQualifierLengthSeconds;
					}
					else if (modelEventRaceClassSetting.LastChanceQualifierLengthType == TimingEngine.Enums.LengthType.Laps)
					{
						raceLength = modelEventRaceClassSetting.LastChanceQualifierLengthLaps;
					}
					else if (modelEventRaceClassSetting.LastChanceQualifierLengthType == TimingEngine.Enums.LengthType.Unlimited)
					{
						raceLength = 0;
					}
					raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, modelEventRaceClassSetting.LastChanceQualifierLengthType);

				}
				else if (modelRound.Type == Model.Enums.RoundType.Main)
				{
					// For mains, the length type always comes from the class setting. The value
					// comes from the main-specific setting when one is given, otherwise from the
					// class's default main length.
					if (modelEventRaceClassMainSetting != null)
					{
						if (modelEventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Seconds)
						{
							raceLength = modelEventRaceClassMainSetting.MainLengthSeconds;
						}
						else if (modelEventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps)
						{
							raceLength = modelEventRaceClassMainSetting.MainLengthLaps;
						}
						else if (modelEventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Unlimited)
						{
							raceLength = 0;
						}
					}
					else
					{
						if (modelEventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Seconds)
						{
							raceLength = modelEventRaceClassSetting.MainDefaultMainLengthSeconds;
						}
						else if (modelEventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps)
						{
							raceLength = modelEventRaceClassSetting.MainDefaultMainLengthLaps;
						}
						else if (modelEventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Unlimited)
						{
							raceLength = 0;
						}
					}
					raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, modelEventRaceClassSetting.MainLengthType);
				}
			}

			string timeGiven = string.Empty;
			Model.EventTimeTableDetailedItem modelEventTimeTableDetailedItem = null;
			// Main races are matched on round type and race order only. Other rounds also match
			// the round's type order number. In both cases only items of the Race type count, and
			// the first match is used.
			if (modelRound.Type == Model.Enums.RoundType.Main)
			{
				modelEventTimeTableDetailedItem = modelEventTimeTableDetailedItems.Where(x => x.RoundType == modelRound.Type && x.RaceOrderNumber == modelRace.OrderNumber && x.EventTimeTableItemType == Model.Enums.EventTimeTableItemType.Race).FirstOrDefault();
			}
			else
			{
				modelEventTimeTableDetailedItem = modelEventTimeTableDetailedItems.Where(x => x.RoundType == modelRound.Type && x.RoundTypeOrderNumber == modelRound.TypeOrderNumber && x.RaceOrderNumber == modelRace.OrderNumber && x.EventTimeTableItemType == Model.Enums.EventTimeTableItemType.Race).FirstOrDefault();
			}

			if (modelEventTimeTableDetailedItem != null)
			{
				// The "h:mm:ss tt" format gives a 12-hour time plus the current culture's AM/PM
				// designator. Example: a start at 14:05:09 gives "2:05:09 PM :: ". With no
				// matching item the text stays empty.
				timeGiven = modelEventTimeTableDetailedItem.StartDateTime.ToString("h:mm:ss tt") + " :: ";
			}

			// Unlike a race entry's RoundDisplay, this one holds only the round letter/type text,
			// without the race number or class name.
			Race serviceRace = new Race()
			{
				LID = modelRace.LID,
				RoundLID = modelRace.RoundLID,
				StartMicrosecondsUTC = modelRace.StartMicrosecondsUTC,
				IsComplete = modelRace.IsComplete,
				EndMicrosecondsUTC = modelRace.EndMicrosecondsUTC,
				MainLetter = modelRace.MainLetter,
				MainNumber = modelRace.MainNumber,
				MultiMainCount = modelRace.MultiMainCount,
				OrderNumber = modelRace.OrderNumber,
				RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(modelRound.Type, modelRound.TypeOrderNumber),
				RaceClassName = modelRaceClass.Name,
				RaceClassColor = modelRaceClass.Color,
				RaceInformation = DisplayHelper.RaceInformationDisplay(modelRace, true),
				ClassNotes = modelRaceClass.Notes,
				RaceLengthDisplay = raceLengthDisplay,
				RaceDetailedTimeTableTime = timeGiven
			};

			return serviceRace;
		}
	}
}
