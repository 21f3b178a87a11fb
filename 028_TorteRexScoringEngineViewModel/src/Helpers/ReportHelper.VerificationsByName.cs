/*
 * Builds the data for the event verification report. It loads the event's pre-registered or
 * registered entries, optionally drops alternates, and loads drivers, profiles, car information,
 * primary transponders and in-use rentals for all of them up front. Each registration becomes one
 * EventVerificationList row, filled from those lists, with only the race class fetched per row.
 * The rows are sorted by the chosen sort type and numbered from 1 in that order. They are then
 * packed into a ReportData with the RDLC file name, one data set, column visibility parameters and
 * the global event parameters.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Color = System.Drawing.Color;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static partial class ReportHelper
	{

		#region Event Verification

		/// <summary>
		/// Returns the driver list report by driver name.
		/// </summary>
		/// <param name="eventLID">Event LID.</param>
		/// <param name="nameDisplayOrder">Name display order.</param>
		/// <returns>Report Data.</returns>
		public static ReportData GetEventVerificationsReportByNameData(long eventLID, NameDisplayOrder nameDisplayOrder, EventRegistrationSortType eventRegistrationSortType, EventRegistrationDetailColumnType eventRegistrationDetailColumnType, bool isAlternatesVisible, bool isPaidColumnVisible, bool isDriverCountryFlagsAndAbbreviations, bool isUsingRegistrationNumbers, bool isUsingPermanentCarNumbers)
		{
			var report = new ReportData();

			var itemSource = new List<EventVerificationList>();

			var eventObject = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
			// Every later lookup is keyed by these registrations, so filtering them here also
			// narrows the drivers, profiles and transponders loaded below.
			var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsPreRegisteredOrIsRegisteredForEventFilterRaceClass(eventObject.LID);

			if (isAlternatesVisible == false)
			{
				eventRegistrations = eventRegistrations.Where(x => x.IsAlternate == false).ToList();
			}

			// A driver entered in two classes appears twice here and gets two report rows, one per
			// registration.
			var driverLIDList = eventRegistrations.Select(x => x.DriverLID).ToList();

			var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDList);
			var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDList);
			var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDList);
			var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
			// These are fetched by registration LID but matched below by driver, class and
			// transponder type.
			var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
			var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(eventLID);

			foreach (var eventRegistration in eventRegistrations)
			{
				var promoterVerification = new EventVerificationList();

				// FirstOrDefault takes the first match when several records share the key.
				var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
				var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

				// Without a profile, Email and PhoneNumber are never assigned, so an Email or
				// PhoneNumber detail column stays at the row's default for that driver.
				if (driverProfile != null)
				{
					if (isDriverCountryFlagsAndAbbreviations == true)
					{
						if (driverProfile.CountryID != null)
						{
							var country = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
						}
					}

					promoterVerification.Email = driverProfile.Email;
					promoterVerification.PhoneNumber = driverProfile.PhoneNumber;
				}

				promoterVerification.FirstName = driver.FirstName;
				promoterVerification.LastName = driver.LastName;
				promoterVerification.NickName = driver.NickName;

				string registrationNumber = null;

				// The event's own setting decides this. When it is off, the row's registration
				// number is null, DisplayName is built without one, and a RegistrationNumber sort
				// sees only nulls.
				if (eventObject.IsUsingRegistrationNumbers == true)
				{
					registrationNumber = eventRegistration.RegistrationNumber;
				}

				promoterVerification.RegistrationNumber = registrationNumber;

				promoterVerification.DisplayName = DisplayHelper.DriverNameDisplay(driver, registrationNumber: registrationNumber, nameDisplayOrder: nameDisplayOrder);

				// This is the only lookup made once per row instead of from the preloaded lists.
				var raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(eventRegistration.RaceClassLID);

				promoterVerification.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color);
				promoterVerification.RaceClassName = raceClass.Name;

				// ColumnDetail copies a field assigned above, so this switch must stay after the
				// profile block.
				switch (eventRegistrationDetailColumnType)
				{
					case EventRegistrationDetailColumnType.Email:
						promoterVerification.ColumnDetail = promoterVerification.Email;
						break;
					case EventRegistrationDetailColumnType.PhoneNumber:
						promoterVerification.ColumnDetail = promoterVerification.PhoneNumber;
						break;
					case EventRegistrationDetailColumnType.None:
					default:
						promoterVerification.ColumnDetail = string.Empty;
						break;
				}

				var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();

				// The permanent number is copied only when a car information record exists for
				// this driver and class.
				if (driverRaceClassCarInformation != null)
				{
					promoterVerification.PermanentCarNumber = eventRegistration.PermanentNumber;
				}

				// Only Timer-type transponders are matched here. GPS ones are handled separately
				// below.
				var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.Timer).FirstOrDefault();
				var eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.Timer).FirstOrDefault();

				// A rental in use takes precedence. A driver who owns a timer transponder but has
				// a rental active for this event shows the rental.
				if (eventDriverRaceClassTransponderRental != null)
				{
					promoterVerification.TransponderNumber = DisplayHelper.TransponderRentalDisplay(eventDriverRaceClassTransponderRental.Color, eventDriverRaceClassTransponderRental.Number);
				}

				else if (driverRaceClassTransponder != null)
				{
					promoterVerification.TransponderNumber = DisplayHelper.DriverTransponderDisplay(driverRaceClassTransponder.TransponderNumber, driverRaceClassTransponder.CarID);
				}

				// This repeats the timer logic for GPS transponders, with the same rule that a
				// rental wins over an owned one.
				var driverRaceClassGPSTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPS).FirstOrDefault();
				var eventDriverRaceClassGPSTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPS).FirstOrDefault();

				if (eventDriverRaceClassGPSTransponderRental != null)
				{
					promoterVerification.GPSTransponderNumber = DisplayHelper.TransponderRentalDisplay(eventDriverRaceClassGPSTransponderRental.Color, eventDriverRaceClassGPSTransponderRental.Number);
				}

				else if (driverRaceClassGPSTransponder != null)
				{
					promoterVerification.GPSTransponderNumber = DisplayHelper.DriverTransponderDisplay(driverRaceClassGPSTransponder.TransponderNumber, driverRaceClassGPSTransponder.CarID);
				}

				promoterVerification.IsRegistered = eventRegistration.IsRegistered;
				promoterVerification.IsPaid = eventRegistration.IsPaid;

				itemSource.Add(promoterVerification);
			}

			if (itemSource.Count > 0)
			{
				// OrderBy is stable, so rows with equal keys keep registration order. Any sort
				// type not listed leaves that order unchanged.
				switch (eventRegistrationSortType)
				{
					case EventRegistrationSortType.FirstNameLastName:
						itemSource = itemSource.OrderBy(x => x.FirstName).ThenBy(x => x.LastName).ToList();
						break;
					case EventRegistrationSortType.LastNameFirstName:
						itemSource = itemSource.OrderBy(x => x.LastName).ThenBy(x => x.FirstName).ToList();
						break;
					case EventRegistrationSortType.NickName:
						itemSource = itemSource.OrderBy(x => x.NickName).ToList();
						break;
					case EventRegistrationSortType.RegistrationNumber:
						// The sort key comes from the registration number converted through
						// SortingHelper, not from the raw string.
						itemSource = itemSource.OrderBy(x => SortingHelper.ConvertPermanentNumberToSortPermanentNumber(x.RegistrationNumber)).ToList();
						break;
					default:
						break;
				}
			}

			// Numbers are assigned only after sorting, so they follow the displayed order. The
			// third row shown gets "3".
			var number = 1;

			foreach (var eventVerificationList in itemSource)
			{
				eventVerificationList.Number = number.ToString();
				number++;
			}

			report.ReportFileName = "EventVerificationReportByName.rdlc";
			report.IsLandscape = false;

			report.ReportDataSources = new Dictionary<string, object>();
			report.ReportDataSources.Add("EventVerificationListDataSet", itemSource);

			report.SubreportDataSources = new Dictionary<string, object>();

			report.Parameters = new Dictionary<string, string>();
			// Boolean ToString yields "True" or "False", while the lines below write lowercase
			// "true" or "false".
			report.Parameters.Add("IsPermanentCarNumberVisible", isUsingPermanentCarNumbers.ToString());
			report.Parameters.Add("IsPaidColumnVisible", isPaidColumnVisible.ToString());
			report.Parameters.Add("ColumnDetail", ReturnEventRegistrationDetailColumn(eventRegistrationDetailColumnType));
			// Only None hides the detail column. Email, PhoneNumber and any other value show it.
			report.Parameters.Add("IsColumnDetailVisible", eventRegistrationDetailColumnType == EventRegistrationDetailColumnType.None ? "false" : "true");
			report.Parameters.Add("IsColumnGPSVisible", ScoringEngineGlobal.IsGPSAddOnAvailable ? "true" : "false");

			// This adds the shared event-level parameters to the same report after the
			// report-specific ones.
			PopulateGlobalParameters(report, eventObject);

			// For an eventLID of 42, this gives "EventVerification-Event42".
			report.ExportFileName = string.Format("EventVerification-Event{0}", eventLID);

			return report;
		}

		#endregion
	}
}
