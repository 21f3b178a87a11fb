/*
 * Saves changes to an existing stored record of any of several entity types, with UpdateSetting
 * choosing the typed method by the object's runtime type. Every typed method marks the whole
 * entity as Modified so that Entity Framework Core writes an UPDATE for its row. With a
 * caller-supplied context, the change is only staged, and the caller must call SaveChanges and
 * commit later. Without one, a new context is created, saved at once and disposed. Race,
 * RaceClass, Round and PracticeSession first fill in a missing ID by looking the record up by its
 * LID.
 */
using TorteRex.DeviceCenter.LorreFen.Objects;
using TorteRex.Reporting.Objects;
using TorteRex.TimingEngine;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage;

namespace TorteRex.ScoringEngine.Model;

public partial class DataManager
{

	/// <summary>
	/// Tests the runtime type against each listed type in order, and the first test that passes
	/// wins. A subclass tested after its base class would go to the base class's method. An object
	/// that matches no branch, or a null argument, passes every test as false, so the call returns
	/// without writing anything or raising an error.
	/// </summary>
	public void UpdateSetting(Setting modelSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (modelSetting is FlagSetting)
		{
			// The preceding `is` test has already passed, so `as` cannot give null here and the
			// `!` only silences the nullable warning; each branch below repeats this
			// cast-then-call pattern with the shared context passed through unchanged.
			var flagSetting = (modelSetting as FlagSetting)!;
			this.UpdateFlagSetting(flagSetting, transactionDbContext);
		}
		else if (modelSetting is FlagtronicsSetting)
		{
			var flagtronicsSetting = (modelSetting as FlagtronicsSetting)!;
			this.UpdateFlagtronicsSetting(flagtronicsSetting, transactionDbContext);
		}
		else if (modelSetting is FPVFrequency)
		{
			var fPVFrequency = (modelSetting as FPVFrequency)!;
			this.UpdateFPVFrequency(fPVFrequency, transactionDbContext);
		}
		else if (modelSetting is GeneralSetting)
		{
			var generalSetting = (modelSetting as GeneralSetting)!;
			this.UpdateGeneralSetting(generalSetting, transactionDbContext);
		}
		else if (modelSetting is GlobalRaceClass)
		{
			var globalRaceClass = (modelSetting as GlobalRaceClass)!;
			this.UpdateGlobalRaceClass(globalRaceClass, transactionDbContext);
		}
		else if (modelSetting is GlobalRaceClassCategory)
		{
			var globalRaceClassCategory = (modelSetting as GlobalRaceClassCategory)!;
			this.UpdateGlobalRaceClassCategory(globalRaceClassCategory, transactionDbContext);
		}
		else if (modelSetting is GlobalTrackType)
		{
			var globalTrackType = (modelSetting as GlobalTrackType)!;
			this.UpdateGlobalTrackType(globalTrackType, transactionDbContext);
		}
		else if (modelSetting is GPSRecord)
		{
			var gPSRecord = (modelSetting as GPSRecord)!;
			this.UpdateGPSRecord(gPSRecord, transactionDbContext);
		}
		else if (modelSetting is GPSSetting)
		{
			var gPSSetting = (modelSetting as GPSSetting)!;
			this.UpdateGPSSetting(gPSSetting, transactionDbContext);
		}
		else if (modelSetting is LightSetting)
		{
			var lightSetting = (modelSetting as LightSetting)!;
			this.UpdateLightSetting(lightSetting, transactionDbContext);
		}
		else if (modelSetting is CalneVoSetting)
		{
			var calneVoSetting = (modelSetting as CalneVoSetting)!;
			this.UpdateCalneVoSetting(calneVoSetting, transactionDbContext);
		}
		else if (modelSetting is PassingRecord)
		{
			var passingRecord = (modelSetting as PassingRecord)!;
			this.UpdatePassingRecord(passingRecord, transactionDbContext);
		}
		else if (modelSetting is PracticeCameraSetting)
		{
			var practiceCameraSetting = (modelSetting as PracticeCameraSetting)!;
			this.UpdatePracticeCameraSetting(practiceCameraSetting, transactionDbContext);
		}
		else if (modelSetting is PracticeCameraSwitchSetting)
		{
			var practiceCameraSwitchSetting = (modelSetting as PracticeCameraSwitchSetting)!;
			this.UpdatePracticeCameraSwitchSetting(practiceCameraSwitchSetting, transactionDbContext);
		}
		else if (modelSetting is PracticeJokerLane)
		{
			var practiceJokerLane = (modelSetting as PracticeJokerLane)!;
			this.UpdatePracticeJokerLane(practiceJokerLane, transactionDbContext);
		}
		else if (modelSetting is PracticeLap)
		{
			var practiceLap = (modelSetting as PracticeLap)!;
			this.UpdatePracticeLap(practiceLap, transactionDbContext);
		}
		else if (modelSetting is PracticePitStop)
		{
			var practicePitStop = (modelSetting as PracticePitStop)!;
			this.UpdatePracticePitStop(practicePitStop, transactionDbContext);
		}
		else if (modelSetting is PracticeSector)
		{
			var practiceSector = (modelSetting as PracticeSector)!;
			this.UpdatePracticeSector(practiceSector, transactionDbContext);
		}
		else if (modelSetting is PracticeSession)
		{
			var practiceSession = (modelSetting as PracticeSession)!;
			this.UpdatePracticeSession(practiceSession, transactionDbContext);
		}
		else if (modelSetting is PracticeSessionTimelineRecord)
		{
			var practiceSessionTimelineRecord = (modelSetting as PracticeSessionTimelineRecord)!;
			this.UpdatePracticeSessionTimelineRecord(practiceSessionTimelineRecord, transactionDbContext);
		}
		else if (modelSetting is PracticeSetting)
		{
			var practiceSetting = (modelSetting as PracticeSetting)!;
			this.UpdatePracticeSetting(practiceSetting, transactionDbContext);
		}
		else if (modelSetting is PrinterSetting)
		{
			var printerSetting = (modelSetting as PrinterSetting)!;
			this.UpdatePrinterSetting(printerSetting, transactionDbContext);
		}
		else if (modelSetting is Race)
		{
			// Race is one of the four types whose update method may change the passed object by
			// assigning its ID before saving.
			var race = (modelSetting as Race)!;
			this.UpdateRace(race, transactionDbContext);
		}
		else if (modelSetting is RaceAdjustment)
		{
			var raceAdjustment = (modelSetting as RaceAdjustment)!;
			this.UpdateRaceAdjustment(raceAdjustment, transactionDbContext);
		}
		else if (modelSetting is RaceCameraSetting)
		{
			var raceCameraSetting = (modelSetting as RaceCameraSetting)!;
			this.UpdateRaceCameraSetting(raceCameraSetting, transactionDbContext);
		}
		else if (modelSetting is RaceCameraSwitchSetting)
		{
			var raceCameraSwitchSetting = (modelSetting as RaceCameraSwitchSetting)!;
			this.UpdateRaceCameraSwitchSetting(raceCameraSwitchSetting, transactionDbContext);
		}
		else if (modelSetting is RaceClass)
		{
			// RaceClass also goes to a method that may assign the object's ID from an LID lookup
			// before the write.
			var raceClass = (modelSetting as RaceClass)!;
			this.UpdateRaceClass(raceClass, transactionDbContext);
		}
		else if (modelSetting is RaceClassDefaultSetting)
		{
			var raceClassDefaultSetting = (modelSetting as RaceClassDefaultSetting)!;
			this.UpdateRaceClassDefaultSetting(raceClassDefaultSetting, transactionDbContext);
		}
		else if (modelSetting is RaceClassDefaultSplitSetting)
		{
			var raceClassDefaultSplitSetting = (modelSetting as RaceClassDefaultSplitSetting)!;
			this.UpdateRaceClassDefaultSplitSetting(raceClassDefaultSplitSetting, transactionDbContext);
		}
		else if (modelSetting is RaceEntry)
		{
			var raceEntry = (modelSetting as RaceEntry)!;
			this.UpdateRaceEntry(raceEntry, transactionDbContext);
		}
		else if (modelSetting is RaceJokerLane)
		{
			var raceJokerLane = (modelSetting as RaceJokerLane)!;
			this.UpdateRaceJokerLane(raceJokerLane, transactionDbContext);
		}
		else if (modelSetting is RaceLap)
		{
			var raceLap = (modelSetting as RaceLap)!;
			this.UpdateRaceLap(raceLap, transactionDbContext);
		}
		else if (modelSetting is RacePitStop)
		{
			var racePitStop = (modelSetting as RacePitStop)!;
			this.UpdateRacePitStop(racePitStop, transactionDbContext);
		}
		else if (modelSetting is RaceSector)
		{
			var raceSector = (modelSetting as RaceSector)!;
			this.UpdateRaceSector(raceSector, transactionDbContext);
		}
		else if (modelSetting is RaceSegment)
		{
			var raceSegment = (modelSetting as RaceSegment)!;
			this.UpdateRaceSegment(raceSegment, transactionDbContext);
		}
		else if (modelSetting is RaceSetting)
		{
			var raceSetting = (modelSetting as RaceSetting)!;
			this.UpdateRaceSetting(raceSetting, transactionDbContext);
		}
		else if (modelSetting is RaceSpeedTrap)
		{
			var raceSpeedTrap = (modelSetting as RaceSpeedTrap)!;
			this.UpdateRaceSpeedTrap(raceSpeedTrap, transactionDbContext);
		}
		else if (modelSetting is RaceSplitSetting)
		{
			var raceSplitSetting = (modelSetting as RaceSplitSetting)!;
			this.UpdateRaceSplitSetting(raceSplitSetting, transactionDbContext);
		}
		else if (modelSetting is RaceTimelineRecord)
		{
			var raceTimelineRecord = (modelSetting as RaceTimelineRecord)!;
			this.UpdateRaceTimelineRecord(raceTimelineRecord, transactionDbContext);
		}
		else if (modelSetting is RaceTransponder)
		{
			var raceTransponder = (modelSetting as RaceTransponder)!;
			this.UpdateRaceTransponder(raceTransponder, transactionDbContext);
		}
		else if (modelSetting is ReportSetting)
		{
			var reportSetting = (modelSetting as ReportSetting)!;
			this.UpdateReportSetting(reportSetting, transactionDbContext);
		}
		else if (modelSetting is Round)
		{
			// Last branch; any other Setting subtype falls out of the chain and is silently
			// ignored.
			var round = (modelSetting as Round)!;
			this.UpdateRound(round, transactionDbContext);
		}
	}

