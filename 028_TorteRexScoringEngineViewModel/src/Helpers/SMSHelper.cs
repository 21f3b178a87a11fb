/*
 * Builds plain-text result messages for practice sessions, circuit races and drag races, and hands
 * each one to the cloud worker as an SMS request addressed to a driver's profile phone number.
 * Each sender loads its records through the global data manager or report helper and returns
 * without sending when a required record is missing. Every recipient number first passes through
 * PhoneNumberToSMS, and a driver without a usable number is skipped. The drag race senders read a
 * prebuilt report data set and its visibility parameters, so the SMS lines follow the report's
 * optional columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Cloud.Objects.Methods.NotificationSendSMS;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static class SMSHelper
	{
		/// <summary>
		/// Works from the live view model instead of stored records, so the driver and class names
		/// come straight from it and no Driver or RaceClass lookup is needed.
		/// </summary>
		public static void SendPracticeSessionInMemory(PracticeSessionLiveViewModel practiceSessionLiveViewModel)
		{
			if (practiceSessionLiveViewModel == null)
			{
				return;
			}

			// A session with no completed laps has no result to report, so nothing is sent.
			if (practiceSessionLiveViewModel.CompletedLaps == 0)
			{
				return;
			}

			if (practiceSessionLiveViewModel.DriverLID == null)
			{
				return;
			}

			string driverPhoneNumber;

			// driver
			{
				DriverProfile driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID
				(
					practiceSessionLiveViewModel.DriverLID.Value
				);

				// A missing profile yields a null number, which PhoneNumberToSMS rejects, so
				// drivers without a profile get no message.
				if (!SMSHelper.PhoneNumberToSMS(driverProfile?.PhoneNumber, out driverPhoneNumber))
				{
					return;
				}
			}

			// Lines are joined with Environment.NewLine, and the end time is converted from UTC
			// microseconds to local time before formatting with the global format string.
			NotificationSendSMSRequest driverSMSRequest = new NotificationSendSMSRequest
			{
				to = driverPhoneNumber,

				msg = "PRACTICE SESSION RESULT" + Environment.NewLine +
					practiceSessionLiveViewModel.DriverName + Environment.NewLine +
					practiceSessionLiveViewModel.RaceClassName + Environment.NewLine +
					TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSessionLiveViewModel.EndMicrosecondsUTC).ToString(ScoringEngineGlobal.DateTimeFormatString) + Environment.NewLine +
					"Result: " + DisplayHelper.RaceResult(false, practiceSessionLiveViewModel.CompletedLaps, practiceSessionLiveViewModel.CompletedTime, false, false, false, null, true) + Environment.NewLine +
					"Fast Lap: " + DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.FastestLap, 3, string.Empty) + Environment.NewLine +
					"Avg Lap: " + DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.AverageLap, 3, string.Empty) + Environment.NewLine +
					"Top 2 Consec: " + DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.Top2Consecutive, 3, string.Empty) + Environment.NewLine +
					"Top 3 Consec: " + DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.Top3Consecutive, 3, string.Empty),

				type = 1,
			};

			// Sending is delegated to the cloud worker, and this method reports nothing about
			// delivery.
			ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(driverSMSRequest);
		}

		/// <summary>
		/// Stored-record counterpart of SendPracticeSessionInMemory: it loads the session, driver
		/// and class by id and builds the same message layout.
		/// </summary>
		public static void SendPracticeSession(long practiceSessionLID)
		{
			PracticeSession practiceSession = ScoringEngineGlobal.DataManager.GetPracticeSession(practiceSessionLID);

			if (practiceSession == null || practiceSession.DriverLID == null)
			{
				return;
			}

			if (practiceSession.CompletedLaps == 0)
			{
				return;
			}

			// The Driver record is needed for the name line, so a missing driver stops the send
			// even when a phone number exists.
			Driver driver = ScoringEngineGlobal.DataManager.GetDriver(practiceSession.DriverLID.Value);

			if (driver == null)
			{
				return;
			}

			string driverPhoneNumber;

			// driver
			{
				DriverProfile driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID
				(
					practiceSession.DriverLID.Value
				);

				if (!SMSHelper.PhoneNumberToSMS(driverProfile?.PhoneNumber, out driverPhoneNumber))
				{
					return;
				}
			}

			// A null class id is passed as 0, and a missing class does not stop the send; the
			// message falls back to "Unknown Class".
			RaceClass raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(practiceSession.RaceClassLID ?? 0);

			NotificationSendSMSRequest driverSMSRequest = new NotificationSendSMSRequest
			{
				to = driverPhoneNumber,

				msg = "PRACTICE SESSION RESULT" + Environment.NewLine +
					DisplayHelper.DriverNameDisplay(driver) + Environment.NewLine +
					(raceClass != null ? raceClass.Name : "Unknown Class") + Environment.NewLine +
					TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSession.EndMicrosecondsUTC).ToString(ScoringEngineGlobal.DateTimeFormatString) + Environment.NewLine +
					"Result: " + DisplayHelper.RaceResult(false, practiceSession.CompletedLaps, practiceSession.CompletedTime, false, false, false, null, true) + Environment.NewLine +
					"Fast Lap: " + DisplayHelper.ToSecondsString(practiceSession.FastestLap, 3, string.Empty) + Environment.NewLine +
					"Avg Lap: " + DisplayHelper.ToSecondsString(practiceSession.AverageLap, 3, string.Empty) + Environment.NewLine +
					"Top 2 Consec: " + DisplayHelper.ToSecondsString(practiceSession.Top2Consecutive, 3, string.Empty) + Environment.NewLine +
					"Top 3 Consec: " + DisplayHelper.ToSecondsString(practiceSession.Top3Consecutive, 3, string.Empty),

				type = 1,
			};

			ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(driverSMSRequest);
		}

		/// <summary>
		/// Sends one SMS per race entry, or only to the entry of driverLID when it is given.
		/// </summary>
		public static void SendRaceResult(long raceLID, long? driverLID = null)
		{
			Race race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

			// A race without an end time is not reported, and this guard also makes the later
			// EndMicrosecondsUTC.Value read valid.
			if (race == null || race.EndMicrosecondsUTC == null)
			{
				return;
			}

			Round round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

			if (round == null)
			{
				return;
			}

			List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(raceLID);

			if (raceEntries.Count == 0)
			{
				return;
			}

			// Related records are loaded in batches once (entries to registrations to drivers to
			// profiles, and registrations to classes), then matched in memory for each entry.
			List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList
			(
				raceEntries.Select(x => x.EventRegistrationLID).ToList()
			);

			List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList
			(
				eventRegistrations.Select(x => x.LID).ToList()
			);

			List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList
			(
				drivers.Select(x => x.LID).ToList()
			);

			List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList
			(
				eventRegistrations.Select(x => x.RaceClassLID).ToList()
			);

			// Each missing link in an entry's chain skips only that entry, so the other drivers
			// still get their messages.
			foreach (RaceEntry raceEntry in raceEntries)
			{
				EventRegistration eventRegistration = eventRegistrations
					.Where(x => x.LID == raceEntry.EventRegistrationLID)
					.FirstOrDefault();

				if (eventRegistration == null)
				{
					continue;
				}

				Driver driver = drivers
					.Where(x => x.LID == eventRegistration.DriverLID)
					.FirstOrDefault();

				if (driver == null)
				{
					continue;
				}

				// With driverLID 42 and entries for drivers 17 and 42, only driver 42's entry gets
				// past this check.
				if (driverLID != null && driver.LID != driverLID)
				{
					continue;
				}

				if (!SMSHelper.PhoneNumberToSMS
				(
					driverProfiles
						.Where(x => x.DriverLID == driver.LID)
						.FirstOrDefault()
						?.PhoneNumber,
					out string driverPhoneNumber
				))
				{
					continue;
				}

				RaceClass raceClass = raceClasses
					.Where(x => x.LID == eventRegistration.RaceClassLID)
					.FirstOrDefault();

				// Unlike the practice session path, a missing class skips the entry here instead
				// of falling back to a placeholder name.
				if (raceClass == null)
				{
					continue;
				}

				// Adds the round and race identification and the overall final position to the
				// practice-style result lines.
				NotificationSendSMSRequest driverSMSRequest = new NotificationSendSMSRequest
				{
					to = driverPhoneNumber,

					msg = "TORTEREX RACE RESULT" + Environment.NewLine +
						DisplayHelper.DriverNameDisplay(driver) + Environment.NewLine +
						raceClass.Name + Environment.NewLine +
						DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber) + " Race " + race.OrderNumber.ToString() + " " + DisplayHelper.RaceInformationDisplay(race, true) + Environment.NewLine +
						TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(race.EndMicrosecondsUTC.Value).ToString(ScoringEngineGlobal.DateTimeFormatString) + Environment.NewLine +
						"Final Position Overall: " + raceEntry.FinalPositionOverall + Environment.NewLine +
						"Result: " + DisplayHelper.RaceResult(false, raceEntry.CompletedLaps, raceEntry.CompletedTime, false, false, false, null, true) + Environment.NewLine +
						"Fast Lap: " + DisplayHelper.ToSecondsString(raceEntry.FastestLap, 3, string.Empty) + Environment.NewLine +
						"Avg Lap: " + DisplayHelper.ToSecondsString(raceEntry.AverageLap, 3, string.Empty) + Environment.NewLine +
						"Top 2 Consec: " + DisplayHelper.ToSecondsString(raceEntry.Top2Consecutive, 3, string.Empty) + Environment.NewLine +
						"Top 3 Consec: " + DisplayHelper.ToSecondsString(raceEntry.Top3Consecutive, 3, string.Empty),

					type = 1,
				};

				ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(driverSMSRequest);
			}
		}

		/// <summary>
		/// Either lane's session id may be null. Both lanes come from one report row and are
		/// messaged independently.
		/// </summary>
		public static void SendDragRacePracticeSession(long? leftPracticeSessionLID, long? rightPracticeSessionLID)
		{
			TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetDragRacePracticeSessionsReportData
			(
				leftPracticeSessionLID,
				rightPracticeSessionLID,
				ScoringEngineGlobal.DragRaceResultFirstRowDisplayType
			);

			// Only the first row of the data set is read, and it carries the left and right lane
			// values side by side.
			TorteRex.Reporting.Objects.ReportObjects.DragRaceResultList dragRaceResultList =
				(reportData.ReportDataSources["DragRaceResultListDataSet"] as List<TorteRex.Reporting.Objects.ReportObjects.DragRaceResultList>)[0];

			// These report parameters decide which optional lines appear, so the SMS shows the
			// same fields as the report.
			bool isDialInVisible = System.Convert.ToBoolean(reportData.Parameters["IsDialInVisible"]);
			bool isSixtyFootTimeVisible = System.Convert.ToBoolean(reportData.Parameters["IsSixtyFootTimeVisible"]);
			bool isMidETVisible = System.Convert.ToBoolean(reportData.Parameters["IsMidETVisible"]);
			bool isSpeedTrapVisible = System.Convert.ToBoolean(reportData.Parameters["IsSpeedTrapVisible"]);
			string firstRowDisplayTypeDisplayString = reportData.Parameters["FirstRowDisplayTypeDisplay"];
			// The next-race line is added only when the lane has non-blank next-race text.
			// Otherwise the message ends after the Lane Status line.
			string leftNextRaceInformationDisplay = string.IsNullOrWhiteSpace(dragRaceResultList.LeftNextRace)
				? string.Empty
				: "Next Race: " + dragRaceResultList.LeftNextRace;
			string rightNextRaceInformationDisplay = string.IsNullOrWhiteSpace(dragRaceResultList.RightNextRace)
				? string.Empty
				: "Next Race: " + dragRaceResultList.RightNextRace;

			// A lane whose driver has no profile or no usable number is skipped without affecting
			// the other lane.
			if (SMSHelper.PhoneNumberToSMS
			(
				ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(dragRaceResultList.LeftDriverLID)?.PhoneNumber,
				out string leftPhoneNumber
			))
			{
				// Each optional line carries its own newline, so a hidden field leaves no blank
				// line. The trap label uses the speed unit in upper case.
				NotificationSendSMSRequest leftDriverSMSRequest = new NotificationSendSMSRequest
				{
					to = leftPhoneNumber,

					msg = "TORTEREX DRAG RACE RESULT" + Environment.NewLine +
						firstRowDisplayTypeDisplayString + ": " + dragRaceResultList.LeftFirstRowDisplay + Environment.NewLine +
						(isDialInVisible ? "Dial-In: " + dragRaceResultList.LeftDialInTime + Environment.NewLine : string.Empty) +
						"Reaction Time: " + dragRaceResultList.LeftReactionTime + Environment.NewLine +
						(isSixtyFootTimeVisible ? "60 Foot Line: " + dragRaceResultList.LeftSixtyFootTime + Environment.NewLine : string.Empty) +
						(isMidETVisible ? "Mid ET: " + dragRaceResultList.LeftMidElapsedTime + Environment.NewLine : string.Empty) +
						(isSpeedTrapVisible ? "Trap " + DisplayHelper.MeasurementUnitTypeSpeedDisplay().ToUpper() + ": " + dragRaceResultList.LeftSpeedTrap + Environment.NewLine : string.Empty) +
						"Elapsed Time: " + dragRaceResultList.LeftElapsedTime + Environment.NewLine +
						"Lane Status: " + dragRaceResultList.LeftLaneStatus + Environment.NewLine +
						leftNextRaceInformationDisplay,

					type = 1,
				};

				ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(leftDriverSMSRequest);
			}

			// The right lane mirrors the left, using the right-hand fields of the same row.
			if (SMSHelper.PhoneNumberToSMS
			(
				ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(dragRaceResultList.RightDriverLID)?.PhoneNumber,
				out string rightPhoneNumber
			))
			{
				NotificationSendSMSRequest rightDriverSMSRequest = new NotificationSendSMSRequest
				{
					to = rightPhoneNumber,

					msg = "TORTEREX DRAG RACE RESULT" + Environment.NewLine +
						firstRowDisplayTypeDisplayString + ": " + dragRaceResultList.RightFirstRowDisplay + Environment.NewLine +
						(isDialInVisible ? "Dial-In: " + dragRaceResultList.RightDialInTime + Environment.NewLine : string.Empty) +
						"Reaction Time: " + dragRaceResultList.RightReactionTime + Environment.NewLine +
						(isSixtyFootTimeVisible ? "60 Foot Line: " + dragRaceResultList.RightSixtyFootTime + Environment.NewLine : string.Empty) +
						(isMidETVisible ? "Mid ET: " + dragRaceResultList.RightMidElapsedTime + Environment.NewLine : string.Empty) +
						(isSpeedTrapVisible ? "Trap " + DisplayHelper.MeasurementUnitTypeSpeedDisplay().ToUpper() + ": " + dragRaceResultList.RightSpeedTrap + Environment.NewLine : string.Empty) +
						"Elapsed Time: " + dragRaceResultList.RightElapsedTime + Environment.NewLine +
						"Lane Status: " + dragRaceResultList.RightLaneStatus + Environment.NewLine +
						rightNextRaceInformationDisplay,

					type = 1,
				};

				ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(rightDriverSMSRequest);
			}
		}

		/// <summary>
		/// Per-race version of the drag result SMS. An optional driverLID limits sending to the
		/// lane whose profile belongs to that driver.
		/// </summary>
		public static void SendDragRaceResult(long raceLID, long? driverLID = null)
		{
			TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetDragRaceResultReportData
			(
				raceLID,
				ScoringEngineGlobal.DragRaceResultFirstRowDisplayType
			);

			TorteRex.Reporting.Objects.ReportObjects.DragRaceResultList dragRaceResultList =
				(reportData.ReportDataSources["DragRaceResultListDataSet"] as List<TorteRex.Reporting.Objects.ReportObjects.DragRaceResultList>)[0];

			bool isDialInVisible = System.Convert.ToBoolean(reportData.Parameters["IsDialInVisible"]);
			bool isSixtyFootTimeVisible = System.Convert.ToBoolean(reportData.Parameters["IsSixtyFootTimeVisible"]);
			bool isMidETVisible = System.Convert.ToBoolean(reportData.Parameters["IsMidETVisible"]);
			bool isSpeedTrapVisible = System.Convert.ToBoolean(reportData.Parameters["IsSpeedTrapVisible"]);
			string firstRowDisplayTypeDisplayString = reportData.Parameters["FirstRowDisplayTypeDisplay"];
			string leftNextRaceInformationDisplay = string.IsNullOrWhiteSpace(dragRaceResultList.LeftNextRace)
				? string.Empty
				: "Next Race: " + dragRaceResultList.LeftNextRace;
			DriverProfile leftDriverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(dragRaceResultList.LeftDriverLID);

			// Clearing a profile that belongs to another driver makes PhoneNumberToSMS fail, so
			// that lane is skipped. With no filter, both lanes are messaged.
			if (driverLID != null)
			{
				if (leftDriverProfile != null && leftDriverProfile.DriverLID != driverLID)
				{
					leftDriverProfile = null;
				}
			}

			if (SMSHelper.PhoneNumberToSMS(leftDriverProfile?.PhoneNumber, out string leftPhoneNumber))
			{
				NotificationSendSMSRequest leftDriverSMSRequest = new NotificationSendSMSRequest
				{
					to = leftPhoneNumber,

					msg = "TORTEREX DRAG RACE RESULT" + Environment.NewLine +
						firstRowDisplayTypeDisplayString + ": " + dragRaceResultList.LeftFirstRowDisplay + Environment.NewLine +
						(isDialInVisible ? "Dial-In: " + dragRaceResultList.LeftDialInTime + Environment.NewLine : string.Empty) +
						"Reaction Time: " + dragRaceResultList.LeftReactionTime + Environment.NewLine +
						(isSixtyFootTimeVisible ? "60 Foot Line: " + dragRaceResultList.LeftSixtyFootTime + Environment.NewLine : string.Empty) +
						(isMidETVisible ? "Mid ET: " + dragRaceResultList.LeftMidElapsedTime + Environment.NewLine : string.Empty) +
						(isSpeedTrapVisible ? "Trap " + DisplayHelper.MeasurementUnitTypeSpeedDisplay().ToUpper() + ": " + dragRaceResultList.LeftSpeedTrap + Environment.NewLine : string.Empty) +
						"Elapsed Time: " + dragRaceResultList.LeftElapsedTime + Environment.NewLine +
						"Lane Status: " + dragRaceResultList.LeftLaneStatus + Environment.NewLine +
						leftNextRaceInformationDisplay,

					type = 1,
				};

				ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(leftDriverSMSRequest);
			}

			// The right lane is prepared only after the left lane's request has been handed off,
			// and it goes through the same driver filter.
			string rightNextRaceInformationDisplay = string.IsNullOrWhiteSpace(dragRaceResultList.RightNextRace)
				? string.Empty
				: "Next Race: " + dragRaceResultList.RightNextRace;
			DriverProfile rightDriverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(dragRaceResultList.RightDriverLID);

			if (driverLID != null)
			{
				if (rightDriverProfile != null && rightDriverProfile.DriverLID != driverLID)
				{
					rightDriverProfile = null;
				}
			}

			if (SMSHelper.PhoneNumberToSMS(rightDriverProfile?.PhoneNumber, out string rightPhoneNumber))
			{
				NotificationSendSMSRequest rightDriverSMSRequest = new NotificationSendSMSRequest
				{
					to = rightPhoneNumber,

					msg = "TORTEREX DRAG RACE RESULT" + Environment.NewLine +
						firstRowDisplayTypeDisplayString + ": " + dragRaceResultList.RightFirstRowDisplay + Environment.NewLine +
						(isDialInVisible ? "Dial-In: " + dragRaceResultList.RightDialInTime + Environment.NewLine : string.Empty) +
						"Reaction Time: " + dragRaceResultList.RightReactionTime + Environment.NewLine +
						(isSixtyFootTimeVisible ? "60 Foot Line: " + dragRaceResultList.RightSixtyFootTime + Environment.NewLine : string.Empty) +
						(isMidETVisible ? "Mid ET: " + dragRaceResultList.RightMidElapsedTime + Environment.NewLine : string.Empty) +
						(isSpeedTrapVisible ? "Trap " + DisplayHelper.MeasurementUnitTypeSpeedDisplay().ToUpper() + ": " + dragRaceResultList.RightSpeedTrap + Environment.NewLine : string.Empty) +
						"Elapsed Time: " + dragRaceResultList.RightElapsedTime + Environment.NewLine +
						"Lane Status: " + dragRaceResultList.RightLaneStatus + Environment.NewLine +
						rightNextRaceInformationDisplay,

					type = 1,
				};

				ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(rightDriverSMSRequest);
			}
		}

		/// <summary>
		/// Normalises a list of numbers in order and drops the unusable ones. For example, "+1 (23)
		/// 45", "" and null give the single result "+12345". Null input gives an empty list.
		/// </summary>
		public static List<string> PhoneNumbersToSMSPhoneNumbers(List<string> phoneNumbers)
		{
			List<string> smsPhoneNumbers = new List<string>();

			if (phoneNumbers == null)
			{
				return new List<string>();
			}

			foreach (string phoneNumber in phoneNumbers)
			{
				if (SMSHelper.PhoneNumberToSMS(phoneNumber, out string smsPhoneNumber))
				{
					smsPhoneNumbers.Add(smsPhoneNumber);
				}
			}

			return smsPhoneNumbers;
		}

		/// <summary>
		/// Normalises a number for SMS by trimming it, remembering a leading plus, keeping only
		/// digits and putting the plus back. For example, "  +44 (0) 12-34 " becomes "+4401234". It
		/// returns false for null, blank or digit-free input.
		/// </summary>
		public static bool PhoneNumberToSMS(string phoneNumber, out string toPhoneNumber)
		{
			// Assigned first so the out value is null on every false return, including the catch
			// path.
			toPhoneNumber = null;

			try
			{
				if (string.IsNullOrWhiteSpace(phoneNumber))
				{
					return false;
				}

				phoneNumber = phoneNumber.Trim();
				// The plus is checked after trimming so leading spaces don't hide it. A plus
				// anywhere else is dropped with the other non-digits.
				bool hasPlusSign = phoneNumber.StartsWith("+");

				string digitsOnly = new string(phoneNumber.Where(char.IsDigit).ToArray());

				if (string.IsNullOrEmpty(digitsOnly))
				{
					return false;
				}

				toPhoneNumber = (hasPlusSign ? "+" : "") + digitsOnly;
				return true;
			}
			catch
			{
				// Any exception during normalisation is reported as an unusable number, not passed
				// to the caller.
				return false;
			}
		}
	}
}
