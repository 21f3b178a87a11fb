/*
 * Holds the scoring engine's current selection (track, event, round, race) and the user's
 * preferences as static properties. Each property is backed by one of the shared setting objects,
 * _generalSetting, _alvedorBroadcastSetting or _dataSetting, and its new value is persisted
 * through DataManager when it changes. Most setters compare first, so assigning the current value
 * saves nothing and raises no notifications. Selection setters cascade: a new track clears the
 * event, restarts the decoder manager and reloads that track's decoder lists, while a new event
 * resets round and race. Many preference getters return fixed defaults while _generalSetting is
 * null.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
	public static partial class ScoringEngineGlobal
	{
		/// <summary>
		/// The five broadcast properties that follow all save the whole _alvedorBroadcastSetting
		/// object through UpdateAlvedorBroadcastSetting. None of their getters has a null fallback,
		/// so that object must be loaded before any of them is read.
		/// </summary>
		public static long AlvedorBroadcastRefreshSeconds
		{
			get
			{
				return _alvedorBroadcastSetting.RefreshSeconds;
			}

			set
			{
				if (_alvedorBroadcastSetting.RefreshSeconds != value)
				{
					_alvedorBroadcastSetting.RefreshSeconds = value;

					DataManager.UpdateAlvedorBroadcastSetting(_alvedorBroadcastSetting);
				}
			}
		}

		public static bool AlvedorBroadcastIsAlvedorDataverseSyncEnabled
		{
			get
			{
				return _alvedorBroadcastSetting.IsAlvedorDataverseSyncEnabled;
			}

			set
			{
				if (_alvedorBroadcastSetting.IsAlvedorDataverseSyncEnabled != value)
				{
					_alvedorBroadcastSetting.IsAlvedorDataverseSyncEnabled = value;

					DataManager.UpdateAlvedorBroadcastSetting(_alvedorBroadcastSetting);
				}
			}
		}

		public static bool AlvedorBroadcastIsTorteRexCloudSyncEnabled
		{
			get
			{
				return _alvedorBroadcastSetting.IsTorteRexCloudSyncEnabled;
			}

			set
			{
				if (_alvedorBroadcastSetting.IsTorteRexCloudSyncEnabled != value)
				{
					_alvedorBroadcastSetting.IsTorteRexCloudSyncEnabled = value;

					DataManager.UpdateAlvedorBroadcastSetting(_alvedorBroadcastSetting);
				}
			}
		}

		public static bool AlvedorBroadcastIsLocalFileCreationEnabled
		{
			get
			{
				return _alvedorBroadcastSetting.IsLocalFileCreationEnabled;
			}

			set
			{
				if (_alvedorBroadcastSetting.IsLocalFileCreationEnabled != value)
				{
					_alvedorBroadcastSetting.IsLocalFileCreationEnabled = value;

					DataManager.UpdateAlvedorBroadcastSetting(_alvedorBroadcastSetting);
				}
			}
		}

		public static string AlvedorBroadcastLocalFileCreationFolder
		{
			get
			{
				return _alvedorBroadcastSetting.LocalFileCreationFolder;
			}

			set
			{
				if (_alvedorBroadcastSetting.LocalFileCreationFolder != value)
				{
					_alvedorBroadcastSetting.LocalFileCreationFolder = value;

					DataManager.UpdateAlvedorBroadcastSetting(_alvedorBroadcastSetting);
				}
			}
		}

		/// <summary>
		/// Read-only here; the backing field _currentScoringEngineViewType is assigned elsewhere in
		/// the class.
		/// </summary>
		public static ScoringEngineViewType CurrentScoringEngineViewType
		{
			get { return _currentScoringEngineViewType; }
		}

		public static Track SelectedTrack
		{
			get
			{
				return _selectedTrack;
			}

			set
			{
				// This is a reference comparison. A different object for the same track still gets
				// past it, and the LID check below decides how much work follows.
				if (_selectedTrack != value)
				{
					// Compares by LID so that swapping in another instance of the same track only
					// replaces the reference, saves the setting and notifies. Example: old LID 5
					// and new LID 5 skip both teardown and relaunch; old LID 5 and new LID 7 run
					// both.
					var currentTrackLID = _selectedTrack == null ? (long?)null : _selectedTrack.LID;
					var selectedTrackLID = value == null ? (long?)null : value.LID;

					if (currentTrackLID != selectedTrackLID)
					{
						// Runs before anything is cleared, so handlers still see the outgoing
						// track and event.
						OnBeforeTrackChange();

						// Goes through the SelectedEvent property rather than the field, so the
						// full event-change cascade runs: round and race are cleared and saved,
						// hooks fire and broadcasting stops.
						SelectedEvent = null;

						// Broadcasting and the decoder manager are stopped before the per-track
						// decoder lists are emptied. Nothing keeps working from the old track's
						// filters, sectors or segments while the switch is in progress.
						BroadcastWorker.BroadcastStop();
						StopDecoderManager();
						_trackDecoderPassingFilters = [];
						_trackDecoderSectors = [];
						_trackDecoderSegments = [];
					}

					_selectedTrack = value;

					// A null track is saved as a null LastTrackLID rather than as 0.
					_generalSetting.LastTrackLID = _selectedTrack == null ? (long?)null : _selectedTrack.LID;

					DataManager.UpdateGeneralSetting(_generalSetting);

					if (currentTrackLID != selectedTrackLID)
					{
						// Runs only after _selectedTrack holds the new value, so after-change
						// handlers see the new track.
						OnAfterTrackChange();

						IsPracticeRunning = false;

						LaunchDecoderManager(false, _isChild);

						// The lists are reloaded only after the decoder manager is launched. A
						// null track queries with LID 0.
						_trackDecoderPassingFilters = [.. DataManager.GetTrackDecoderPassingFiltersByTrackLID(SelectedTrack?.LID ?? 0)];
						_trackDecoderSectors = [.. DataManager.GetTrackDecoderSectorsByTrackLID(SelectedTrack?.LID ?? 0)];
						_trackDecoderSegments = [.. DataManager.GetTrackDecoderSegmentsByTrackLID(SelectedTrack?.LID ?? 0)];
					}

					// Runs on any reference change, including a same-LID swap that skipped the
					// teardown.
					_mainWindowViewModel.NotifyAll();
				}
			}
		}

		public static Event SelectedEvent
		{
			get
			{
				return _selectedEvent;
			}

			set
			{
				// When the reference differs, the whole reset cascade runs. When it is the same,
				// the else branch below only refreshes.
				if (_selectedEvent != value)
				{
					// Called before the field changes so handlers can still act on the outgoing
					// event.
					OnBeforeEventChange();

					_selectedEvent = value;

					// Runs after the assignment, so the series list is rebuilt for the new event,
					// or for null.
					RefreshSelectedEventSeries();

					_generalSetting.LastEventLID = _selectedEvent == null ? (long?)null : _selectedEvent.LID;

					DataManager.UpdateGeneralSetting(_generalSetting);

					// A new event starts with no remembered round type or heat seeding type.
					LastRoundType = null;
					LastHeatSeedingType = null;

					// Cleared through the properties, so LastRoundLID and LastRaceLID are also
					// saved as null and OnRaceChange fires.
					SelectedRound = null;
					SelectedRace = null;

					OnAfterEventChange();

					// Called after OnAfterEventChange, so the round and race lists are rebuilt
					// once the event swap has finished.
					OnRoundRaceAddRemoveChange();

					BroadcastWorker.BroadcastStop();

					// Stopping the broadcast comes before the live event state response is sent,
					// so clients hear of the new event only once the old broadcast has ended.
					ServiceHelper.BroadcastLiveEventStateResponse();

					_mainWindowViewModel.NotifyAll();
				}
				else
				{
					// Assigning the event that is already selected still rebuilds its series and
					// reapplies event settings, without saving anything or resetting round and
					// race.
					_selectedEvent = value;

					RefreshSelectedEventSeries();

					OnRefreshEventSettings();
				}
			}
		}

		public static List<Series> SelectedEventSeries
		{
			get
			{
				return _selectedEventSeries;
			}

			set
			{
				// A plain cached list: nothing is saved and no notification is raised.
				if (_selectedEventSeries != value)
				{
					_selectedEventSeries = value;
				}
			}
		}

		public static Round SelectedRound
		{
			get
			{
				return _selectedRound;
			}

			set
			{
				if (_selectedRound != value)
				{
					_selectedRound = value;

					// Saves the round choice and notifies the UI. No round-change hook exists
					// here, unlike the event and race setters.
					_generalSetting.LastRoundLID = _selectedRound == null ? (long?)null : _selectedRound.LID;

					DataManager.UpdateGeneralSetting(_generalSetting);

					_mainWindowViewModel.NotifyAll();
				}
			}
		}

		public static Race SelectedRace
		{
			get
			{
				return _selectedRace;
			}

			set
			{
				if (_selectedRace != value)
				{
					_selectedRace = value;

					_generalSetting.LastRaceLID = _selectedRace == null ? (long?)null : _selectedRace.LID;

					DataManager.UpdateGeneralSetting(_generalSetting);

					// The race class is looked up by the race's RaceClassLID and cached in
					// _selectedRaceClass. It becomes null together with the race.
					_selectedRaceClass = _selectedRace != null ? DataManager.GetRaceClass(_selectedRace.RaceClassLID) : null;

					_mainWindowViewModel.NotifyAll();

					// Called last, after saving, class lookup and UI notification, so handlers see
					// a consistent race and class pair.
					OnRaceChange();
				}
			}
		}

		public static string DatabaseBackupFilePath
		{
			get
			{
				return _dataSetting.DatabaseBackupFilePath;
			}

			set
			{
				if (_dataSetting.DatabaseBackupFilePath != value)
				{
					// This setting lives in _dataSetting and is saved through UpdateDataSetting,
					// not through the general setting.
					_dataSetting.DatabaseBackupFilePath = value;

					DataManager.UpdateDataSetting(_dataSetting);
				}
			}
		}

		public static SearchBehaviorType DriverSearchBehaviorType
		{
			get
			{
				return _generalSetting.DriverSearchBehaviorType;
			}

			set
			{
				// The general-setting pattern used from here on: compare, write the field, save
				// the whole _generalSetting, then raise OnSettingsChange so dependent views
				// refresh.
				if (_generalSetting.DriverSearchBehaviorType != value)
				{
					_generalSetting.DriverSearchBehaviorType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static bool ApplySmartCapitalization
		{
			get
			{
				return _generalSetting.ApplySmartCapitalization;
			}

			set
			{
				if (_generalSetting.ApplySmartCapitalization != value)
				{
					_generalSetting.ApplySmartCapitalization = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static SwitchRoundBehavior SwitchRoundBehavior
		{
			get
			{
				// While no general setting is loaded, the getter reports RandomRoundUpdateRace.
				return _generalSetting == null
					? SwitchRoundBehavior.RandomRoundUpdateRace
					: _generalSetting.SwitchRoundBehavior;
			}

			set
			{
				if (_generalSetting.SwitchRoundBehavior != value)
				{
					_generalSetting.SwitchRoundBehavior = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static DragLaneType DragLaneType
		{
			get
			{
				return _generalSetting == null
					? DragLaneType.LaneAscending
					: _generalSetting.DragLaneType;
			}

			set
			{
				if (_generalSetting.DragLaneType != value)
				{
					_generalSetting.DragLaneType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();

					// Drag lane order is one of the settings pushed to live clients. Driver
					// display, vehicle type, temperature and measurement units are the others.
					ServiceHelper.BroadcastLiveSettingResponse();
				}
			}
		}

		public static DriverDisplayType DriverDisplayType
		{
			get
			{
				return _generalSetting == null
					? DriverDisplayType.Transponder
					: _generalSetting.DriverDisplayType;
			}

			set
			{
				if (_generalSetting.DriverDisplayType != value)
				{
					_generalSetting.DriverDisplayType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();

					// Like the other broadcast settings, local views are refreshed first and the
					// live setting response goes out afterwards.
					ServiceHelper.BroadcastLiveSettingResponse();
				}
			}
		}

		public static Model.Enums.VehicleType VehicleType
		{
			get
			{
				return _generalSetting == null
					? Model.Enums.VehicleType.FormulaCar
					: _generalSetting.VehicleType;
			}

			set
			{
				if (_generalSetting.VehicleType != value)
				{
					_generalSetting.VehicleType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();

					ServiceHelper.BroadcastLiveSettingResponse();
				}
			}
		}

		public static NameDisplayOrder NameDisplayOrder
		{
			get
			{
				// No null fallback here, unlike the neighbouring display settings.
				return _generalSetting.NameDisplayOrder;
			}

			set
			{
				if (_generalSetting.NameDisplayOrder != value)
				{
					_generalSetting.NameDisplayOrder = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string PracticeRoundName
		{
			get
			{
				// Each round name and abbreviation falls back to a fixed literal while no general
				// setting is loaded, for example "Practice" and "P" here.
				return _generalSetting == null ? "Practice" : _generalSetting.PracticeRoundName;
			}

			set
			{
				if (_generalSetting.PracticeRoundName != value)
				{
					_generalSetting.PracticeRoundName = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string PracticeRoundAbbreviation
		{
			get
			{
				return _generalSetting == null ? "P" : _generalSetting.PracticeRoundAbbreviation;
			}

			set
			{
				if (_generalSetting.PracticeRoundAbbreviation != value)
				{
					_generalSetting.PracticeRoundAbbreviation = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string SeedingRoundName
		{
			get
			{
				return _generalSetting == null ? "Seeding" : _generalSetting.SeedingRoundName;
			}

			set
			{
				if (_generalSetting.SeedingRoundName != value)
				{
					_generalSetting.SeedingRoundName = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string SeedingRoundAbbreviation
		{
			get
			{
				return _generalSetting == null ? "S" : _generalSetting.SeedingRoundAbbreviation;
			}

			set
			{
				if (_generalSetting.SeedingRoundAbbreviation != value)
				{
					_generalSetting.SeedingRoundAbbreviation = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string QualifyingRoundName
		{
			get
			{
				return _generalSetting == null ? "Qualifying" : _generalSetting.QualifyingRoundName;
			}

			set
			{
				if (_generalSetting.QualifyingRoundName != value)
				{
					_generalSetting.QualifyingRoundName = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string QualifyingRoundAbbreviation
		{
			get
			{
				return _generalSetting == null ? "Q" : _generalSetting.QualifyingRoundAbbreviation;
			}

			set
			{
				if (_generalSetting.QualifyingRoundAbbreviation != value)
				{
					_generalSetting.QualifyingRoundAbbreviation = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string SuperPoleRoundName
		{
			get
			{
				return _generalSetting == null ? "Super Pole" : _generalSetting.SuperPoleRoundName;
			}

			set
			{
				if (_generalSetting.SuperPoleRoundName != value)
				{
					_generalSetting.SuperPoleRoundName = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string SuperPoleRoundAbbreviation
		{
			get
			{
				return _generalSetting == null ? "SP" : _generalSetting.SuperPoleRoundAbbreviation;
			}

			set
			{
				if (_generalSetting.SuperPoleRoundAbbreviation != value)
				{
					_generalSetting.SuperPoleRoundAbbreviation = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string LastChanceQualifierRoundName
		{
			get
			{
				// The longest fallback pair: "Last Chance Qualifier" with "LCQ".
				return _generalSetting == null ? "Last Chance Qualifier" : _generalSetting.LastChanceQualifierRoundName;
			}

			set
			{
				if (_generalSetting.LastChanceQualifierRoundName != value)
				{
					_generalSetting.LastChanceQualifierRoundName = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string LastChanceQualifierRoundAbbreviation
		{
			get
			{
				return _generalSetting == null ? "LCQ" : _generalSetting.LastChanceQualifierRoundAbbreviation;
			}

			set
			{
				if (_generalSetting.LastChanceQualifierRoundAbbreviation != value)
				{
					_generalSetting.LastChanceQualifierRoundAbbreviation = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string MainRoundName
		{
			get
			{
				return _generalSetting == null ? "Main" : _generalSetting.MainRoundName;
			}

			set
			{
				if (_generalSetting.MainRoundName != value)
				{
					_generalSetting.MainRoundName = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string MainRoundAbbreviation
		{
			get
			{
				return _generalSetting == null ? "M" : _generalSetting.MainRoundAbbreviation;
			}

			set
			{
				if (_generalSetting.MainRoundAbbreviation != value)
				{
					_generalSetting.MainRoundAbbreviation = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static LadderMainDisplayType LadderMainDisplayType
		{
			get
			{
				// While no general setting is loaded, ladder mains display by Series.
				return _generalSetting == null
					? LadderMainDisplayType.Series
					: _generalSetting.LadderMainDisplayType;
			}

			set
			{
				if (_generalSetting.LadderMainDisplayType != value)
				{
					_generalSetting.LadderMainDisplayType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static DateDisplayType DateDisplayType
		{
			get
			{
				// While no general setting is loaded, dates show as DateOnly.
				return _generalSetting == null
					? DateDisplayType.DateOnly
					: _generalSetting.DateDisplayType;
			}

			set
			{
				if (_generalSetting.DateDisplayType != value)
				{
					_generalSetting.DateDisplayType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static string DateTimeMicrosecondsFormatString
		{
			get
			{
				// The format strings below are rebuilt by DisplayHelper on every read, and nothing
				// is cached here. The three date-time variants step the flag triple down one
				// position at a time: (true, true, true), then (true, true, false), then (true,
				// false, false).
				return DisplayHelper.DateTimeFormatString(true, true, true);
			}
		}

		public static string DateTimeMillisecondsFormatString
		{
			get
			{
				return DisplayHelper.DateTimeFormatString(true, true, false);
			}
		}

		public static string DateTimeSecondsFormatString
		{
			get
			{
				return DisplayHelper.DateTimeFormatString(true, false, false);
			}
		}

		public static string DateTimeFormatString
		{
			get
			{
				// All three flags false gives the plainest date-time format.
				return DisplayHelper.DateTimeFormatString(false, false, false);
			}
		}

		public static string DateFormatString
		{
			get
			{
				return DisplayHelper.DateFormatString();
			}
		}

		public static string TimeMillisecondsFormatString
		{
			get
			{
				// The time-only formats follow the same flag pattern, but no all-true microsecond
				// time variant exists here.
				return DisplayHelper.TimeFormatString(true, true, false);
			}
		}

		public static string TimeSecondsFormatString
		{
			get
			{
				return DisplayHelper.TimeFormatString(true, false, false);
			}
		}

		public static string TimeFormatString
		{
			get
			{
				return DisplayHelper.TimeFormatString(false, false, false);
			}
		}

		public static TimeDisplayType TimeDisplayType
		{
			get
			{
				// While no general setting is loaded, times show at Millisecond resolution.
				return _generalSetting == null
					? TimeDisplayType.Millisecond
					: _generalSetting.TimeDisplayType;
			}

			set
			{
				if (_generalSetting.TimeDisplayType != value)
				{
					_generalSetting.TimeDisplayType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static TemperatureDisplayType TemperatureDisplayType
		{
			get
			{
				return _generalSetting == null
					? TemperatureDisplayType.Celsius
					: _generalSetting.TemperatureDisplayType;
			}

			set
			{
				if (_generalSetting.TemperatureDisplayType != value)
				{
					_generalSetting.TemperatureDisplayType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();

					// Temperature units change what live clients show, so they are broadcast after
					// the local refresh.
					ServiceHelper.BroadcastLiveSettingResponse();
				}
			}
		}

		public static MeasurementUnitType MeasurementUnitType
		{
			get
			{
				// While no general setting is loaded, measurements default to English units.
				return _generalSetting == null
					? MeasurementUnitType.English
					: _generalSetting.MeasurementUnitType;
			}

			set
			{
				if (_generalSetting.MeasurementUnitType != value)
				{
					_generalSetting.MeasurementUnitType = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();

					ServiceHelper.BroadcastLiveSettingResponse();
				}
			}
		}

		public static bool IsClearDuplicateTransponderNumbersWhenAddingNew
		{
			get
			{
				// Defaults to true while no general setting is loaded.
				return _generalSetting == null
					? true
					: _generalSetting.IsClearDuplicateTransponderNumbersWhenAddingNew;
			}

			// The two duplicate-transponder flags are only saved. No OnSettingsChange fires, so
			// the new value takes effect wherever it is read next.
			set
			{
				if (_generalSetting.IsClearDuplicateTransponderNumbersWhenAddingNew != value)
				{
					_generalSetting.IsClearDuplicateTransponderNumbersWhenAddingNew = value;

					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static bool IsPromptBeforeClearingDuplicateTransponderNumbers
		{
			get
			{
				return _generalSetting.IsPromptBeforeClearingDuplicateTransponderNumbers;
			}

			set
			{
				if (_generalSetting.IsPromptBeforeClearingDuplicateTransponderNumbers != value)
				{
					_generalSetting.IsPromptBeforeClearingDuplicateTransponderNumbers = value;

					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static bool IsStartNextRaceVisible
		{
			get
			{
				return _generalSetting.IsStartNextRaceVisible;
			}

			set
			{
				// Saving is followed by OnSettingsChange, so views can show or hide the
				// start-next-race control at once.
				if (_generalSetting.IsStartNextRaceVisible != value)
				{
					_generalSetting.IsStartNextRaceVisible = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					OnSettingsChange();
				}
			}
		}

		public static long DisplayZoom
		{
			get
			{
				return _generalSetting.DisplayZoom;
			}

			set
			{
				if (_generalSetting.DisplayZoom != value)
				{
					_generalSetting.DisplayZoom = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					// Zoom raises its own OnDisplayZoomChanged hook instead of the general
					// OnSettingsChange.
					OnDisplayZoomChanged();
				}
			}
		}

		public static long HeartbeatTimerIntervalMilliseconds
		{
			get
			{
				return _generalSetting.HeartbeatTimerIntervalMilliseconds;
			}

			set
			{
				if (_generalSetting.HeartbeatTimerIntervalMilliseconds != value)
				{
					_generalSetting.HeartbeatTimerIntervalMilliseconds = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					// The value is saved first and then applied to the running heartbeat timer. It
					// is already in milliseconds, so it is used as is.
					_heartbeatTimer.Interval = value;
				}
			}
		}

		/// <summary>
		/// The live-recalculation triggers and limit below are saved only. No hook fires, and the
		/// values are read when recalculation decides whether out-of-order passings apply.
		/// </summary>
		public static bool IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive
		{
			get { return _generalSetting.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive; }

			set
			{
				if (_generalSetting.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive != value)
				{
					_generalSetting.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive = value;

					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static bool IsLiveRecalculationOutOfOrderPassingNumberTriggerActive
		{
			get { return _generalSetting.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive; }

			set
			{
				if (_generalSetting.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive != value)
				{
					_generalSetting.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive = value;

					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static long LiveRecalculationOutOfOrderTriggerLimitMilliseconds
		{
			get { return _generalSetting.LiveRecalculationOutOfOrderTriggerLimitMilliseconds; }

			set
			{
				if (_generalSetting.LiveRecalculationOutOfOrderTriggerLimitMilliseconds != value)
				{
					// The limit is a millisecond count kept as a long. It is saved without any
					// range check here.
					_generalSetting.LiveRecalculationOutOfOrderTriggerLimitMilliseconds = value;
					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		/// <summary>
		/// The three finish-race decoder retrieval switches below are saved only and raise no
		/// notification.
		/// </summary>
		public static bool IsFinishRaceDecoderRetrievalActive
		{
			get { return _generalSetting.IsFinishRaceDecoderRetrievalActive; }

			set
			{
				if (_generalSetting.IsFinishRaceDecoderRetrievalActive != value)
				{
					_generalSetting.IsFinishRaceDecoderRetrievalActive = value;
					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static bool IsFinishRaceDecoderRetrievalAlertDisplayActive
		{
			get { return _generalSetting.IsFinishRaceDecoderRetrievalAlertDisplayActive; }

			set
			{
				if (_generalSetting.IsFinishRaceDecoderRetrievalAlertDisplayActive != value)
				{
					_generalSetting.IsFinishRaceDecoderRetrievalAlertDisplayActive = value;

					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static bool IsFinishRaceDecoderRetrievalRecalculateIfFoundActive
		{
			get { return _generalSetting.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive; }

			set
			{
				if (_generalSetting.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive != value)
				{
					_generalSetting.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive = value;

					DataManager.UpdateGeneralSetting(_generalSetting);
				}
			}
		}

		public static long SaveRecordsTimerIntervalSeconds
		{
			get
			{
				return _generalSetting.SaveRecordsTimerIntervalSeconds;
			}

			set
			{
				if (_generalSetting.SaveRecordsTimerIntervalSeconds != value)
				{
					_generalSetting.SaveRecordsTimerIntervalSeconds = value;

					DataManager.UpdateGeneralSetting(_generalSetting);

					// The setting is kept in seconds while the timer interval is in milliseconds.
					// For example, 30 seconds becomes an interval of 30000.
					_saveRecordsTimer.Interval = value * 1000;
				}
			}
		}
	}
}
