/*
 * Converts local scoring data into the request objects the cloud client sends, and writes cloud
 * lookup data back into the local database. GenerateCloudPracticeSession turns one practice
 * session, its laps and its sectors into a nested upload object, using
 * DetermineIfPracticeSessionIsActive to set the active flag. ReLogin and the two Force…RecordSync
 * methods build a request and hand it to ScoringEngineGlobal.CloudWorker. UpdateGlobalTables
 * fetches the global tables and passes each list it receives to its own UpdateInsert… method. Each
 * of those methods updates rows that already exist by ID, creates the rest, and then stamps the
 * new global table version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class CloudHelper
{
	/// <summary>
	/// It is public and static but not readonly, so any assignment to it changes the value for
	/// every later reader in the process.
	/// </summary>
	public static string LiveRCAPIURI = "http://upload.liverc.com";

	/// <summary>
	/// Builds the upload object field by field from the model session. The lap and sector lists are
	/// expected to belong to this session already; no filtering by session happens here. Any
	/// exception inside the try block is reported and swallowed, so the caller always gets an
	/// object back, which may be only partly filled.
	/// </summary>
	private static Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSession GenerateCloudPracticeSession(PracticeSession modelPracticeSession, List<PracticeLap> modelPracticeLapsForModelPracticeSession, List<PracticeSector> modelPracticeSectorsForModelPracticeSession, Track modelTrackForModelPracticeSession, RaceClass modelRaceClassForModelPracticeSession, Driver modelDriverForModelPracticeSession)
	{
		Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSession cloudPracticeSession = new Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSession();

		// The track is dereferenced without a null check, unlike the driver and class, so a null
		// track raises an exception that the catch below reports.
		try {
			// A model ID that is still null, such as a record never saved, is sent as 0.
			cloudPracticeSession.id = modelPracticeSession.ID == null ? 0 : modelPracticeSession.ID.Value;
			cloudPracticeSession.guid = modelPracticeSession.GUID;
			// The cloud fields use 1 and 0 for booleans. The same pattern is used for the
			// disqualified, false start and lap valid flags below.
			cloudPracticeSession.is_active = DetermineIfPracticeSessionIsActive(modelPracticeSession) == true ? 1 : 0;
			cloudPracticeSession.track_id = modelTrackForModelPracticeSession.ID == null ? 0 : modelTrackForModelPracticeSession.ID.Value;
			cloudPracticeSession.transponder_number = modelPracticeSession.TransponderNumber;
			cloudPracticeSession.car_id = modelPracticeSession.CarID;
			cloudPracticeSession.video_frequency = modelPracticeSession.VideoFrequency;
			// A missing driver and a driver with a null ID are both sent as 0. The class ID on the
			// next line follows the same rule.
			cloudPracticeSession.driver_id = modelDriverForModelPracticeSession == null ? 0 : modelDriverForModelPracticeSession.ID == null ? 0 : modelDriverForModelPracticeSession.ID.Value;
			cloudPracticeSession.class_id = modelRaceClassForModelPracticeSession == null ? 0 : modelRaceClassForModelPracticeSession.ID == null ? 0 : modelRaceClassForModelPracticeSession.ID.Value;
			// These session bounds use the converter without a UTC offset, while lap times further
			// down use ConvertMicrosecondsUTCToDateTimeLocal.
			cloudPracticeSession.start_date_time = TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(modelPracticeSession.StartMicrosecondsUTC);
			cloudPracticeSession.end_date_time = TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(modelPracticeSession.EndMicrosecondsUTC);
			// Rounding the minimum down and the maximum up can only widen the lap window to whole
			// seconds. For example, limits of 2.4 and 9.1 are sent as 2 and 10.
			cloudPracticeSession.min_lap_time = (long)Math.Floor(modelPracticeSession.MinimumLapTimeSeconds);
			cloudPracticeSession.max_lap_time = (long)Math.Ceiling(modelPracticeSession.MaximumLapTimeSeconds);
			cloudPracticeSession.session_length = modelPracticeSession.CompletedTime;
			cloudPracticeSession.position = modelPracticeSession.FinalPositionOverall;
			cloudPracticeSession.position_in_class = modelPracticeSession.FinalPositionInClass;
			cloudPracticeSession.is_disqualified = modelPracticeSession.IsDisqualified == true ? 1 : 0;
			cloudPracticeSession.is_false_start = modelPracticeSession.IsFalseStart == true ? 1 : 0;
			cloudPracticeSession.dial_in_time = modelPracticeSession.DialInTime;
			cloudPracticeSession.reaction_time = modelPracticeSession.ReactionTime;
			cloudPracticeSession.sixty_foot_time = modelPracticeSession.SixtyFootTime;
			cloudPracticeSession.mid_elapsed_time = modelPracticeSession.MidElapsedTime;
			cloudPracticeSession.final_elapsed_time = modelPracticeSession.FinalElapsedTime;
			cloudPracticeSession.fastest_lap = modelPracticeSession.FastestLap;
			cloudPracticeSession.avg_lap = modelPracticeSession.AverageLap;
			cloudPracticeSession.num_laps = modelPracticeSession.CompletedLaps;
			cloudPracticeSession.avg_top_5 = modelPracticeSession.Top5Average;
			cloudPracticeSession.avg_top_10 = modelPracticeSession.Top10Average;
			cloudPracticeSession.avg_top_15 = modelPracticeSession.Top15Average;
			cloudPracticeSession.top_2_consecutive = modelPracticeSession.Top2Consecutive;
			cloudPracticeSession.top_3_consecutive = modelPracticeSession.Top3Consecutive;
			cloudPracticeSession.std_deviation = modelPracticeSession.StandardDeviation;
			cloudPracticeSession.consistency = modelPracticeSession.ConsistencyPercent;
			// The list is created even when there are no laps, so an empty session is sent with an
			// empty lap list rather than null.
			cloudPracticeSession.laps = new List<Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSessionLap>();

			// OrderBy followed by ToList builds a new sorted list, so the caller's list keeps its
			// order and laps are sent by ascending LapNumber.
			modelPracticeLapsForModelPracticeSession = modelPracticeLapsForModelPracticeSession.OrderBy(x => x.LapNumber).ToList();

			foreach (PracticeLap modelPracticeLapForModelPracticeSession in modelPracticeLapsForModelPracticeSession) {
				Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSessionLap cloudPracticeLap = new Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSessionLap();
				cloudPracticeLap.lap_num = modelPracticeLapForModelPracticeSession.LapNumber;
				cloudPracticeLap.lap_time = modelPracticeLapForModelPracticeSession.LapTimeSeconds;
				// Date and time go out as two separate strings in the invariant culture. For
				// example, a lap at 1:05:09 PM local time on 3 July gives "07/03/yyyy" style date
				// text and "13:05:09".
				cloudPracticeLap.date = TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(modelPracticeLapForModelPracticeSession.MicrosecondsUTC).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
				cloudPracticeLap.time = TimingEngine.Helpers.TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(modelPracticeLapForModelPracticeSession.MicrosecondsUTC).ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
				cloudPracticeLap.is_valid = modelPracticeLapForModelPracticeSession.IsValid == true ? 1 : 0;
				cloudPracticeLap.segments = new List<Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSessionLapSegment>();

				// Sectors are matched to a lap by LapNumberFinish and added in the order they appear
				// in the list, without sorting by SectorNumber. A lap with no matching sectors is
				// still sent, with an empty segments list.
				var modelPracticeSectorsForPracticeLap = modelPracticeSectorsForModelPracticeSession.Where(x => x.LapNumberFinish == modelPracticeLapForModelPracticeSession.LapNumber).ToList();
				// Each sector is written with its own SectorNumber and SectorTimeSeconds. Sectors
				// whose LapNumberFinish matches no lap are never sent.
				foreach (PracticeSector modelPracticeSectorForPracticeLap in modelPracticeSectorsForPracticeLap) {
					Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSessionLapSegment cloudPracticeLapSegment = new Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.PracticeSessionLapSegment();
					cloudPracticeLapSegment.segment_num = modelPracticeSectorForPracticeLap.SectorNumber;
					cloudPracticeLapSegment.segment_time = modelPracticeSectorForPracticeLap.SectorTimeSeconds;

					cloudPracticeLap.segments.Add(cloudPracticeLapSegment);
				}

				cloudPracticeSession.laps.Add(cloudPracticeLap);
			}
		} catch (Exception exception) {
			// Only the first failure is reported, because the try block is exited. Laps already
			// added stay in the returned object.
			ScoringEngineGlobal.ShowErrorMessage("GenerateCloudPracticeSession Error", exception.ToString());
		}

		// Reached both after success and after a reported error.
		return cloudPracticeSession;
	}

	/// <summary>
	/// A null session counts as inactive, so the caller's active flag becomes 0.
	/// </summary>
	private static bool DetermineIfPracticeSessionIsActive(PracticeSession modelPracticeSession)
	{
		if (modelPracticeSession == null) return false;
		// A private session is always reported inactive, whatever its IsActive value says.
		if (modelPracticeSession.IsPrivate == true) return false;
		return modelPracticeSession.IsActive;
	}

	/// <summary>
	/// Maps each of the seven model editions to the cloud edition of the same name. Any other
	/// value, including a number cast into the enum, throws NotImplementedException.
	/// </summary>
	public static Cloud.Objects.Enums.SoftwareEdition ConvertFromModelSoftwareEditionToCloudSoftwareEdition(TorteRex.ScoringEngine.Model.Enums.SoftwareEdition modelSoftwareEdition)
	{
		switch (modelSoftwareEdition) {
			case Model.Enums.SoftwareEdition.BASIC:
				return Cloud.Objects.Enums.SoftwareEdition.BASIC;
			case Model.Enums.SoftwareEdition.STANDARD:
				return Cloud.Objects.Enums.SoftwareEdition.STANDARD;
			case Model.Enums.SoftwareEdition.PREMIUM:
				return Cloud.Objects.Enums.SoftwareEdition.PREMIUM;
			case Model.Enums.SoftwareEdition.ORGANIZATION:
				return Cloud.Objects.Enums.SoftwareEdition.ORGANIZATION;
			case Model.Enums.SoftwareEdition.ORGANIZATIONPLUS:
				return Cloud.Objects.Enums.SoftwareEdition.ORGANIZATIONPLUS;
			case Model.Enums.SoftwareEdition.WORKSTATION:
				return Cloud.Objects.Enums.SoftwareEdition.WORKSTATION;
			case Model.Enums.SoftwareEdition.TRIAL:
				return Cloud.Objects.Enums.SoftwareEdition.TRIAL;
			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Sends a fresh authentication request built from the stored global credentials and the
	/// details of this workstation. It returns true only when a response arrives with state 1. A
	/// null response, any other state, or any exception while building or sending the request gives
	/// false.
	/// </summary>
	public static bool ReLogin()
	{
		try {
			Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateRequest cloudAccountAuthenticateRequest = new Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateRequest();
			cloudAccountAuthenticateRequest.username = ScoringEngineGlobal.UserName;
			cloudAccountAuthenticateRequest.password = ScoringEngineGlobal.Password;
			cloudAccountAuthenticateRequest.mac_address_code = ScoringEngineGlobal.Workstation.MACAddressCode;
			cloudAccountAuthenticateRequest.workstation_name = ScoringEngineGlobal.Workstation.Name;
			// The OS type and product fields are fixed strings. Only the version numbers come from
			// the running system.
			cloudAccountAuthenticateRequest.os_type = "Windows";
			cloudAccountAuthenticateRequest.os_major_version = Environment.OSVersion.Version.Major;
			cloudAccountAuthenticateRequest.os_minor_version = Environment.OSVersion.Version.Minor;
			cloudAccountAuthenticateRequest.software_edition_id = (long)ScoringEngineGlobal.SoftwareEdition;
			cloudAccountAuthenticateRequest.software_version = ScoringEngineGlobal.VersionNumberWithRevision;
			// Only the whole hours of the current offset are sent, so a zone at UTC+5:30 is sent
			// as 5. The offset is taken for the present moment, so daylight saving time is
			// reflected.
			cloudAccountAuthenticateRequest.utc_offset = Model.Helpers.TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana().GetUtcOffset(DateTime.UtcNow).Hours;
			cloudAccountAuthenticateRequest.product = "TorteRex SE";
			// The primary screen size comes from WPF SystemParameters in device-independent units.
			// On a scaled display it can differ from the pixel resolution, for example 1536x864 on
			// a 1920x1080 screen at 125 %.
			cloudAccountAuthenticateRequest.screen_resolution = string.Format("{0}x{1}", System.Windows.SystemParameters.PrimaryScreenWidth, System.Windows.SystemParameters.PrimaryScreenHeight);
			Cloud.Objects.Methods.CloudResponse<Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateResponse> cloudAccountAuthenticateResponse = ScoringEngineGlobal.CloudWorker.SendAccountAuthenticateRequest(cloudAccountAuthenticateRequest);
			if (cloudAccountAuthenticateResponse?.state != 1) return false;
			return true;
		} catch {
			return false;
		}
	}

	/// <summary>
	/// Converts the track and returns whatever nullable record ID the cloud worker gives back for
	/// the forced sync.
	/// </summary>
	public static long? ForceTrackRecordSync(Track track)
	{
		Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Track cloudTrack = ConvertFromModelTrackToCloudTrack(track);
		long? cloudRequestRecordID = ScoringEngineGlobal.CloudWorker.ForceTrackRecordSync(cloudTrack);
		return cloudRequestRecordID;
	}

	/// <summary>
	/// The event is converted together with its track, so the track is loaded first by the event's
	/// TrackLID.
	/// </summary>
	public static long? ForceEventRecordSync(Event trackEvent)
	{
		Track track = ScoringEngineGlobal.DataManager.GetTrack(trackEvent.TrackLID);
		Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Event cloudEvent = ConvertFromModelEventToCloudEvent(trackEvent, track);
		long? cloudRequestRecordID = ScoringEngineGlobal.CloudWorker.ForceEventRecordSync(cloudEvent);
		return cloudRequestRecordID;
	}

	/// <summary>
	/// Nothing is written unless the response is non-null, has state 1 and carries data. Each table
	/// list that is present is merged, and any that is null is skipped. The stored global table
	/// version is then set to the value passed in, even if some lists were missing.
	/// </summary>
	public static void UpdateGlobalTables(long globalTableVersion, TorteRex.ScoringEngine.Model.DataManager dataManager)
	{
		Cloud.Objects.Methods.CloudGetGlobalTablesRequest cloudCloudGetGlobalTablesRequest = new Cloud.Objects.Methods.CloudGetGlobalTablesRequest();
		Cloud.Objects.Methods.CloudResponse<Cloud.Objects.Methods.CloudGetGlobalTablesResponse> cloudCloudGetGlobalTablesResponse = ScoringEngineGlobal.CloudWorker.SendCloudGetGlobalTablesRequest(cloudCloudGetGlobalTablesRequest);
		// The null-conditional check means a null response compares as not equal to 1 and is
		// skipped without an exception.
		if (cloudCloudGetGlobalTablesResponse?.state == 1) {
			if (cloudCloudGetGlobalTablesResponse.data != null) {
				if (cloudCloudGetGlobalTablesResponse.data.country != null) {
					UpdateInsertCountryTable(cloudCloudGetGlobalTablesResponse.data.country.ToList(), dataManager);
				}
				if (cloudCloudGetGlobalTablesResponse.data.state != null) {
					UpdateInsertStateTable(cloudCloudGetGlobalTablesResponse.data.state.ToList(), dataManager);
				}
				// Categories are written before classes, which carry a category ID.
				if (cloudCloudGetGlobalTablesResponse.data.global_race_class_category != null) {
					UpdateInsertGlobalRaceClassCategoryTable(cloudCloudGetGlobalTablesResponse.data.global_race_class_category.ToList(), dataManager);
				}
				if (cloudCloudGetGlobalTablesResponse.data.global_race_class != null) {
					UpdateInsertGlobalRaceClassTable(cloudCloudGetGlobalTablesResponse.data.global_race_class.ToList(), dataManager);
				}
				if (cloudCloudGetGlobalTablesResponse.data.global_track_type != null) {
					UpdateInsertGlobalTrackTypeTable(cloudCloudGetGlobalTablesResponse.data.global_track_type.ToList(), dataManager);
				}

				// The version row is saved with a null context, separately from the per-table
				// contexts used above.
				SystemVersion modelSystemVersion = dataManager.GetSystemVersion();
				modelSystemVersion.GlobalTable = globalTableVersion;
				dataManager.UpdateSystemVersion(modelSystemVersion, null);
			}
		}
	}

	/// <summary>
	/// Loads the local countries once and matches each cloud country to them by ID with a linear
	/// search. A match is updated in place and anything else is created with the cloud ID. All
	/// changes share one context and are saved together at the end. Local countries absent from the
	/// cloud list are left untouched.
	/// </summary>
	private static void UpdateInsertCountryTable(List<TorteRex.Cloud.Objects.Methods.Country> cloudCountries, TorteRex.ScoringEngine.Model.DataManager dataManager)
	{
		List<TorteRex.ScoringEngine.Model.Country> modelCountries = dataManager.GetCountriesOrderedByName();
		using (TorteRex.ScoringEngine.Model.ScoringEngineDbContext scoringEngineDbContext = dataManager.CreateScoringEngineDBContext()) {
			foreach (var cloudCountry in cloudCountries) {
				// The local list is not refreshed inside the loop, so a cloud ID that appears
				// twice and is not yet local leads to CreateCountry being called twice with the
				// same ID.
				TorteRex.ScoringEngine.Model.Country country = modelCountries.Where(x => x.ID == cloudCountry.id).FirstOrDefault();
				if (country != null) {
					country.Name = cloudCountry.name;
					country.Abbreviation = cloudCountry.abbreviation;
					country.AbbreviationThreeLetter = cloudCountry.abbreviation_three_letter;
					country.Longitude = cloudCountry.longitude;
					country.Latitude = cloudCountry.latitude;
					dataManager.UpdateCountry(country, scoringEngineDbContext);
				} else {
					dataManager.CreateCountry(cloudCountry.id, cloudCountry.name, cloudCountry.abbreviation, cloudCountry.abbreviation_three_letter, cloudCountry.longitude, cloudCountry.latitude, scoringEngineDbContext);
				}
			}
			// Saving once after the loop commits all country changes of this call together. An
			// exception before this point leaves none of them saved through this context.
			scoringEngineDbContext.SaveChanges();
		}
	}

	/// <summary>
	/// Uses the same update-or-create merge by ID as the country table, with one context and a
	/// single save at the end. It covers name, abbreviation, country code and sort order.
	/// </summary>
	private static void UpdateInsertStateTable(List<TorteRex.Cloud.Objects.Methods.State> cloudStates, TorteRex.ScoringEngine.Model.DataManager dataManager)
	{
		List<TorteRex.ScoringEngine.Model.State> modelStates = dataManager.GetStatesByName();
		using (TorteRex.ScoringEngine.Model.ScoringEngineDbContext scoringEngineDbContext = dataManager.CreateScoringEngineDBContext()) {
			foreach (var cloudState in cloudStates) {
				TorteRex.ScoringEngine.Model.State state = modelStates.Where(x => x.ID == cloudState.id).FirstOrDefault();
				if (state != null) {
					state.Name = cloudState.name;
					state.Abbreviation = cloudState.abbreviation;
					state.CountryCode = cloudState.country_code;
					state.Sort = cloudState.sort;
					dataManager.UpdateState(state, scoringEngineDbContext);
				} else {
					dataManager.CreateState(cloudState.id, cloudState.name, cloudState.abbreviation, cloudState.country_code, cloudState.sort, scoringEngineDbContext);
				}
			}
			scoringEngineDbContext.SaveChanges();
		}
	}

	/// <summary>
	/// Uses the same merge by ID for global race classes. The cloud's 1 and 0 values for is_active
	/// become booleans.
	/// </summary>
	private static void UpdateInsertGlobalRaceClassTable(List<TorteRex.Cloud.Objects.Methods.GlobalRaceClass> cloudGlobalRaceClasses, TorteRex.ScoringEngine.Model.DataManager dataManager)
	{
		List<TorteRex.ScoringEngine.Model.GlobalRaceClass> modelGlobalRaceClasses = dataManager.GetGlobalRaceClasses();
		using (TorteRex.ScoringEngine.Model.ScoringEngineDbContext scoringEngineDbContext = dataManager.CreateScoringEngineDBContext()) {
			foreach (var cloudGlobalRaceClass in cloudGlobalRaceClasses) {
				TorteRex.ScoringEngine.Model.GlobalRaceClass globalRaceClass = modelGlobalRaceClasses.Where(x => x.ID == cloudGlobalRaceClass.id).FirstOrDefault();
				if (globalRaceClass != null) {
					globalRaceClass.IsActive = cloudGlobalRaceClass.is_active == 1;
					globalRaceClass.Name = cloudGlobalRaceClass.name;
					globalRaceClass.GlobalRaceClassCategoryID = cloudGlobalRaceClass.global_race_class_category_id;
					// The cloud number is cast straight to the model enum without a range check,
					// so an unknown number is stored as an enum value with no name.
					globalRaceClass.SoftwareEdition = (Model.Enums.SoftwareEdition)cloudGlobalRaceClass.software_edition;
					globalRaceClass.OrderNumber = cloudGlobalRaceClass.order_number;
					dataManager.UpdateGlobalRaceClass(globalRaceClass, scoringEngineDbContext);
				} else {
					dataManager.CreateGlobalRaceClass(cloudGlobalRaceClass.id, cloudGlobalRaceClass.is_active == 1, cloudGlobalRaceClass.name, cloudGlobalRaceClass.global_race_class_category_id, (Model.Enums.SoftwareEdition)cloudGlobalRaceClass.software_edition, cloudGlobalRaceClass.order_number, scoringEngineDbContext);
				}
			}
			scoringEngineDbContext.SaveChanges();
		}
	}

	/// <summary>
	/// Uses the same merge by ID for race class categories. The active flag and edition are
	/// converted in the same way as for race classes.
	/// </summary>
	private static void UpdateInsertGlobalRaceClassCategoryTable(List<Cloud.Objects.Methods.GlobalRaceClassCategory> cloudGlobalRaceClassCategories, TorteRex.ScoringEngine.Model.DataManager dataManager)
	{
		List<TorteRex.ScoringEngine.Model.GlobalRaceClassCategory> modelGlobalRaceClassCategories = dataManager.GetGlobalRaceClassCategories();
		using (TorteRex.ScoringEngine.Model.ScoringEngineDbContext scoringEngineDbContext = dataManager.CreateScoringEngineDBContext()) {
			foreach (var cloudGlobalRaceClassCategory in cloudGlobalRaceClassCategories) {
				TorteRex.ScoringEngine.Model.GlobalRaceClassCategory globalRaceClassCategory = modelGlobalRaceClassCategories.Where(x => x.ID == cloudGlobalRaceClassCategory.id).FirstOrDefault();
				if (globalRaceClassCategory != null) {
					globalRaceClassCategory.IsActive = cloudGlobalRaceClassCategory.is_active == 1;
					globalRaceClassCategory.Name = cloudGlobalRaceClassCategory.name;
					globalRaceClassCategory.SoftwareEdition = (Model.Enums.SoftwareEdition)cloudGlobalRaceClassCategory.software_edition;
					globalRaceClassCategory.OrderNumber = cloudGlobalRaceClassCategory.order_number;
					dataManager.UpdateGlobalRaceClassCategory(globalRaceClassCategory, scoringEngineDbContext);
				} else {
					dataManager.CreateGlobalRaceClassCategory(cloudGlobalRaceClassCategory.id, cloudGlobalRaceClassCategory.is_active == 1, cloudGlobalRaceClassCategory.name, (Model.Enums.SoftwareEdition)cloudGlobalRaceClassCategory.software_edition, cloudGlobalRaceClassCategory.order_number, scoringEngineDbContext);
				}
			}
			scoringEngineDbContext.SaveChanges();
		}
	}

	/// <summary>
	/// Uses the same merge by ID for track types. An existing row gets only its active flag, name
	/// and order number.
	/// </summary>
	private static void UpdateInsertGlobalTrackTypeTable(List<Cloud.Objects.Methods.GlobalTrackType> cloudGlobalTrackTypes, TorteRex.ScoringEngine.Model.DataManager dataManager)
	{
		List<TorteRex.ScoringEngine.Model.GlobalTrackType> modelGlobalTrackTypes = dataManager.GetGlobalTrackTypes();
		using (TorteRex.ScoringEngine.Model.ScoringEngineDbContext scoringEngineDbContext = dataManager.CreateScoringEngineDBContext()) {
			foreach (var cloudGlobalTrackType in cloudGlobalTrackTypes) {
				TorteRex.ScoringEngine.Model.GlobalTrackType globalTrackType = modelGlobalTrackTypes.Where(x => x.ID == cloudGlobalTrackType.id).FirstOrDefault();
				if (globalTrackType != null) {
					globalTrackType.IsActive = cloudGlobalTrackType.is_active == 1;
					globalTrackType.Name = cloudGlobalTrackType.name;
					globalTrackType.OrderNumber = cloudGlobalTrackType.order_number;
					dataManager.UpdateGlobalTrackType(globalTrackType, scoringEngineDbContext);
				} else {
					// Only the create path passes the cloud software_edition, again cast without a
					// range check.
					dataManager.CreateGlobalTrackType(cloudGlobalTrackType.id, cloudGlobalTrackType.is_active == 1, cloudGlobalTrackType.name, (Model.Enums.SoftwareEdition)cloudGlobalTrackType.software_edition, cloudGlobalTrackType.order_number, scoringEngineDbContext);
				}
			}
			scoringEngineDbContext.SaveChanges();
		}
	}
}