	/// <summary>
	/// Typed entry point that can also be called directly, bypassing the dispatcher; the object
	/// must already exist in the database, because only an UPDATE is ever produced.
	/// </summary>
	public void UpdateFlagSetting(FlagSetting flagSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		// A non-null context means the caller is batching several writes, possibly inside a
		// transaction, so nothing is saved here.
		if (transactionDbContext != null)
		{
			// Attaches the object if this context does not track it yet and marks every property
			// as changed. If the context already tracks a different instance with the same key, EF
			// Core throws InvalidOperationException. The change reaches the database only when the
			// caller saves.
			transactionDbContext.Entry(flagSetting).State = EntityState.Modified;
		}
		else
		{
			// Standalone path: a fresh context means no tracked state is shared with other calls,
			// and the using block disposes it even if saving throws.
			using (var dbContext = CreateScoringEngineDBContext())
			{
				// All columns are marked modified, not just the ones the caller edited, so the
				// object must carry current values for every field or stale values overwrite the
				// row.
				dbContext.Entry(flagSetting).State = EntityState.Modified;
				// If no row matches the key, EF Core finds zero rows affected and throws
				// DbUpdateConcurrencyException instead of inserting.
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same two-mode write as the method above, reached from UpdateSetting for FlagtronicsSetting
	/// objects.
	/// </summary>
	public void UpdateFlagtronicsSetting(FlagtronicsSetting flagtronicsSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			// Marking the entry sets only this object's state; related objects reachable through
			// navigation properties are not marked and are not written by this call.
			transactionDbContext.Entry(flagtronicsSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(flagtronicsSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes an FPVFrequency using the same staged-or-immediate pattern; no lookup or validation
	/// happens before the state change.
	/// </summary>
	public void UpdateFPVFrequency(FPVFrequency fpvFrequency, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(fpvFrequency).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				// Setting the state on an untracked object attaches it to this short-lived
				// context, which is thrown away right after the save.
				dbContext.Entry(fpvFrequency).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a GeneralSetting; with a shared context the write shares the fate of the caller's
	/// later save or rollback.
	/// </summary>
	public void UpdateGeneralSetting(GeneralSetting generalSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(generalSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(generalSetting).State = EntityState.Modified;
				// Each call on this path is its own save, so two separate calls are not atomic
				// together; passing a context is the way to group them.
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a GlobalRaceClass with no ID resolution, unlike UpdateRaceClass further down, so its
	/// key must already be set.
	/// </summary>
	public void UpdateGlobalRaceClass(GlobalRaceClass globalRaceClass, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(globalRaceClass).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				// After the using block ends the object is no longer tracked, so later edits to it
				// need another call to be saved.
				dbContext.Entry(globalRaceClass).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for GlobalRaceClassCategory; the key on the passed object decides which row is
	/// overwritten.
	/// </summary>
	public void UpdateGlobalRaceClassCategory(GlobalRaceClassCategory globalRaceClassCategory, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(globalRaceClassCategory).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(globalRaceClassCategory).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a GlobalTrackType; a missing row surfaces as an exception only on the immediate-save
	/// path, or later at the caller's save.
	/// </summary>
	public void UpdateGlobalTrackType(GlobalTrackType globalTrackType, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(globalTrackType).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(globalTrackType).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates an existing GPSRecord row through the shared or a private context.
	/// </summary>
	public void UpdateGPSRecord(GPSRecord gpsRecord, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(gpsRecord).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(gpsRecord).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for GPSSetting; nothing is returned, so failure is reported only through
	/// exceptions from SaveChanges.
	/// </summary>
	public void UpdateGPSSetting(GPSSetting gpsSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(gpsSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(gpsSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a LightSetting row in full through the chosen context.
	/// </summary>
	public void UpdateLightSetting(LightSetting lightSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(lightSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(lightSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a CalneVoSetting in the same way as the other setting types.
	/// </summary>
	public void UpdateCalneVoSetting(CalneVoSetting calneVoSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(calneVoSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(calneVoSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates an existing PassingRecord row; new records are not added by this method, because a
	/// Modified entity is never inserted.
	/// </summary>
	public void UpdatePassingRecord(PassingRecord passingRecord, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(passingRecord).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(passingRecord).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a PracticeCameraSetting through the staged or immediate path.
	/// </summary>
	public void UpdatePracticeCameraSetting(PracticeCameraSetting practiceCameraSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceCameraSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceCameraSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for PracticeCameraSwitchSetting.
	/// </summary>
	public void UpdatePracticeCameraSwitchSetting(PracticeCameraSwitchSetting practiceCameraSwitchSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceCameraSwitchSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceCameraSwitchSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a PracticeJokerLane row; the key must already be set by the caller.
	/// </summary>
	public void UpdatePracticeJokerLane(PracticeJokerLane practiceJokerLane, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceJokerLane).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceJokerLane).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a PracticeLap; with a shared context, many laps can be staged and then saved in one
	/// round trip by the caller.
	/// </summary>
	public void UpdatePracticeLap(PracticeLap practiceLap, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceLap).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceLap).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a PracticePitStop through the same two-mode pattern.
	/// </summary>
	public void UpdatePracticePitStop(PracticePitStop practicePitStop, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practicePitStop).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practicePitStop).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a PracticeSector through the same two-mode pattern.
	/// </summary>
	public void UpdatePracticeSector(PracticeSector practiceSector, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceSector).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceSector).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Unlike most methods here, this one can modify the passed object by assigning its ID before
	/// the write.
	/// </summary>
	public void UpdatePracticeSession(PracticeSession practiceSession, ScoringEngineDbContext? transactionDbContext = null)
	{
		// EF Core needs the key to find the row, so a session known only by its LID gets the
		// stored ID first. For example, LID 3 whose stored session has ID 12 sets ID to 12 and
		// updates that row. If no session has that LID, the lookup gives null and reading .ID
		// throws NullReferenceException.
		if (practiceSession.ID == null)
			practiceSession.ID = this.GetPracticeSession(practiceSession.LID)!.ID;

		// The ID is resolved before the branch, so both the shared-context and standalone paths
		// always work with a filled key.
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceSession).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceSession).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a PracticeSessionTimelineRecord with no ID resolution.
	/// </summary>
	public void UpdatePracticeSessionTimelineRecord(PracticeSessionTimelineRecord practiceSessionTimelineRecord, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceSessionTimelineRecord).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceSessionTimelineRecord).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a PracticeSetting through the staged or immediate path.
	/// </summary>
	public void UpdatePracticeSetting(PracticeSetting practiceSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(practiceSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(practiceSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for PrinterSetting.
	/// </summary>
	public void UpdatePrinterSetting(PrinterSetting printerSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(printerSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(printerSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Race update that, like UpdatePracticeSession, first fills a null ID from the record found by
	/// LID.
	/// </summary>
	public void UpdateRace(Race race, ScoringEngineDbContext? transactionDbContext = null)
	{
		// A race known only by its LID gets its stored ID here. If no race has that LID, the
		// dereference throws before any context is touched.
		if (race.ID == null)
			race.ID = this.GetRace(race.LID)!.ID;

		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(race).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(race).State = EntityState.Modified;
				// Saves only this race; child rows such as entries or laps are written by their
				// own update methods.
				dbContext.SaveChanges();
			}
		}


	}

	/// <summary>
	/// Updates a RaceAdjustment; its key must already be set, since no lookup is done.
	/// </summary>
	public void UpdateRaceAdjustment(RaceAdjustment raceAdjustment, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceAdjustment).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceAdjustment).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a RaceCameraSetting through the same two-mode pattern.
	/// </summary>
	public void UpdateRaceCameraSetting(RaceCameraSetting raceCameraSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceCameraSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceCameraSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for RaceCameraSwitchSetting.
	/// </summary>
	public void UpdateRaceCameraSwitchSetting(RaceCameraSwitchSetting raceCameraSwitchSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceCameraSwitchSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceCameraSwitchSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// RaceClass update that fills a missing ID from its LID before marking it modified.
	/// </summary>
	public void UpdateRaceClass(RaceClass raceClass, ScoringEngineDbContext? transactionDbContext = null)
	{
		// Same LID lookup as for races; when ID is already set, the lookup is skipped and the
		// given ID is trusted as the row to update.
		if (raceClass.ID == null)
			raceClass.ID = this.GetRaceClass(raceClass.LID)!.ID;

		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceClass).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceClass).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a RaceClassDefaultSetting without ID resolution.
	/// </summary>
	public void UpdateRaceClassDefaultSetting(RaceClassDefaultSetting raceClassDefaultSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceClassDefaultSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceClassDefaultSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for RaceClassDefaultSplitSetting.
	/// </summary>
	public void UpdateRaceClassDefaultSplitSetting(RaceClassDefaultSplitSetting raceClassDefaultSplitSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceClassDefaultSplitSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceClassDefaultSplitSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a RaceEntry; with the shared context, this joins whatever transaction the caller has
	/// open on that context.
	/// </summary>
	public void UpdateRaceEntry(RaceEntry raceEntry, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceEntry).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceEntry).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a RaceJokerLane through the same two-mode pattern.
	/// </summary>
	public void UpdateRaceJokerLane(RaceJokerLane raceJokerLane, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceJokerLane).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceJokerLane).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a RaceLap; its key must already be set, since no lookup is done.
	/// </summary>
	public void UpdateRaceLap(RaceLap raceLap, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceLap).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceLap).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a RacePitStop through the same two-mode pattern.
	/// </summary>
	public void UpdateRacePitStop(RacePitStop racePitStop, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(racePitStop).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(racePitStop).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for RaceSector.
	/// </summary>
	public void UpdateRaceSector(RaceSector raceSector, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceSector).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceSector).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for RaceSegment.
	/// </summary>
	public void UpdateRaceSegment(RaceSegment raceSegment, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceSegment).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceSegment).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a RaceSetting in full; every mapped column is sent.
	/// </summary>
	public void UpdateRaceSetting(RaceSetting raceSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a RaceSpeedTrap row through the chosen context.
	/// </summary>
	public void UpdateRaceSpeedTrap(RaceSpeedTrap raceSpeedTrap, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceSpeedTrap).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceSpeedTrap).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for RaceSplitSetting.
	/// </summary>
	public void UpdateRaceSplitSetting(RaceSplitSetting raceSplitSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceSplitSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceSplitSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Updates a RaceTimelineRecord with no ID resolution.
	/// </summary>
	public void UpdateRaceTimelineRecord(RaceTimelineRecord raceTimelineRecord, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceTimelineRecord).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceTimelineRecord).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Writes a RaceTransponder through the same two-mode pattern.
	/// </summary>
	public void UpdateRaceTransponder(RaceTransponder raceTransponder, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(raceTransponder).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(raceTransponder).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Same pattern for ReportSetting.
	/// </summary>
	public void UpdateReportSetting(ReportSetting reportSetting, ScoringEngineDbContext? transactionDbContext = null)
	{
		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(reportSetting).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				dbContext.Entry(reportSetting).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}

	/// <summary>
	/// Round update, the last of the four methods that resolve a missing ID through an LID lookup.
	/// </summary>
	public void UpdateRound(Round round, ScoringEngineDbContext? transactionDbContext = null)
	{
		// If ID is null, it is taken from the stored round with the same LID; if no round matches,
		// NullReferenceException is thrown before the write.
		if (round.ID == null)
			round.ID = this.GetRound(round.LID)!.ID;

		if (transactionDbContext != null)
		{
			transactionDbContext.Entry(round).State = EntityState.Modified;
		}
		else
		{
			using (var dbContext = CreateScoringEngineDBContext())
			{
				// Marks the round, with its now filled key, for an update of all columns in this
				// private context, which is saved and then disposed.
				dbContext.Entry(round).State = EntityState.Modified;
				dbContext.SaveChanges();
			}
		}
	}
}
